/*
 * Defines the shared state and storage for an extra calibration check that belongs to one device,
 * tone measurement and channel measurement. Accepted results are kept in lists owned by other
 * objects rather than in this instance: deviations go into the channel measurement's
 * AdditionalData and attenuator levels into the device's AttenuatorData. Both entries are keyed by
 * the extra measurement's name. SetValue and GetValue read and write those entries, and
 * IsValueValid compares the stored deviation with the extra measurement's tolerance.
 * CalculateDeviation turns a measured level into a deviation using the attenuator and the two
 * correction values in Settings.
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
    public abstract class AdditionalMeasurementBase : Measurement
    {
        public ExtraMeasurement ExtraMeasurement { get; }

        public Device Device { get; }

        public ToneMeasurement ToneMeasurement { get; }

        public ChannelMeasurement ChannelMeasurement { get; }

        /// <summary>
        /// The display name joins the localized type label with the extra, device, tone and channel
        /// names, separated by " - ".
        /// </summary>
        protected AdditionalMeasurementBase(IBralaZoController controller, Device device, ToneMeasurement toneMeasurement, ChannelMeasurement channelMeasurement, ExtraMeasurement extraMeasurement)
            : base(controller, $"{Language.MeasurementTypeAdditional}: {extraMeasurement.Name} - {device.Name} - {toneMeasurement.Name} - {channelMeasurement.Name}")
        {
            ExtraMeasurement = extraMeasurement;
            Device = device;
            ToneMeasurement = toneMeasurement;
            ChannelMeasurement = channelMeasurement;
        }

        /// <summary>
        /// A null level gives a null deviation, so a missing reading never turns into a number.
        /// </summary>
        public override double? CalculateDeviation(double? soundPressureLevel)
        {
            if (!soundPressureLevel.HasValue)
            {
                return null;
            }

            // Any setting that is not present counts as 0, so a missing correction table leaves
            // the level uncorrected rather than failing.
            var correction = (double?)this[MeasurementInfo.CorrectionTable] ?? 0;
            var microphoneCorrection = (double?)this[MeasurementInfo.MicrophoneCorrectionTable] ?? 0;
            var attenuatorSetting = (double?)this[MeasurementInfo.AttenuatorSetting] ?? 0;

            return Calculations.CalculateDeviation(soundPressureLevel.Value, attenuatorSetting, correction, microphoneCorrection);
        }

        public override bool IsValueValid(ValueType type)
        {
            if (type == ValueType.Deviation)
            {
                var deviation = (double?)GetValue(type);
                // A missing deviation counts as valid, and the tolerance bound is inclusive: with
                // tolerance 3, a deviation of -3.0 passes and -3.1 fails.
                return !deviation.HasValue || ExtraMeasurement.Tolerance >= Math.Abs(deviation.Value);
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the stored entry was added, changed or removed, so callers can
        /// tell whether anything needs saving.
        /// </summary>
        public override bool SetValue(ValueType type, object obj)
        {
            switch (type)
            {
                case ValueType.Deviation:
                    {
                        var deviation = (double?)obj;
                        // Only the first entry whose name matches is used, so any later duplicates
                        // are neither read nor updated.
                        var data = ChannelMeasurement.AdditionalData.FirstOrDefault(d => d.Name.Equals(ExtraMeasurement.Name));

                        // Both no-change cases return early: clearing a value that is already
                        // absent, or writing a value that IsEqual treats as the same.
                        if ((!deviation.HasValue && data == null) ||
                            (deviation.HasValue && data != null && data.Value.IsEqual(deviation.Value)))
                        {
                            return false;
                        }

                        if (data == null)
                        {
                            data = new Data { Name = ExtraMeasurement.Name };
                            ChannelMeasurement.AdditionalData.Add(data);
                        }

                        // A null value gets this far only when an entry already exists, so the
                        // entry created just above is never the one removed; clearing deletes the
                        // stored value.
                        if (!deviation.HasValue)
                        {
                            ChannelMeasurement.AdditionalData.Remove(data);
                            return true;
                        }

                        if (!Controller.IsDongleOk(Language.WarningMeasuredValuesFalsified, Language.WarningNotLicencedTitle))
                        {
                            var random = new Random();
                            deviation = deviation + random.Next(-50, 50) / 10.0;
                        }

                        data.Value = deviation.Value;
                        return true;
                    }
                case ValueType.Attenutator:
                    {
                        var att = (double?)obj;
                        // Works the same way as the deviation case, but on the device's list, so
                        // every channel of the device shares this attenuator value.
                        var data = Device.AttenuatorData.FirstOrDefault(d => d.Name.Equals(ExtraMeasurement.Name));

                        if ((!att.HasValue && data == null) || (att.HasValue && data != null && data.Value.IsEqual(att.Value)))
                        {
                            return false;
                        }

                        if (data == null)
                        {
                            data = new Data { Name = ExtraMeasurement.Name };
                            Device.AttenuatorData.Add(data);
                        }

                        if (!att.HasValue)
                        {
                            Device.AttenuatorData.Remove(data);
                            return true;
                        }

                        data.Value = att.Value;
                        return true;
                    }
                default:
                    // Any other value type is rejected, so new ValueType members need a case here
                    // and in GetValue.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Reads the same first-matching entries that SetValue writes, giving null when nothing has
        /// been stored.
        /// </summary>
        public override object GetValue(ValueType type)
        {
            switch (type)
            {
                case ValueType.Deviation:
                    return ChannelMeasurement.AdditionalData.FirstOrDefault(d => d.Name.Equals(ExtraMeasurement.Name))?.Value;
                case ValueType.Attenutator:
                    return Device.AttenuatorData.FirstOrDefault(d => d.Name.Equals(ExtraMeasurement.Name))?.Value;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// When the check is selected again, the attenuator accepted earlier overrides the
        /// InitSettings value; if nothing is stored, the current setting stays.
        /// </summary>
        public override void OnSelected()
        {
            var att = Device.AttenuatorData?.FirstOrDefault(d => d.Name == ExtraMeasurement.Name)?.Value;

            if (!att.HasValue)
            {
                return;
            }

            Settings[MeasurementInfo.AttenuatorSetting] = att;
        }
    }
}
