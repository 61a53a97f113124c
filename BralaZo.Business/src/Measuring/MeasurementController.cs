/*
 * Drives whichever measurement is current. SetupMeasurement stops and clears the old one, makes
 * the new one current and pushes its filter, frequency, spectrum, sensitivity and commands to the
 * communication controller. Incoming level, spectrum and period events become values that are
 * stored in the current measurement and republished through MeasurementValueUpdated. When the
 * device is connected, a marker is queued behind the setup and SetupSent fires once that marker
 * comes back; offline, SetupSent fires at once. The handlers use CurrentMeasurement without a null
 * check, so readings are expected only after a measurement has been set up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Measurement;
using BralaZo.Common.Settings;

namespace BralaZo.Business.Measuring
{
	public class MeasurementController : IMeasurementController, IDisposable
	{
		private readonly IBralaZoController _controller;

		/// <summary>
		/// Id of the marker queued after the latest setup. Markers from earlier setups don't match
		/// and raise nothing.
		/// </summary>
		private int _lastSetupMarkerId;

		public event EventHandler<ValueUpdatedEventArgs> MeasurementValueUpdated;
		public event EventHandler SetupSent;

		public ICommunicationController CommunicationController { get; }

		public Measurement CurrentMeasurement { get; protected set; }

		public MeasurementController(IBralaZoController controller, ICommunicationController communicationController)
		{
			_controller = controller;

			CommunicationController = communicationController;

			communicationController.SoundPressureLevelUpdated += CommunicationControllerOnSoundPressureLevelUpdated;
			communicationController.SpectrumUpdated += CommunicationControllerOnSpectrumUpdated;
			communicationController.PeriodUpdated += CommunicationControllerOnPeriodUpdated;
			communicationController.MarkerReached += CommunicationControllerOnMarkerReached;
		}

		public void SetupMeasurement(Measurement measurement)
		{
			// The old measurement is told which one follows, and its measured values are cleared,
			// so stale readings don't show if it is selected again.
			CurrentMeasurement?.StopMeasurement(measurement);
			CurrentMeasurement?.ResetValues();

			var previous = CurrentMeasurement;
			measurement.OnSelected();
			CurrentMeasurement = measurement;

			SendSetupToDevice(previous);
		}

		public bool AcceptCurrentValues()
		{
			return CurrentMeasurement.AcceptCurrentValues();
		}

		private void SendSetupToDevice(Measurement previousMeasurement)
		{
			// Unboxing to double and Filter throws if Sensitivity or Filter is missing from the
			// settings. SecondsToFetch may be null except for AdditionalRecordMeasurement, where
			// .Value is taken.
			var targetFrequency = (Frequency)CurrentMeasurement[MeasurementInfo.TargetFrequency];
			var referenceFrequencies = (Frequency[])CurrentMeasurement[MeasurementInfo.ReferenceFrequencies];
			var sensitivity = (double)CurrentMeasurement[MeasurementInfo.Sensitivity];
			var commands = CurrentMeasurement.Commands;
			var filter = (Filter)CurrentMeasurement[MeasurementInfo.Filter];
			var secondsToFetch = (int?)CurrentMeasurement[MeasurementInfo.SecondsToFetch];

			// Auto-fetch stays off while the filter, frequency and commands change, and is turned
			// back on below according to the new measurement's NeedsAutoFetch.
			CommunicationController.IsAutoFetchActive = false;

			CommunicationController.CurrentFilter = filter;
			CommunicationController.CurrentFrequency = targetFrequency;
			CommunicationController.CurrentSpectrum = referenceFrequencies;

			if (CurrentMeasurement is AdditionalRecordMeasurement)
			{
				CommunicationController.CurrentSecondsToFetch = secondsToFetch.Value;
			}

			// Device commands go out only over an active connection; offline, only the
			// communication controller's local state is updated.
			if (CommunicationController.IsCommunicationActive)
			{
				SendUserCommands(commands);

				// set defaults
				CommunicationController.SetSecondWeighting(filter);
				CommunicationController.SetSensitivity(sensitivity);

				// run measurement specific commands
				CurrentMeasurement.StartMeasurement(previousMeasurement);

				CommunicationController.CheckStatus();
			}

			CommunicationController.IsAutoFetchActive = CurrentMeasurement.NeedsAutoFetch;

			if (CommunicationController.IsCommunicationActive)
			{
				// The marker is queued after all setup commands, so reaching it means the whole
				// setup has been processed.
				_lastSetupMarkerId = CommunicationController.AddMarker();
			}
			else
			{
				SetupSent?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Sends commands in runs grouped by IsCrucial: the status is cleared before a run of
		/// non-crucial commands and checked after a run of crucial ones. For example, [normal,
		/// crucial, crucial, normal] gives Clear, Clear, normal, Clear, crucial, crucial, Check,
		/// normal, Clear.
		/// </summary>
		private void SendUserCommands(List<ICommand> commands)
		{
			CommunicationController.ClearStatus();

			var validateStatus = false;
			foreach (var cmd in commands)
			{
				if (validateStatus != cmd.IsCrucial)
				{
					if (validateStatus)
					{
						CommunicationController.CheckStatus();
					}
					else
					{
						CommunicationController.ClearStatus();
					}
				}

				validateStatus = cmd.IsCrucial;
				CommunicationController.SendCommand(cmd);
			}

			if (validateStatus)
			{
				CommunicationController.CheckStatus();
			}
			else
			{
				CommunicationController.ClearStatus();
			}
		}

		public void Dispose()
		{
			CommunicationController?.Dispose();
		}

		private void CommunicationControllerOnSoundPressureLevelUpdated(object sender, SoundPressureLevelUpdatedEventArgs args)
		{
			var level = args.Value;
			// The deviation is taken from the raw level value, and both results are stored before
			// being published. The level event carries the whole level object, and the deviation
			// event carries only the number.
			var deviation = CurrentMeasurement.CalculateDeviation(level.Value);

			// publish sound value
			CurrentMeasurement[MeasurementValue.SoundPressureLevel] = level.Value;
			MeasurementValueUpdated?.Invoke(this, new ValueUpdatedEventArgs(level, MeasurementValue.SoundPressureLevel));

			// publish deviation
			CurrentMeasurement[MeasurementValue.Deviation] = deviation;
			MeasurementValueUpdated?.Invoke(this, new ValueUpdatedEventArgs(deviation, MeasurementValue.Deviation));
		}

		private void CommunicationControllerOnSpectrumUpdated(object sender, SpectrumUpdatedEventArgs args)
		{
			// Both flags must be present in Settings, because unboxing null to bool throws.
			var calcActualFrequency = (bool)CurrentMeasurement[MeasurementInfo.CalculateActualFrequency];
			var calcDistortion = (bool)CurrentMeasurement[MeasurementInfo.CalculateDistortion];

			MeasuredFrequency actualFrequency = null;

			// calculate actual frequency
			if (calcActualFrequency || calcDistortion)
			{
				actualFrequency = Calculations.CalculateActualFrequency(args.Values);
				CurrentMeasurement[MeasurementValue.ActualFrequency] = actualFrequency;

				if (calcActualFrequency)
				{
					MeasurementValueUpdated?.Invoke(this, new ValueUpdatedEventArgs(actualFrequency, MeasurementValue.ActualFrequency));
				}
			}

			// calculate distortion factors
			if (calcDistortion)
			{
				double? distortion = null;

				if (actualFrequency != null && actualFrequency.IsValid)
				{
					// Distortion is computed only for a valid frequency whose Frequency code does
					// not exceed that of the device's maximum frequency. Otherwise null is
					// published and the stored Distortion value is left as it was.
					if (actualFrequency.Value.HasValue && new Frequency(actualFrequency.Value.Value).Code <= new Frequency((double)_controller.Settings.Connection.MeasuringDevice.MaxFrequency()).Code)
					{
						distortion = Calculations.CalculateDistortion(actualFrequency.Value.Value, args.Values);
						CurrentMeasurement[MeasurementValue.Distortion] = distortion;
					}
				}

				MeasurementValueUpdated?.Invoke(this, new ValueUpdatedEventArgs(distortion, MeasurementValue.Distortion));
			}
		}

		private void CommunicationControllerOnPeriodUpdated(object sender, PeriodUpdatedEventArgs args)
		{
			// A period with no reading of status Ok is ignored, and no counter or average changes.
			if (args.Values.Length == 0 || args.Values.None(v => v.Status == SoundPressureLevelStatus.Ok))
			{
				return;
			}

			double? max = args.Values.Where(v => v.Status == SoundPressureLevelStatus.Ok).Max(v => v.Value.Value);
			// Period count so far, incremented for this period.
			var measurements = (int)CurrentMeasurement[MeasurementValue.Measurements];
			measurements++;

			var deviation = CurrentMeasurement.CalculateDeviation(max);

			// Energy average in dB: levels are turned into powers, averaged with the old mean
			// weighted by its count, and converted back. For example, an old average of 0 dB after
			// 1 period and a new deviation of 10 dB give 10·log10((1·1+10)/2) ≈ 7.40 dB. On the
			// first period, the formula returns the deviation itself.
			var movingAverage = measurements == 1 ? deviation.Value : (double)CurrentMeasurement[MeasurementValue.MovingAverage];
			var deviationPower = Math.Pow(10, deviation.Value / 10);
			var meanPower = Math.Pow(10, movingAverage / 10);
			movingAverage = 10 * Math.Log10((meanPower * (measurements - 1) + deviationPower) / measurements);

			CurrentMeasurement[MeasurementValue.Maximum] = max;
			CurrentMeasurement[MeasurementValue.MovingAverage] = movingAverage;
			CurrentMeasurement[MeasurementValue.Measurements] = measurements;

			MeasurementValueUpdated?.Invoke(this, new ValueUpdatedEventArgs(max, MeasurementValue.Maximum));
			MeasurementValueUpdated?.Invoke(this, new ValueUpdatedEventArgs(movingAverage, MeasurementValue.MovingAverage));
			MeasurementValueUpdated?.Invoke(this, new ValueUpdatedEventArgs(measurements, MeasurementValue.Measurements));
		}

		private void CommunicationControllerOnMarkerReached(object sender, MarkerReachedEventArgs args)
		{
			// Only the marker queued by the latest setup signals completion.
			if (_lastSetupMarkerId == args.Id)
			{
				// last setup has been sent
				SetupSent?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
