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
	public sealed class LinearityMeasurement : Measurement
	{
		public double Level { get; }
		public LinearityChannelMeasurement ChannelMeasurement { get; }

		public LinearityMeasurement(IBralaZoController controller, LinearityChannelMeasurement channelMeasurement, double targetLevel)
			: base(controller, Language.MeasurementTypeLinearity + ": " + channelMeasurement.Name + " - " + targetLevel.ToDecibelString())
		{
			ChannelMeasurement = channelMeasurement;
			Level = targetLevel;

			InitSettings();

			MeasurementValuesToDisplay.Add(MeasurementValue.SoundPressureLevel);
			MeasurementValuesToDisplay.Add(MeasurementValue.Deviation);

			MeasurementInfoToDisplay.Add(MeasurementInfo.TargetLevel);
			MeasurementInfoToDisplay.Add(MeasurementInfo.TargetFrequency);

			ValidateMeasurement();
		}

		public override void InitSettings()
		{
			var measuringDevice = Controller.Settings.Connection.MeasuringDevice;

			Settings[MeasurementInfo.TargetLevel] = Level;
			Settings[MeasurementInfo.Filter] = Filter.C;
			Settings[MeasurementInfo.TargetFrequency] = new Frequency(Controller.Settings.Linearity.Frequency);
			Settings[MeasurementInfo.Sensitivity] = Controller.Settings.Linearity.Sensitivity;

			Commands = GetCommandsToExecute(Controller.CurrentSetup.GetCommands(measuringDevice));
		}

		private void ValidateMeasurement()
		{
			ChannelMeasurement.IsOk = Calculations.IsLinearityMeasurementOk(Controller.CurrentSetup.Linearity.Levels, ChannelMeasurement.Data);
		}

		public override double? CalculateDeviation(double? soundPressureLevel)
		{
			return !soundPressureLevel.HasValue ? (double?)null : Calculations.CalculateDeviation(soundPressureLevel.Value, (double?)this[MeasurementInfo.TargetLevel] ?? 0);
		}

		public override bool AcceptCurrentValues()
		{
			return SetValue(ValueType.Level, this[MeasurementValue.SoundPressureLevel]);
		}

		public override bool IsValueValid(ValueType type)
		{
			switch (type)
			{
				case ValueType.Deviation:
					{
						if (Level.ToDisplayString().Equals(GlobalVariables.LinearityCorrectionBase.ToDisplayString()))
						{
							return true;
						}
						var value = ChannelMeasurement.Data.FirstOrDefault(d => d.Name.Equals(Level.ToDisplayString()))?.Value;
						if (!value.HasValue || double.IsNaN(value.Value))
						{
							return true;
						}

						var index = Controller.CurrentSetup.Linearity.Levels.IndexOf(Level);
						double? prev = null;
						if (index > 0 && index < Controller.CurrentSetup.Linearity.Levels.Count)
						{
							var prevLevel = Controller.CurrentSetup.Linearity.Levels[index - 1];
							prev = ChannelMeasurement.Data.FirstOrDefault(d => d.Name.Equals(prevLevel.ToDisplayString()))?.Value;
						}

						return Calculations.IsLinearityDeviationOk(value.Value, prev);

					}
				case ValueType.Passed:
					return ChannelMeasurement.IsOk;
				default:
					return true;
			}
		}

		public override bool SetValue(ValueType type, object obj)
		{
			switch (type)
			{
				case ValueType.Level:
					{
						var levelValue = (double?)obj;
						var value = ChannelMeasurement.Data.FirstOrDefault(d => d.Name.Equals(Level.ToDisplayString()));
						if ((!levelValue.HasValue && value == null) || (levelValue.HasValue && value != null && value.MeasuredValue.IsEqual(levelValue.Value)))
						{
							return false;
						}

						// add new value
						if (value == null)
						{
							value = new LinearityData
							{
								Name = Level.ToDisplayString()
							};
							ChannelMeasurement.Data.Add(value);
						}

						if (Level.ToDisplayString().Equals(GlobalVariables.LinearityCorrectionBase.ToDisplayString()))
						{
							// update 80 dB value
							if (levelValue != null)
							{
								value.Value = Calculations.CalculateDeviation(levelValue.Value, Level);


							}

							// update all other values
							if (levelValue != null)
							{
								foreach (var level in Controller.CurrentSetup.Linearity.Levels.Where(l => !l.ToDisplayString().Equals(GlobalVariables.LinearityCorrectionBase.ToDisplayString())))
								{
									var dataValue = ChannelMeasurement.Data.FirstOrDefault(d => d.Name.Equals(level.ToDisplayString()));
									if (dataValue != null)
									{
										dataValue.Value = Calculations.CalculateDeviation(dataValue.MeasuredValue, level, value.Value);
									}
								}
							}
							else
							{
								foreach (var dataValue in ChannelMeasurement.Data)
								{
									dataValue.Value = double.NaN;
								}
							}
						}
						else
						{
							// update own value by update of its own value
							if (levelValue != null)
							{
#if !DEBUG
						// Make sure that app is only usable with dongle connected
						// It is really intended to validate the dongle
						if (!Controller.IsDongleOk(Language.WarningMeasuredValuesFalsified, Language.WarningNotLicencedTitle))
						{
							// calculate faked value
							var r = new Random();
							var correction = r.Next(-50, 50) / 10.0;
							levelValue = levelValue.Value + correction;
						}
#endif

						var default80 = ChannelMeasurement.Data.FirstOrDefault(d => d.Name.Equals(GlobalVariables.LinearityCorrectionBase.ToDisplayString()));
						value.Value = default80 != null ? Calculations.CalculateDeviation(levelValue.Value, Level, default80.MeasuredValue - GlobalVariables.LinearityCorrectionBase) : double.NaN;

							}
						}

						// remove value if it was cleared
						if (!levelValue.HasValue)
						{
							ChannelMeasurement.Data.Remove(value);
						}
						else
						{
							value.MeasuredValue = levelValue.Value;
							if (Level.ToDisplayString().Equals(GlobalVariables.LinearityCorrectionBase.ToDisplayString()))
							{
								value.Value = 0;
							}
						}
						ValidateMeasurement();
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
			switch (type)
			{
				case ValueType.Deviation:
					{
						return ChannelMeasurement.Data.FirstOrDefault(d => d.Name.Equals(Level.ToDisplayString()))?.Value;
					}
				case ValueType.Passed:
					{
						return ChannelMeasurement.IsOk;
					}
				default:
					{
						throw new ArgumentOutOfRangeException(nameof(type), type, null);
					}
			}
		}
	}
}
