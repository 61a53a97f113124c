/*
 * The smallest setup and settings that pass Validator, for tests to change one thing at a time.
 */
using System.Collections.Generic;
using BralaZo.Common.Data;
using BralaZo.Common.Settings;

namespace BralaZo.Tests
{
    /// <summary>
    /// Each call builds new objects, so a test can change the result freely without touching
    /// another test's sample.
    /// </summary>
    internal static class Samples
    {
        /// <summary>
        /// One frequency of 1000 Hz and linearity levels of 70 and 80; every list and command
        /// dictionary is present but empty, not null.
        /// </summary>
        public static AudiometerCalibration Setup()
        {
            return new AudiometerCalibration
            {
                FileVersion = 1,
                TemplateFileName = "Report.xltx",
                Frequencies = new List<FrequencyData> { new FrequencyData { Value = 1000 } },
                AdditionalMeasurements = new List<ExtraMeasurement>(),
                Linearity = new Linearity { Levels = new List<double> { 70, 80 }, ChannelMeasurements = new List<LinearityChannelMeasurement>(), Commands = new Dictionary<MeasuringDevice, List<ICommand>>() },
                Info = new Info(),
                Devices = new List<Device>(),
                MeasurementTypes = new MeasurementTypes(),
                Commands = new Dictionary<MeasuringDevice, List<ICommand>>()
            };
        }

        /// <summary>
        /// No devices, every path empty, 9600 baud, speech with filter C over 3, and linearity at
        /// sensitivity 0 and 1000 Hz.
        /// </summary>
        public static Settings Settings()
        {
            return new Settings
            {
                FileVersion = 1,
                Language = "",
                Devices = new List<DeviceSettings>(),
                Connection = new ConnectionSettings { Baudrate = 9600 },
                Paths = new PathSettings { DefaultSetup = "", CorrectionTables = "", HearingLevelTables = "", SetupDirectory = "", TemplateDirectory = "" },
                Speech = new SpeechSettings { Filter = Filter.C, Duration = 3 },
                Linearity = new LinearitySettings { Sensitivity = 0, Frequency = 1000 }
            };
        }
    }
}
