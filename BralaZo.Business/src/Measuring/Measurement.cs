/*
 * Abstract base for one measurement step, holding two keyed stores: measured values, which the
 * measurement controller fills from device readings and ResetValues clears, and settings, which
 * are prefilled here from each MeasurementInfo default and then overwritten by the subclass's
 * InitSettings. The base constructor never calls InitSettings itself, so subclasses call it after
 * setting their own fields, which InitSettings reads. Afterwards every SettingsUpdated event from
 * the controller rebuilds Settings and Commands. Both indexers return null for a missing key
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BralaZo.Common.Data;
using BralaZo.Common.Measurement;


namespace BralaZo.Business.Measuring
{
	public abstract class Measurement
	{
		protected IBralaZoController Controller;

		public string Name { get; }

		public List<MeasurementValue> MeasurementValuesToDisplay { get; protected set; }
		public List<MeasurementInfo> MeasurementInfoToDisplay { get; protected set; }

		public List<ICommand> Commands { get; protected set; }

		public bool NeedsAutoFetch { get; protected set; }


		protected Dictionary<MeasurementValue, object> Values { get; }
		protected Dictionary<MeasurementInfo, object> Settings { get; }

		protected Measurement(IBralaZoController controller, string measurementName)
		{
			Name = measurementName;

			Values = new Dictionary<MeasurementValue, object>();
			Settings = new Dictionary<MeasurementInfo, object>();

			MeasurementValuesToDisplay = new List<MeasurementValue>();
			MeasurementInfoToDisplay = new List<MeasurementInfo>();

			Controller = controller;
			Commands = new List<ICommand>();

			// Defaults to true. After a setup is sent, the measurement controller copies this flag
			// to the communication controller's IsAutoFetchActive.
			NeedsAutoFetch = true;

			// generate default settings
			foreach (MeasurementInfo s in Enum.GetValues(typeof(MeasurementInfo)))
			{
				var defaultValue = s.GetDefaultValue();
				// Only infos with a non-null default get an entry, so reading any other info
				// returns null until InitSettings sets it.
				if (defaultValue != null)
				{
					Settings[s] = defaultValue;
				}
			}

			// Re-runs InitSettings on every settings change, so targets, filter, sensitivity and
			// the merged command list follow the current configuration.
			Controller.SettingsUpdated += (sender, args) =>
			{
				InitSettings();
			};
		}

		public abstract void InitSettings();

		public abstract bool AcceptCurrentValues();

		public abstract bool IsValueValid(ValueType type);
		public abstract bool SetValue(ValueType type, object obj);
		public abstract object GetValue(ValueType type);

		public abstract double? CalculateDeviation(double? soundPressureLevel);

		public virtual void ResetValues()
		{
			Values.Clear();
		}

		/// <summary>
		/// Merges the lists keyed by ICommand.Command, and a later entry replaces an earlier one
		/// with the same text. For example, if both the setup list and the device list contain the
		/// same command string, the device's ICommand is kept.
		/// </summary>
		protected List<ICommand> GetCommandsToExecute(params List<ICommand>[] commands)
		{
			var commandDictionary = new Dictionary<string, ICommand>();

			foreach (var c in commands.SelectMany(c => c))
			{
				commandDictionary[c.Command] = c;
			}

			return commandDictionary.Values.ToList();
		}

		public bool HasOtherSettings(Measurement measurement, params MeasurementInfo[] settings)
		{
			// True if any of the given infos differs between the two measurements, as judged by
			// HaveEqualValue. With no infos passed, it is false.
			return settings.Any(s => !s.HaveEqualValue(this[s], measurement[s]));
		}

		public object this[MeasurementValue key]
		{
			get => !Values.ContainsKey(key) ? null : Values[key];
			set => Values[key] = value;
		}
		public object this[MeasurementInfo key]
		{
			get => !Settings.ContainsKey(key) ? null : Settings[key];
			set => Settings[key] = value;
		}


		/// <summary>
		/// Called by the controller while communication is active, after the user commands, second
		/// weighting and sensitivity have been sent. It gets the measurement that was current
		/// before.
		/// </summary>
		public virtual void StartMeasurement(Measurement previousMeasurement)
		{
		}

		/// <summary>
		/// Called on the outgoing measurement before its values are cleared, with the measurement
		/// that replaces it.
		/// </summary>
		public virtual void StopMeasurement(Measurement nextMeasurement)
		{
		}

		public virtual void OnSelected()
		{
		}
	}
}
