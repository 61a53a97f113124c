/*
 * Gives the measurement enums their localized display names, gives each meter model its frequency
 * bounds, and defines the settings objects that are edited and copied as a unit. The root Settings
 * object holds the connection, path, speech, linearity and per-device settings. Its Clone asks
 * each nested object to clone itself, so a settings dialog can change a copy without touching the
 * live settings. Each enum switch here throws for members it does not list, so a new enum member
 * needs a case added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BralaZo.Common.Language;
using BralaZo.Common.Measurement;

namespace BralaZo.Common.Settings
{
    public static class TimeConstantExtensions
    {
        /// <summary>
        /// Reads the label through Language, so the text follows Language.Culture when it is set
        /// and the thread's UI culture when it is not.
        /// </summary>
        public static string GetName(this TimeConstant timeConstant)
        {
            switch (timeConstant)
            {
                case TimeConstant.Impulse:
                    return Language.Language.SettingsSetupTimeConstantImpulse;
                case TimeConstant.Fast:
                    return Language.Language.SettingsSetupTimeConstantFast;
                default:
                    // Passing a null message leaves the exception's default text.
                    throw new ArgumentOutOfRangeException(nameof(timeConstant), timeConstant, null);
            }
        }
    }

    public static class FilterExtensions
    {
        /// <summary>
        /// Maps the three shown filters to their labels the same way. An unlisted Filter value
        /// throws instead of falling back to a default name.
        /// </summary>
        public static string GetName(this Filter filter)
        {
            switch (filter)
            {
                case Filter.Lin:
                    return Language.Language.SettingsSetupFilterLin;
                case Filter.C:
                    return Language.Language.SettingsSetupFilterC;
                case Filter.Third:
                    return Language.Language.SettingsSetupFilterThird;
                default:
                    throw new ArgumentOutOfRangeException(nameof(filter), filter, null);
            }
        }
    }

    public static class MeasuringDeviceExtensions
    {
        /// <summary>
        /// Ignores the device argument, so every model gets the same lower bound of Frequency(8).
        /// </summary>
        public static Frequency MinFrequency(this MeasuringDevice type)
        {
            return new Frequency(8);
        }

        /// <summary>
        /// All three known models currently share the bound 20000. They keep separate cases so that
        /// one model can change without affecting the others.
        /// </summary>
        public static Frequency MaxFrequency(this MeasuringDevice type)
        {
            switch (type)
            {
                case MeasuringDevice.Nor140:
                    return new Frequency(20000.0);
                case MeasuringDevice.Nor145:
                    return new Frequency(20000.0);
                case MeasuringDevice.Nor150:
                    return new Frequency(20000.0);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }

    public class CalibrationSettings : ICloneable
    {
        public double Sensitivity { get; set; }
        public double CalibrationLevel { get; set; }

        /// <summary>
        /// Both members are doubles, so the copy is fully independent of the original.
        /// </summary>
        public object Clone()
        {
            return new CalibrationSettings
            {
                Sensitivity = Sensitivity,
                CalibrationLevel = CalibrationLevel
            };
        }
    }

    public class ConnectionSettings : ICloneable
    {
        public string SerialPort { get; set; }
        public MeasuringDevice MeasuringDevice { get; set; }
        public int Baudrate { get; set; }
        public string Hostname { get; set; }
        public int Port { get; set; }

        /// <summary>
        /// The strings are immutable and the rest are value types, so copying the members field by
        /// field gives a copy that shares nothing that can change.
        /// </summary>
        public object Clone()
        {
            return new ConnectionSettings
            {
                MeasuringDevice = MeasuringDevice,
                SerialPort = SerialPort,
                Baudrate = Baudrate,
                Hostname = Hostname,
                Port = Port
            };
        }
    }

    public class FilterSelection : ICloneable
    {
        public Filter Filter { get; set; }
        public string For { get; set; }

        public object Clone()
        {
            return new FilterSelection
            {
                Filter = Filter,
                For = For
            };
        }
    }

    public class CorrectionTableSelection : ICloneable
    {
        public string Name { get; set; }
        public string For { get; set; }

        public object Clone()
        {
            return new CorrectionTableSelection
            {
                Name = Name,
                For = For
            };
        }
    }

    public class LinearitySettings : ICloneable
    {
        public double Sensitivity { get; set; }
        public double Frequency { get; set; }

        public object Clone()
        {
            return new LinearitySettings
            {
                Sensitivity = Sensitivity,
                Frequency = Frequency
            };
        }
    }

    public class HearingLevel : ICloneable
    {
        public string HearingLevelTable { get; set; }

        public object Clone()
        {
            return new HearingLevel
            {
                HearingLevelTable = HearingLevelTable
            };
        }
    }

    public class PathSettings : ICloneable
    {
        public string DefaultSetup { get; set; }
        public string CorrectionTables { get; set; }
        public string HearingLevelTables { get; set; }
        public string SetupDirectory { get; set; }
        public string TemplateDirectory { get; set; }

        /// <summary>
        /// All five members are strings, so the member-wise copy cannot be changed through the
        /// original.
        /// </summary>
        public object Clone()
        {
            return new PathSettings
            {
                DefaultSetup = DefaultSetup,
                CorrectionTables = CorrectionTables,
                HearingLevelTables = HearingLevelTables,
                SetupDirectory = SetupDirectory,
                TemplateDirectory = TemplateDirectory
            };
        }
    }

    public class Settings : ICloneable
    {
        public string Language { get; set; }
        public bool SaveOnMeasurementValueAccept { get; set; }
        public int DisplayDelay { get; set; }

        /// <summary>
        /// Clone calls the Clone of each element and of each nested object, so none of these may be
        /// null when Clone is called.
        /// </summary>
        public List<DeviceSettings> Devices { get; set; }
        public ConnectionSettings Connection { get; set; }
        public PathSettings Paths { get; set; }
        public SpeechSettings Speech { get; set; }
        public LinearitySettings Linearity { get; set; }

        public int FileVersion { get; set; }

        /// <summary>
        /// Devices gets a new list, so adding to or removing from the copy leaves the original list
        /// alone. Cast throws InvalidCastException if an element's Clone returns something other
        /// than a DeviceSettings. A null Devices makes Select throw ArgumentNullException, and a
        /// null nested object makes its Clone call throw NullReferenceException.
        /// </summary>
        public object Clone()
        {
            return new Settings
            {
                Language = Language,
                SaveOnMeasurementValueAccept = SaveOnMeasurementValueAccept,
                DisplayDelay = DisplayDelay,
                Devices = new List<DeviceSettings>(Devices.Select(d => d.Clone()).Cast<DeviceSettings>()),
                Connection = (ConnectionSettings)Connection.Clone(),
                Paths = (PathSettings)Paths.Clone(),
                Speech = (SpeechSettings)Speech.Clone(),
                Linearity = (LinearitySettings)Linearity.Clone(),
                FileVersion = FileVersion
            };
        }
    }
}
