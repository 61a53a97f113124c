using System;
using System.Linq;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Language;
using BralaZo.Common.Measurement;
using BralaZo.Common.Settings;

namespace BralaZo.Business.Measuring
{
	public sealed class SystemCalibrationMeasurement : Measurement
	{
		public Device Device { get; set; }

		public SystemCalibrationMeasurement(IBralaZoController controller, Device device)
			: base(controller, Language.MeasurementTypeSystemCalibration + ": " + device.Name)
		{
			Device = device;

			InitSettings();

			MeasurementValuesToDisplay.Add(MeasurementValue.SoundPressureLevel);
			MeasurementValuesToDisplay.Add(MeasurementValue.Deviation);

			MeasurementInfoToDisplay.Add(MeasurementInfo.Filter);
			MeasurementInfoToDisplay.Add(MeasurementInfo.TargetLevel);
			MeasurementInfoToDisplay.Add(MeasurementInfo.Sensitivity);
		}

		public override void InitSettings()
		{
			var deviceSettings = Controller.Settings.Devices.FirstOrDefault(d => d.Name == Device.Name);
			var measuringDevice = Controller.Settings.Connection.MeasuringDevice;

			Settings[MeasurementInfo.TargetLevel] = deviceSettings?.Calibration.CalibrationLevel ?? 0;
			Settings[MeasurementInfo.Sensitivity] = Calculations.CalculateSensitivity(deviceSettings?.Calibration.Sensitivity ?? 0, Device.IsBoneConductor);
			Settings[MeasurementInfo.Filter] = Filter.Linear;

			Commands = GetCommandsToExecute(Controller.CurrentSetup.GetCommands(measuringDevice), Device.GetCommands(measuringDevice));
		}

		public override bool AcceptCurrentValues()
		{
			return SetValue(ValueType.Deviation, this[MeasurementValue.Deviation]);
		}

		public override bool IsValueValid(ValueType type)
		{
			return true;
		}

		public override bool SetValue(ValueType type, object obj)
		{
			switch (type)
			{
				case ValueType.Deviation:
					{
						var deviation = (double?)obj;
						if ((Device.SystemCalibration == null && !deviation.HasValue) || (Device.SystemCalibration != null && deviation != null && Device.SystemCalibration.IsEqual(deviation.Value)))
						{
							return false;
						}

#if !DEBUG
						// Make sure that app is only usable with dongle connected
						// It is really intended to validate the dongle
						if (!Controller.IsDongleOk(Language.WarningMeasuredValuesFalsified, Language.WarningNotLicencedTitle))
						{
							// calculate faked value
							var r = new Random();
							var correction = r.Next(-50, 50) / 10.0;
							deviation = deviation + correction;
						}
#endif

						Device.SystemCalibration = deviation;
						return true;
					}
				default:
					{
						throw new ArgumentOutOfRangeException(nameof(type), type, null);
					}
			}
		}

		public override object GetValue(ValueType type)
		{
			if (type == ValueType.Deviation)
			{
				return Device.SystemCalibration;
			}

			throw new ArgumentOutOfRangeException(nameof(type), type, null);
		}

		public override double? CalculateDeviation(double? soundPressureLevel)
		{
			return !soundPressureLevel.HasValue ? (double?)null : Calculations.CalculateDeviation(soundPressureLevel.Value, (double?)this[MeasurementInfo.TargetLevel] ?? 0);
		}
	}
}
