/*
 * Event payloads raised by the communication controller: the id of a queue marker that the worker
 * thread has reached, and a flag reporting a connection or running state change.
 */
using System;
using BralaZo.Common.Measurement;
using BralaZo.IO.SoundLevelMeter;

namespace BralaZo.Business
{
    /// <summary>
    ///     Marker reached event arguments.
    /// </summary>
    public class MarkerReachedEventArgs
    {
        /// <summary>
        ///     Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BralaZo.Business.MarkerReachedEventArgs" /> class.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public MarkerReachedEventArgs(int id)
        {
            // Equals the value AddMarker returned when it queued the marker, so a listener can
            // tell which marker the worker reached.
            Id = id;
        }
    }

    /// <summary>
    ///     Status of measuring changed event arguments.
    /// </summary>
    public class StatusChangedEventArgs : EventArgs
    {
        /// <summary>
        ///     Gets the is active.
        /// </summary>
        /// <value>The is active.</value>
        public bool IsActive { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BralaZo.Business.StatusChangedEventArgs" /> class.
        /// </summary>
        /// <param name="isActive">If set to <c>true</c> is active.</param>
        public StatusChangedEventArgs(bool isActive)
        {
            // For CommunicationStateChanged this is true once connected and false after stopping;
            // for RunningStateChanged it carries the running state that was requested.
            IsActive = isActive;
        }
    }
}
