/*
 * Measurement data records: values with optional distortion, per-channel linearity results,
 * linearity levels with commands, and switches for which measurement types run.
 */
using System.Collections.Generic;

using BralaZo.Common.Language;

namespace BralaZo.Common.Data;

public class DataWithDistortion : Data
{
    /// <summary>
    /// Null when no distortion value is present.
    /// </summary>
    public double? Distortion { get; set; }
}

public class LinearityChannelMeasurement
{
	public string Name;

	public List<LinearityData> Data;

	public bool IsOk;
}

public class Linearity : CommandContainer
{
	public List<double> Levels;

	public List<LinearityChannelMeasurement> ChannelMeasurements;
}

public class LinearityData : Data
{
	/// <summary>
	/// Kept alongside the inherited Name and Value.
	/// </summary>
	public double MeasuredValue { get; set; }
}

public class MeasurementTypes
{
    public bool FrequencyMeasurements { get; set; }

    public bool AdditionalMeasurements { get; set; }

    public bool SystemcalibrationMeasurements { get; set; }

    public bool LinearityMeasurement { get; set; }
}
