/*
 * Checks deserialized settings, value tables and calibration setups before the controller accepts
 * them, throwing on the first problem found and returning nothing when all is well. Each overload
 * first requires its reference members to be non-null, then checks enum values and numeric ranges,
 * then recurses into its child objects, and finally rejects duplicate names or values within a
 * collection. Missing members raise FilePropertyMissingException, out-of-range values
 * FilePropertyInvalidValueException and repeats FilePropertyDuplicateValueException, each naming
 * the object type and the property. An empty collection always passes, because no loop body runs.
 */
using System.Collections.Generic;
using System.Linq;
using BralaZo.Business.Exceptions;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Settings;
using Data = BralaZo.Common.Data;

namespace BralaZo.Business
{
    public static class Validator
    {
        /// <summary>
        /// An empty list passes, but foreach over a null list throws NullReferenceException, so
        /// callers such as Init check for null first.
        /// </summary>
        public static void Validate(List<ValueTable> obj)
        {
            foreach (ValueTable table in obj)
                Validate(table);
        }
        public static void Validate(ValueTable obj)
        {
            // Name and Values are checked before the loop, so a missing Values list is reported as
            // a missing property instead of failing inside foreach.
            if (obj.Name == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Data.Data.Name));
            if (obj.Values == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(ValueTable.Values));

