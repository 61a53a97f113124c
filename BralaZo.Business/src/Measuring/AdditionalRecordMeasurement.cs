/*
 * Runs an extra check in which the sound level meter records in speech mode, and takes the
 * reported FrequencyMeasured value, rounded, as the deviation. Its settings come from the speech
 * settings and the device's tables. Starting a check sets up and starts the meter. A following
 * check of the same kind may leave the meter running and skip setup; LastSetRunningState carries
 * that decision from one instance to the next. The tolerance check is turned off for this kind of
 * check.
 */
using System.Linq;
using BralaZo.Common.Data;
using BralaZo.Common.Measurement;
using BralaZo.Common.Settings;

namespace BralaZo.Business.Measuring
{
    public sealed class AdditionalRecordMeasurement : AdditionalMeasurementBase
    {
        /// <summary>
        /// Set to true when this instance starts the meter, or when it takes over a running meter
        /// from the previous check. It is set to false only when StopMeasurement actually stops the
        /// meter.
        /// </summary>
        public bool LastSetRunningState { get; private set; }

        public AdditionalRecordMeasurement(IBralaZoController controller, Device device, ToneMeasurement toneMeasurement, ChannelMeasurement channelMeasurement, ExtraMeasurement extraMeasurement)
            : base(controller, device, toneMeasurement, channelMeasurement, extraMeasurement)
        {
            InitSettings();

            // Values are not fetched automatically here, and DeviceID starts at 0; ResetValues
            // keeps the same start value.
            NeedsAutoFetch = false;
            this[MeasurementValue.DeviceID] = 0;

            MeasurementValuesToDisplay.Add(MeasurementValue.MeasurementTime);
            MeasurementValuesToDisplay.Add(MeasurementValue.FrequencyMeasured);
            MeasurementValuesToDisplay.Add(MeasurementValue.DeviceID);

            MeasurementInfoToDisplay.Add(MeasurementInfo.Filter);
            MeasurementInfoToDisplay.Add(MeasurementInfo.AttenuatorSetting);
            MeasurementInfoToDisplay.Add(MeasurementInfo.CorrectionTable);
            MeasurementInfoToDisplay.Add(MeasurementInfo.MicrophoneCorrectionTable);
        }

        /// <summary>
        /// Looks up the device's settings by name; if none are found, every derived value falls
        /// back to 0.
        /// </summary>
        public override void InitSettings()
        {
            var deviceSettings = Controller.Settings.Devices.FirstOrDefault(d => d.Name == Device.Name);
            var hearingLevelTable = Controller.HearingLevelTables.FirstOrDefault(t => t.Name == deviceSettings?.HearingLevel.HearingLevelTable);
            // The correction table is the one the device assigns to this tone measurement's name;
            // the value used is the row named after the extra check.
            var correctionTable = Controller.CorrectionTables.FirstOrDefault(t => t.Name == deviceSettings?.CorrectionTables.FirstOrDefault(c => c.For == ToneMeasurement.Name)?.Name);
            var microphoneCorrectionTable = Controller.CorrectionTables.FirstOrDefault(t => t.Name == deviceSettings?.MicrophoneCorrectionTable);

            var measuringDevice = Controller.Settings.Connection.MeasuringDevice;
            // The attenuator comes first from the value already stored on the device, then from
            // the hearing level table, and only then defaults to 0. A value stored earlier
            // therefore wins over the table.
            Settings[MeasurementInfo.AttenuatorSetting] = Device.AttenuatorData?.FirstOrDefault(d => d.Name == ExtraMeasurement.Name)?.Value ??
                                                          hearingLevelTable?.Values.FirstOrDefault(v => v.Name == ExtraMeasurement.Name)?.Val ?? 0;
            Settings[MeasurementInfo.CorrectionTable] = correctionTable?.Values.FirstOrDefault(v => v.Name == ExtraMeasurement.Name)?.Val ?? 0;
            Settings[MeasurementInfo.MicrophoneCorrectionTable] = microphoneCorrectionTable?.Values.FirstOrDefault(v => v.Name == ExtraMeasurement.Name)?.Val ?? 0;

            // Filter, time constant and duration come from the global speech settings rather than
            // from per-device filters.
            Settings[MeasurementInfo.Filter] = Controller.Settings.Speech.Filter;
            Settings[MeasurementInfo.Sensitivity] = Calculations.CalculateSensitivity(deviceSettings?.Calibration.Sensitivity ?? 0, Device.IsBoneConductor);
            Settings[MeasurementInfo.TimeConstant] = Controller.Settings.Speech.TimeConstant;
            Settings[MeasurementInfo.Duration] = Controller.Settings.Speech.Duration;

            // Commands are built from the setup, device and tone commands for the configured
            // measuring device.
            Commands = GetCommandsToExecute(Controller.CurrentSetup.GetCommands(measuringDevice), Device.GetCommands(measuringDevice), ToneMeasurement.GetCommands(measuringDevice));
        }

