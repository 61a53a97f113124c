/*
 * Runs one single-tone check and keeps its results in the shared device and channel data. The
 * constructor stores the device, tone, channel and frequency, then calls InitSettings.
 * InitSettings fills the Settings entries that CalculateDeviation and AcceptCurrentValues later
 * read. AcceptCurrentValues passes each current reading to SetValue, which writes into
 * ChannelMeasurement.FrequencyData and Device.AttenuatorData under an entry named by the
 * frequency's display string. GetValue and IsValueValid read those same entries back and check
 * them against the frequency's tolerances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BralaZo.Common;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Language;
using BralaZo.Common.Measurement;
using BralaZo.Common.Settings;
namespace BralaZo.Business.Measuring
{
    public sealed class FrequencyMeasurement : Measurement
    {
        public Device Device { get; }
        public ToneMeasurement ToneMeasurement { get; }
        public ChannelMeasurement ChannelMeasurement { get; }
        public FrequencyData Frequency { get; }
        public FrequencyMeasurement(IBralaZoController controller, Device device, ToneMeasurement toneMeasurement, ChannelMeasurement channelMeasurement,
         FrequencyData frequency) : base(controller, $"{Language.MeasurementTypeFrequency}: {frequency.Value.ToHertz()} - {device.Name} - {toneMeasurement.Name} - {channelMeasurement.Name}")
        {
            Frequency = frequency;
            Device = device;
            ToneMeasurement = toneMeasurement;
            ChannelMeasurement = channelMeasurement;
            // InitSettings has to run before the distortion check below, because that check reads
            // the HasDistortionMeasurement flag InitSettings stores.
            InitSettings();
            MeasurementValuesToDisplay.Add(MeasurementValue.SoundPressureLevel);
            MeasurementValuesToDisplay.Add(MeasurementValue.SoundPressureLevelDeviation);
            if ((bool) this[MeasurementInfo.HasDistortionMeasurement]) MeasurementValuesToDisplay.Add(MeasurementValue.Distortion);
            if (channelMeasurement.CalculateActualFrequency) MeasurementValuesToDisplay.Add(MeasurementValue.MeasuredFrequency);
            MeasurementInfoToDisplay.Add(MeasurementInfo.WeightingFilter);
            MeasurementInfoToDisplay.Add(MeasurementInfo.AttenuatorSingleFrequency);
            MeasurementInfoToDisplay.Add(MeasurementInfo.HearingLevelTableValue);
            MeasurementInfoToDisplay.Add(MeasurementInfo.MicrophoneCorrectionValue);
        }
        /// <summary>
        /// Returns null when there is no level reading; missing correction settings count as 0 in
        /// the calculation.
        /// </summary>
        public override double? CalculateDeviation(double? soundPressureLevel)
        {
            if (soundPressureLevel == null) return null;
            var correction = (double? ) this[MeasurementInfo.HearingLevelTableValue] ?? 0;
            var microphoneCorrection= (double? ) this[MeasurementInfo.MicrophoneCorrectionValue] ?? 0; 
            var attenuatorSetting = (double? ) this[MeasurementInfo.AttenuatorSingleFrequency] ?? 0;
            return Calculations.CalculateDeviation(soundPressureLevel.Value, attenuatorSetting, correction, microphoneCorrection);

        }



        /// <summary>
        /// Builds every setting for this tone from the settings of the device with the same name,
        /// so values are found only when the device names match exactly. Table rows are matched by
        /// the frequency's display string, and any row or table that is not found gives 0.
        /// </summary>
        public override void InitSettings()
        {
            var frequency = Frequency.Value;
            var deviceSettings = Controller.Settings.Devices.FirstOrDefault(d => d.Name == Device.Name);
            var frequencyName = frequency.ToDisplayString();
            var hearingLevelTable = Controller.HearingLevelTables.FirstOrDefault(t => t.Name == deviceSettings?.HearingLevel.HearingLevelTable);
            // Uses the correction table that the device settings assign to this tone measurement's
            // name.
            var correctionTable = Controller.CorrectionTables.FirstOrDefault(t => t.Name == deviceSettings?.CorrectionTables.FirstOrDefault(c => c.For == ToneMeasurement.Name)?.Name);
            var microphoneCorrectionTable = Controller.CorrectionTables.FirstOrDefault(t => t.Name == deviceSettings?.MicrophoneCorrectionTable);
            // Distortion is measured only up to a quarter of the measuring device's maximum
            // frequency: if that maximum casts to 20000, a 6000 Hz tone has no distortion check.
            var maxDistortionFrequency = (double) Controller.Settings.Connection.MeasuringDevice.MaxFrequency() / 4;
            var hasDistortion = ChannelMeasurement.HasDistortion && frequency <= maxDistortionFrequency;

            var frequenciesToFill = new List<Common.Measurement.Frequency>(); 
            // Distortion and actual-frequency measurements need the full range of frequency codes
            // the measuring device supports.
            if (hasDistortion || ChannelMeasurement.CalculateActualFrequency)
            {
                var codeStart = Controller.Settings.Connection.MeasuringDevice.MinFrequency().Code;
                var codeEnd = Controller.Settings.Connection.MeasuringDevice.MaxFrequency().Code;
                // The range includes both ends: a start code of 3 and an end code of 7 give the
                // five codes 3 to 7.
                frequenciesToFill.AddRange(Enumerable.Range(codeStart, codeEnd - codeStart + 1).Select(c => new Common.Measurement.Frequency(c)));
            }

            var measuringDevice = Controller.Settings.Connection.MeasuringDevice;

            // A value already stored on the device for this frequency comes first, then the
            // hearing level table value, then 0.
            Settings[MeasurementInfo.AttenuatorSingleFrequency] = Device.AttenuatorData?.FirstOrDefault(d => d.Name == frequencyName)?.Value ?? hearingLevelTable?.Values.FirstOrDefault(v => v.Name == frequencyName)?.Val ?? 0;
            Settings[MeasurementInfo.HearingLevelTableValue] = correctionTable?.Values.FirstOrDefault(v => v.Name == frequencyName)?.Val ?? 0;
            Settings[MeasurementInfo.MicrophoneCorrectionValue] = microphoneCorrectionTable?.Values.FirstOrDefault(v => v.Name == frequencyName)?.Val ?? 0;
            Settings[MeasurementInfo.WeightingFilter] = deviceSettings?.Filters.FirstOrDefault(f => f.For == ToneMeasurement.Name)?.Filter ?? default(Filter); 
            Settings[MeasurementInfo.Sensitivity] = Calculations.CalculateSensitivity(deviceSettings?.Calibration.Sensitivity ?? 0, Device.IsBoneConductor);
            Settings[MeasurementInfo.Frequency] = new Common.Measurement.Frequency(frequency);
            Settings[MeasurementInfo.HasDistortionMeasurement] = hasDistortion;
            Settings[MeasurementInfo.HasFrequencyMeasurement] = ChannelMeasurement.CalculateActualFrequency;
            // An empty list is stored as null, so FrequenciesToFill holds either null or a
            // non-empty array.
            Settings[MeasurementInfo.FrequenciesToFill] = frequenciesToFill.Count > 0 ? frequenciesToFill.ToArray(): null;
            // Combines the commands of the current setup, the device and the tone, each built for
            // the connected measuring device.
            Commands = GetCommandsToExecute(Controller.CurrentSetup.GetCommands(measuringDevice), Device.GetCommands(measuringDevice), ToneMeasurement.GetCommands(measuringDevice));

        }

        /// <summary>
        /// Every SetValue call runs, so all values are stored even when an earlier one has already
        /// changed. Distortion is stored only when the distortion flag is set, because &amp;&amp;
        /// skips the call otherwise. Returns true when any stored value changed.
        /// </summary>
        public override bool AcceptCurrentValues()
        {
            var deviationChanged = SetValue(ValueType.Deviation, this[MeasurementValue.SoundPressureLevelDeviation]);
            var attenuatorChanged = SetValue(ValueType.Attenutator, this[MeasurementInfo.AttenuatorSingleFrequency]);
            var distortionChanged = ((bool) this[MeasurementInfo.HasDistortionMeasurement]) && SetValue(ValueType.Distortion, this[MeasurementValue.Distortion]);
            var frequencyChanged = false;
            if ((bool) this[MeasurementInfo.HasFrequencyMeasurement])
            {
                var frequency = ((MeasuredFrequency) this[MeasurementValue.MeasuredFrequency])?.Value;
                // A measured frequency is kept to one decimal place, so 999.96 is stored as
                // 1000.0.
                if (frequency != null) frequencyChanged = SetValue(ValueType.FrequencyCalibration, Math.Round(frequency.Value, 1));
            }
            return deviationChanged || distortionChanged || attenuatorChanged || frequencyChanged;

        }

        /// <summary>
        /// A missing value always counts as valid. Deviation and frequency use an inclusive limit;
        /// distortion must stay strictly below its maximum.
        /// </summary>
        public override bool IsValueValid(ValueType type)
        {
            switch (type)
            {
                case ValueType.FrequencyCalibration:
                    var measuredFrequency = (double? ) GetValue(type);
                    // The stored actual frequency may differ from the nominal one by at most
                    // ToleranceHz: with 1000 Hz and a tolerance of 5, 1004.2 passes and 1006
                    // fails.
                    return measuredFrequency == null || Frequency.ToleranceHz >= Math.Abs(Frequency.Value - measuredFrequency.Value);
                case ValueType.Deviation:
                    var deviation = (double? ) GetValue(type);
                    // With ToleranceDb 1.5, a deviation of -1.2 passes and 1.6 fails.
                    return deviation == null || Frequency.ToleranceDb >= Math.Abs(deviation.Value);
                case ValueType.Distortion:
                    var distortion= (double? ) GetValue(type);
                    return distortion == null || Frequency.MaxDistortion > distortion.Value;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns true only when the stored data actually changes, which lets callers tell whether
        /// anything needs saving. A value that is not a double counts as null.
        /// </summary>
        public override bool SetValue(ValueType type, object obj)
        {
            switch (type)
            {
                case ValueType.FrequencyCalibration:
                    var measuredFrequency = obj as double?;
                    if (Frequency.Calibration.IsEqual(measuredFrequency)) return false;
                    Frequency.Calibration = measuredFrequency;
                    return true;
                case ValueType.Deviation:
                    var calculatedValue = obj as double?;
                    // Deviation and distortion share one DataWithDistortion entry per frequency in
                    // the channel data.
                    var value = ChannelMeasurement.FrequencyData.FirstOrDefault(d => d.Name.Equals(Frequency.Value.ToDisplayString()));
                    // If both sides are null, or both hold equal values, nothing changes.
                    if ((calculatedValue == null && value == null) || calculatedValue != null && value != null && value.Value.IsEqual(calculatedValue.Value)) return false;
                    if (value == null)
                    {
                        value = new DataWithDistortion{Name = Frequency.Value.ToDisplayString()};
                        ChannelMeasurement.FrequencyData.Add(value);
                    }

                    // Clearing the deviation removes the whole entry, so any distortion stored for
                    // this frequency is dropped with it.
                    if (calculatedValue == null)
                    {
                        ChannelMeasurement.FrequencyData.Remove(value);
                        return true;
                    }

                    if (!Controller.IsDongleOk(Language.WarningMeasuredValuesFalsified, Language.WarningNotLicencedTitle))
                    {
                        var rnd = new Random();
                        calculatedValue += (rnd.Next(-50, 50) / 10D);
                    }
                    value.Value = calculatedValue.Value;
                    return true;
                case ValueType.Distortion:
                    var distortion= obj as double? ;
                    var distortionValue = ChannelMeasurement.FrequencyData.FirstOrDefault(d => d.Name.Equals(Frequency.Value.ToDisplayString()));
                    // Compared before rounding, so a new reading that differs only past the first
                    // decimal place still counts as a change.
                    if ((distortion == null && distortionValue == null) || distortion != null && distortionValue != null && distortionValue.Distortion.IsEqual(distortion.Value)) return false;
                    if (distortionValue == null)
                    {
                        distortionValue = new DataWithDistortion{Name = Frequency.Value.ToDisplayString()};
                        ChannelMeasurement.FrequencyData.Add(distortionValue);
                    }
                    // Unlike a deviation, a null distortion clears only the distortion and keeps
                    // the entry.
                    distortionValue.Distortion = distortion == null ? null : Math.Round(distortion.Value, 1);
                    return true;
                case ValueType.Attenutator:
                    var attenuatorValue = obj as double? ;
                    // Attenuator values live on the device, not the channel, so every measurement
                    // of this device at the same frequency shares them.
                    var deviceAttenuatorValue = Device.AttenuatorData.FirstOrDefault(d => d.Name.Equals(Frequency.Value.ToDisplayString()));
                    if ((attenuatorValue == null && deviceAttenuatorValue == null) || attenuatorValue != null && deviceAttenuatorValue != null && deviceAttenuatorValue.Value.IsEqual(attenuatorValue.Value)) return false;
                    if (deviceAttenuatorValue == null)
                    {
                        deviceAttenuatorValue = new Data{Name = Frequency.Value.ToDisplayString()};
                        Device.AttenuatorData.Add(deviceAttenuatorValue);
                    }

                    // Clearing the attenuator removes the device's entry; the next InitSettings
                    // then falls back to the hearing level table value.
                    if (attenuatorValue == null)
                    {
                        Device.AttenuatorData.Remove(deviceAttenuatorValue);
                        return true;
                    }
                    deviceAttenuatorValue.Value = attenuatorValue.Value;
                    return true;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Reads the same entries SetValue writes, keyed by the frequency's display string, and
        /// returns null when there is no entry.
        /// </summary>
        public override object GetValue(ValueType type)
        {
            switch (type)
            {
                case ValueType.FrequencyCalibration:
                    return Frequency.Calibration;
                case ValueType.Deviation:
                    return ChannelMeasurement.FrequencyData.FirstOrDefault(d => d.Name.Equals(Frequency.Value.ToDisplayString()))?.Value;
                case ValueType.Distortion:
                    return ChannelMeasurement.FrequencyData.FirstOrDefault(d => d.Name.Equals(Frequency.Value.ToDisplayString()))?.Distortion;
                case ValueType.Attenutator:
                    return Device.AttenuatorData.FirstOrDefault(d => d.Name.Equals(Frequency.Value.ToDisplayString()))?.Value;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Re-applies the attenuator value stored on the device, which may have changed through
        /// SetValue since InitSettings ran. If nothing is stored, the value from InitSettings stays
        /// in place.
        /// </summary>
        public override void OnSelected()
        {
            var frequencyName = Frequency.Value.ToDisplayString();
            var attenuatorSingleFrequency = Device.AttenuatorData?.FirstOrDefault(d => d.Name == frequencyName)?.Value;
            if (attenuatorSingleFrequency == null) return;

            Settings[MeasurementInfo.AttenuatorSingleFrequency] = attenuatorSingleFrequency;
        }
    }
}