            foreach (Value value in obj.Values)
                Validate(value);
        }
        public static void Validate(Value obj)
        {
            if (obj.Name == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Data.Data.Name));
        }
        public static void Validate(AudiometerCalibration obj)
        {
            // FileVersion must be greater than zero, and every required collection is checked
            // before any recursion so that the loops below never meet a null collection.
            if (obj.FileVersion <= 0)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Version.FileVersion));
            if (obj.TemplateFileName == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(AudiometerCalibration.TemplateFileName));
            if (obj.Frequencies == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(AudiometerCalibration.Frequencies));
            if (obj.AdditionalMeasurements == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(AudiometerCalibration.AdditionalMeasurements));
            if (obj.Linearity == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(AudiometerCalibration.Linearity));
            if (obj.Info == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(AudiometerCalibration.Info));
            if (obj.Devices == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(AudiometerCalibration.Devices));
            if (obj.MeasurementTypes == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(AudiometerCalibration.MeasurementTypes));
            if (obj.Commands == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(AudiometerCalibration.Commands));

            // Nested objects are validated before the duplicate checks, so a missing name inside
            // an entry is reported before any name clash between entries.
            Validate(obj.Linearity);

            foreach (Device device in obj.Devices)
                Validate(device);

            foreach (ExtraMeasurement additionalMeasurement in obj.AdditionalMeasurements)
                Validate(additionalMeasurement);

            // Each device is compared with every other entry, skipping itself by reference; when
            // two devices share the name X, the first of them in the list triggers the error.
            foreach (Device device in obj.Devices)
                if (obj.Devices.Where(c => c != device).Any(c => c.Name == device.Name))
                    throw new FilePropertyDuplicateValueException(device.GetType(), nameof(Device.Name), device.Name);

            foreach (FrequencyData frequency in obj.Frequencies)
            {
                Validate(frequency);
                // Each frequency is range-checked before the duplicate test, and values are
                // compared with the IsEqual extension instead of ==.
                if (obj.Frequencies.Where(f => f != frequency).Any(f => f.Value.IsEqual(frequency.Value)))
                    throw new FilePropertyDuplicateValueException(frequency.GetType(), nameof(FrequencyData.Value), frequency.Value);
            }

            foreach (ExtraMeasurement additional in obj.AdditionalMeasurements)
                if (obj.AdditionalMeasurements.Where(a => a != additional).Any(a => a.Name == additional.Name))
                    throw new FilePropertyDuplicateValueException(additional.GetType(), nameof(ExtraMeasurement.Name), additional.Name);

        }
        public static void Validate(FrequencyData obj)
        {
            // Accepts 0 to 20000 inclusive: 20000 passes, while 20000.5 and -1 fail.
            if (obj.Value < 0 || obj.Value > 20000)
                throw new FilePropertyInvalidValueException(obj.GetType(), nameof(FrequencyData.Value), obj.Value);
        }
        public static void Validate(ExtraMeasurement obj)
        {
            if (obj.Name == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(ExtraMeasurement.Name));
            if (obj.ActiveToneMeasurements == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(ExtraMeasurement.ActiveToneMeasurements));

            // Type must be a named member of ExtraMeasurementType; a numeric value with no named
            // member fails here.
            if(!typeof(ExtraMeasurementType).IsEnumDefined(obj.Type))
                throw new FilePropertyInvalidValueException(obj.GetType(), nameof(ExtraMeasurement.Type), obj.Type);

            // Each active tone measurement entry must contain an underscore, e.g. X_Y passes and
            // XY fails.
            foreach (string name in obj.ActiveToneMeasurements)
                if(!name.Contains("_"))
                    throw new FilePropertyInvalidValueException(obj.GetType(), nameof(ExtraMeasurement.ActiveToneMeasurements), name);
        }
        public static void Validate(Linearity obj)
        {
            if (obj.Levels == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Linearity.Levels));
            if (obj.ChannelMeasurements == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Linearity.ChannelMeasurements));
            if (obj.Commands == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Linearity.Commands));

            // Count includes the level itself, so a count above 1 means a repeat: for levels 40,
            // 60, 40, the first 40 counts 2 and is reported.
            foreach (double level in obj.Levels)
                if (obj.Levels.Count(l => l.IsEqual(level)) > 1)
                    throw new FilePropertyDuplicateValueException(obj.GetType(), nameof(Linearity.Levels), level);

            // Channel measurement names must be unique within one linearity block; entries are
            // told apart by reference.
            foreach (LinearityChannelMeasurement channelMeasurement in obj.ChannelMeasurements)
                if (obj.ChannelMeasurements.Where(t => t != channelMeasurement).Any(t => t.Name == channelMeasurement.Name))
                    throw new FilePropertyDuplicateValueException(channelMeasurement.GetType(), nameof(Data.Data.Name), channelMeasurement.Name);
        }
        public static void Validate(Device obj)
        {
            if (obj.Name == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Data.Data.Name));
            if (obj.AttenuatorData == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Device.AttenuatorData));
            if (obj.ToneMeasurements == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Device.ToneMeasurements));
            if (obj.Commands == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Device.Commands));

            // Attenuator entries only need a name.
            foreach (Data.Data attenuatorData in obj.AttenuatorData)
                Validate(attenuatorData);

            foreach (ToneMeasurement toneMeasurement in obj.ToneMeasurements)
                Validate(toneMeasurement);

            // Tone measurement names must be unique within one device, and this runs only after
            // each tone measurement has passed its own checks.
            foreach (ToneMeasurement toneMeasurement in obj.ToneMeasurements)
                if (obj.ToneMeasurements.Where(t => t != toneMeasurement).Any(t => t.Name == toneMeasurement.Name))
                    throw new FilePropertyDuplicateValueException(toneMeasurement.GetType(), nameof(Data.Data.Name), toneMeasurement.Name);
        }
        public static void Validate(Data.Data obj)
        {
            if (obj.Name == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Data.Data.Name));
        }
        public static void Validate(ToneMeasurement obj)
        {
            if (obj.Name == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Data.Data.Name));
            if (obj.ChannelMeasurements == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(ToneMeasurement.ChannelMeasurements));
            if (obj.Commands == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(ToneMeasurement.Commands));

            foreach (ChannelMeasurement measurement in obj.ChannelMeasurements)
                Validate(measurement);

            // Channel measurement names must be unique within one tone measurement.
            foreach (ChannelMeasurement measurement in obj.ChannelMeasurements)
                if (obj.ChannelMeasurements.Where(m => m != measurement).Any(m => m.Name == measurement.Name))
                    throw new FilePropertyDuplicateValueException(measurement.GetType(), nameof(Data.Data.Name), measurement.Name);
        }
        public static void Validate(ChannelMeasurement obj)
        {
            if (obj.Name == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Data.Data.Name));
            if (obj.FrequencyData == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(ChannelMeasurement.FrequencyData));
            if (obj.AdditionalData == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(ChannelMeasurement.AdditionalData));

            // Frequency data and additional data entries get only their own overload checks; no
            // duplicate test applies at this level.
            foreach(DataWithDistortion frequencyData in obj.FrequencyData)
                Validate(frequencyData);

            foreach (Data.Data additionalData in obj.AdditionalData)
                Validate(additionalData);
        }


        public static void Validate(Settings obj)
        {
            // FileVersion must be positive; Language may be empty but not null, because the
            // controller's Language property maps an empty value to en.
            if (obj.FileVersion <= 0)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Version.FileVersion));
            if (obj.Language == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Settings.Language));
            if (obj.Connection == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Settings.Connection));
            if (obj.Devices == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Settings.Devices));
            if (obj.Paths == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Settings.Paths));
            if (obj.Speech == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Settings.Speech));
            if (obj.Linearity == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(Settings.Linearity));

            // The nested sections are checked only after all of them are known to be present.
            Validate(obj.Connection);
            Validate(obj.Paths);
            Validate(obj.Speech);
            Validate(obj.Linearity);

            foreach (DeviceSettings device in obj.Devices)
                Validate(device);
        }
        public static void Validate(DeviceSettings obj)
        {
            if (obj.Name == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(DeviceSettings.Name));
            if (obj.Calibration == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(DeviceSettings.Calibration));
            if (obj.CorrectionTables == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(DeviceSettings.CorrectionTables));
            if (obj.Filters == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(DeviceSettings.Filters));
            // HearingLevel must exist but is not checked further.
            if (obj.HearingLevel == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(DeviceSettings.HearingLevel));

            // Correction table and filter selections are each checked on their own; duplicates
            // among them are not tested.
            foreach (CorrectionTableSelection correctionTableSelection in obj.CorrectionTables)
                Validate(correctionTableSelection);
            foreach (FilterSelection selection in obj.Filters)
                Validate(selection);
        }
        public static void Validate(SpeechSettings obj)
        {
            if (!typeof(Filter).IsEnumDefined(obj.Filter))
                throw new FilePropertyInvalidValueException(obj.GetType(), nameof(SpeechSettings.Filter), obj.Filter);
            // Filter must be a defined member and also not Filter.No, so the speech settings
            // always name a real filter.
            if (obj.Filter == Filter.No)
                throw new FilePropertyInvalidValueException(obj.GetType(), nameof(SpeechSettings.Filter), obj.Filter);

            if (!typeof(TimeConstant).IsEnumDefined(obj.TimeConstant))
                throw new FilePropertyInvalidValueException(obj.GetType(), nameof(SpeechSettings.TimeConstant), obj.TimeConstant);

            // Duration is valid in (0, 10]: 10 passes, while 0 and 10.5 fail.
            if(obj.Duration <= 0 || obj.Duration > 10)
                throw new FilePropertyInvalidValueException(obj.GetType(), nameof(SpeechSettings.Duration), obj.Duration);
        }
        public static void Validate(LinearitySettings obj)
        {
            // Sensitivity must lie in [-84, 15.9] and Frequency in [1, 20000], both inclusive;
            // unlike FrequencyData, a frequency of 0 is rejected here.
            if(obj.Sensitivity < -84 || obj.Sensitivity > 15.9)
                throw new FilePropertyInvalidValueException(obj.GetType(), nameof(LinearitySettings.Sensitivity), obj.Sensitivity);
            if(obj.Frequency < 1 || obj.Frequency > 20000)
                throw new FilePropertyInvalidValueException(obj.GetType(), nameof(LinearitySettings.Frequency), obj.Frequency);
        }
        public static void Validate(CorrectionTableSelection obj)
        {
            if(obj.For == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(CorrectionTableSelection.For));
        }
        public static void Validate(FilterSelection obj)
        {
            // Unlike the speech settings, Filter.No is allowed here; only an undefined value
            // fails, and it is checked before For.
            if (!typeof(Filter).IsEnumDefined(obj.Filter))
                throw new FilePropertyInvalidValueException(obj.GetType(), nameof(FilterSelection.Filter), obj.Filter);
            if (obj.For == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(FilterSelection.For));

        }
        public static void Validate(ConnectionSettings obj)
        {
            // Any positive baud rate passes; no list of standard rates is enforced.
            if (obj.Baudrate <= 0)
                throw new FilePropertyInvalidValueException(obj.GetType(), nameof(ConnectionSettings.Baudrate), obj.Baudrate);
        }
        public static void Validate(PathSettings obj)
        {
            // All five paths must be present, though empty strings pass; Init later expands the
            // two table paths, which needs them to be non-null.
            if (obj.CorrectionTables == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(PathSettings.CorrectionTables));
            if (obj.DefaultSetup == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(PathSettings.DefaultSetup));
            if (obj.HearingLevelTables == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(PathSettings.HearingLevelTables));
            if (obj.TemplateDirectory == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(PathSettings.TemplateDirectory));
            if (obj.SetupDirectory == null)
                throw new FilePropertyMissingException(obj.GetType(), nameof(PathSettings.SetupDirectory));
        }
    }
}