        public override void ResetValues()
        {
            base.ResetValues();
            // Clears DeviceID back to the 0 that the constructor set, after the base reset.
            this[MeasurementValue.DeviceID] = 0;
        }

        public override bool AcceptCurrentValues()
        {
            // FrequencyMeasured is rounded to one decimal before it is stored, so 2.46 becomes
            // 2.5.
            var deviation = (double?)this[MeasurementValue.FrequencyMeasured];
            if (deviation.HasValue)
            {
                deviation = System.Math.Round(deviation.Value, 1);
            }
            // Both writes are stored in locals first, so the attenuator is saved even when the
            // deviation write already returned true.
            var deviationChanged = SetValue(ValueType.Deviation, deviation);
            var attenuatorChanged = SetValue(ValueType.Attenutator, this[MeasurementInfo.AttenuatorSetting]);
            return deviationChanged || attenuatorChanged;
        }

        public override void StartMeasurement(Measurement previousMeasurement)
        {
            Controller.MeasurementController.CommunicationController.IsAutoFetchActive = false;

            // The meter can still be running only if the previous check's StopMeasurement judged
            // this check compatible, so setup is skipped and the running state carries over.
            if ((previousMeasurement as AdditionalRecordMeasurement)?.LastSetRunningState ?? false)
            {
                LastSetRunningState = true;
                return;
            }

            var filter = (Filter)this[MeasurementInfo.Filter];
            var timeConstant = (TimeConstant)this[MeasurementInfo.TimeConstant];
            Controller.MeasurementController.CommunicationController.SetUpSpeechMeasurement(filter, timeConstant);

            // Sets the flag to true first, and that same true is passed to SetRunning.
            Controller.MeasurementController.CommunicationController.SetRunning(LastSetRunningState = true);
        }

        public override void StopMeasurement(Measurement nextMeasurement)
        {
            if (NeedsToBeStopped(nextMeasurement))
            {
                Controller.MeasurementController.CommunicationController.SetRunning(LastSetRunningState = false);
            }
        }

        /// <summary>
        /// The meter must stop unless the next check is another recording check whose filter, time
        /// constant and sensitivity match, and none of whose commands would actually be sent. This
        /// check set up again (when the meter connects) restarts it, as disconnecting stopped it.
        /// </summary>
        private bool NeedsToBeStopped(Measurement otherMeasurement)
        {
            return !(otherMeasurement is AdditionalRecordMeasurement) || otherMeasurement == this ||
                   HasOtherSettings(otherMeasurement, MeasurementInfo.Filter, MeasurementInfo.TimeConstant, MeasurementInfo.Sensitivity) ||
                   otherMeasurement.Commands.Any(c => Controller.MeasurementController.CommunicationController.WillCommandBeSent(c));
        }

        /// <summary>
        /// Always valid, so the base tolerance comparison never applies to recording checks.
        /// </summary>
        public override bool IsValueValid(ValueType type)
        {
            return true;
        }
    }
}
