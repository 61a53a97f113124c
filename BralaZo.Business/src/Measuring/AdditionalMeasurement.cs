/*
 * Runs an extra check that reads the measured sound level directly. The tone measurement sets the
 * filter, taken from the device's filter list. The attenuator and correction values come from the
 * same lookups the recording variant uses. Accepting a reading stores the displayed measured level
 * and the attenuator through the base class's SetValue.
 */
using System.Linq;
using BralaZo.Common.Data;
using BralaZo.Common.Measurement;
using BralaZo.Common.Settings;

namespace BralaZo.Business.Measuring
{
    public sealed class AdditionalMeasurement : AdditionalMeasurementBase
    {
        public AdditionalMeasurement(IBralaZoController controller, Device device, ToneMeasurement toneMeasurement, ChannelMeasurement channelMeasurement, ExtraMeasurement extraMeasurement)
            : base(controller, device, toneMeasurement, channelMeasurement, extraMeasurement)
        {
            InitSettings();

            // Both the calculated and the measured level are shown, so the operator can compare
            // them.
            MeasurementValuesToDisplay.Add(MeasurementValue.SoundLevelCalculated);
            MeasurementValuesToDisplay.Add(MeasurementValue.SoundLevelMeasured);

            MeasurementInfoToDisplay.Add(MeasurementInfo.Filter);
            MeasurementInfoToDisplay.Add(MeasurementInfo.AttenuatorSetting);
            MeasurementInfoToDisplay.Add(MeasurementInfo.CorrectionTable);
            MeasurementInfoToDisplay.Add(MeasurementInfo.MicrophoneCorrectionTable);
        }

        /// <summary>
        /// The attenuator falls back from the device's stored value to the hearing level table and
        /// then to 0. Correction values default to 0 when no table or row matches.
        /// </summary>
        public override void InitSettings()
        {
            var deviceSettings = Controller.Settings.Devices.FirstOrDefault(d => d.Name == Device.Name);
            var hearingLevelTable = Controller.HearingLevelTables.FirstOrDefault(t => t.Name == deviceSettings?.HearingLevel.HearingLevelTable);
            var correctionTable = Controller.CorrectionTables.FirstOrDefault(t => t.Name == deviceSettings?.CorrectionTables.FirstOrDefault(c => c.For == ToneMeasurement.Name)?.Name);
            var microphoneCorrectionTable = Controller.CorrectionTables.FirstOrDefault(t => t.Name == deviceSettings?.MicrophoneCorrectionTable);

            var measuringDevice = Controller.Settings.Connection.MeasuringDevice;
            Settings[MeasurementInfo.AttenuatorSetting] = Device.AttenuatorData?.FirstOrDefault(d => d.Name == ExtraMeasurement.Name)?.Value ??
                                                          hearingLevelTable?.Values.FirstOrDefault(v => v.Name == ExtraMeasurement.Name)?.Val ?? 0;
            Settings[MeasurementInfo.CorrectionTable] = correctionTable?.Values.FirstOrDefault(v => v.Name == ExtraMeasurement.Name)?.Val ?? 0;
            Settings[MeasurementInfo.MicrophoneCorrectionTable] = microphoneCorrectionTable?.Values.FirstOrDefault(v => v.Name == ExtraMeasurement.Name)?.Val ?? 0;

            // Uses the device's filter for this tone measurement, or Lin when none is set. No time
            // constant or duration is set here.
            Settings[MeasurementInfo.Filter] = deviceSettings?.Filters.FirstOrDefault(f => f.For == ToneMeasurement.Name)?.Filter ?? default(Filter);
            Settings[MeasurementInfo.Sensitivity] = Calculations.CalculateSensitivity(deviceSettings?.Calibration.Sensitivity ?? 0, Device.IsBoneConductor);

            Commands = GetCommandsToExecute(Controller.CurrentSetup.GetCommands(measuringDevice), Device.GetCommands(measuringDevice), ToneMeasurement.GetCommands(measuringDevice));
        }

        public override bool AcceptCurrentValues()
        {
            // The measured level is stored as given, without the one-decimal rounding of the
            // recording variant. Both writes always run, and the result is true if either changed.
            var deviationChanged = SetValue(ValueType.Deviation, this[MeasurementValue.SoundLevelMeasured]);
            var attenuatorChanged = SetValue(ValueType.Attenutator, this[MeasurementInfo.AttenuatorSetting]);
            return deviationChanged || attenuatorChanged;
        }
    }
}
