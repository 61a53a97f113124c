/*
 * Declares the top-level contract that holds the calibration set-up, settings, correction and
 * hearing-level tables, and exposes the error logger and measurement controller. The data
 * properties have no setters, so callers change them through the load and save methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BralaZo.Business.Measuring;
using BralaZo.Common.Data;
using BralaZo.Common.Settings;
using BralaZo.IO.ErrorLogger;

namespace BralaZo.Business
{
    /// <summary>
    /// Controller for data handling and communication
    /// </summary>
    public interface IBralaZoController : IDisposable
    {
        event EventHandler SettingsUpdated;

        AudiometerCalibration CurrentSetup { get; }

        List<ValueTable> CorrectionTables { get; }

        List<ValueTable> HearingLevelTables { get; }

        Settings Settings { get; }

        string CurrentFileName { get; }

        CultureInfo Language { get; }

        Dictionary<string, string> VendorInfo { get; }

        IErrorLogger ErrorLogger { get; }

        IMeasurementController MeasurementController { get; }

        /// <summary>
        /// fileName is optional and defaults to null, whereas LoadSetup requires one.
        /// </summary>
        void SaveSetup(string fileName = null);

        void LoadSetup(string fileName);

        void SaveSettings(Settings settings, List<ValueTable> correctionTables, List<ValueTable> hearingLevelTables);

        bool IsDongleOk(string warningMessage, string warningTitle);
    }
}
