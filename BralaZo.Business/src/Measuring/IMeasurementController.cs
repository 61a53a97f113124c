/*
 * Declares how a measurement is driven: SetupMeasurement takes a Measurement and
 * AcceptCurrentValues returns whether values were added, while updates arrive as events. Device
 * access goes through the exposed CommunicationController.
 */
using System;
using BralaZo.Common.Data;

namespace BralaZo.Business.Measuring
{
    /// <summary>
    /// Controls measuring of audiometer
    /// </summary>
    public interface IMeasurementController : IDisposable
    {
        event EventHandler<ValueUpdatedEventArgs> MeasurementValueUpdated;

        /// <summary>
        /// A plain EventHandler, so handlers get no set-up details beyond the sender.
        /// </summary>
        event EventHandler SetupSent;

        /// <summary>
        /// Controller for communication with the device
        /// </summary>
        ICommunicationController CommunicationController { get; }

        /// <summary>
        /// Measurement that has been set-up
        /// </summary>
        Measurement CurrentMeasurement { get; }

        /// <summary>
        /// Adds current values to measurement in progress, return false if no current values
        /// </summary>
        bool AcceptCurrentValues();

        /// <summary>
        /// Set-up device for given measurement
        /// </summary>
        void SetupMeasurement(Measurement measurement);
    }
}
