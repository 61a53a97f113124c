/*
 * Describes one audiometer output device with its tone measurements, attenuator data, correction
 * flags and commands.
 */
using System.Collections.Generic;

namespace BralaZo.Common.Data;

public class Device : CommandContainer
{
    public string Name { get; set; }

    public string Info { get; set; }

    public List<ToneMeasurement> ToneMeasurements { get; set; }

    public List<Data> AttenuatorData { get; set; }

    public bool HasMicrophoneCorrection { get; set; }

    public bool IsBoneConductor { get; set; }

    public bool HasSystemCalibration { get; set; }

    /// <summary>
    /// Null means no system calibration value is stored.
    /// </summary>
    public double? SystemCalibration { get; set; }
}
