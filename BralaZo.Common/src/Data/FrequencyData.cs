/*
 * A test frequency with hertz and decibel tolerances, a maximum distortion and an optional
 * calibration value.
 */
namespace BralaZo.Common.Data;

public class FrequencyData
{
    public double Value { get; set; }

    public double ToleranceHz { get; set; }

    public double ToleranceDb { get; set; }

    public double MaxDistortion { get; set; }

    public double? Calibration { get; set; }
}
