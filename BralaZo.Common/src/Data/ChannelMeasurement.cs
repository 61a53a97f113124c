/*
 * One measured channel: its frequency range, distortion range and flags, and lists of frequency
 * data with distortion and of additional data.
 */
using System.Collections.Generic;

namespace BralaZo.Common.Data;

public class ChannelMeasurement
{
    public string Name { get; set; }

    public double MinFrequency { get; set; }

    public double MaxFrequency { get; set; }

    public bool HasDistortion { get; set; }

    public bool CalculateActualFrequency { get; set; }

    public double MinDistortionFrequency { get; set; }

    public double MaxDistortionFrequency { get; set; }

    public List<DataWithDistortion> FrequencyData { get; set; }

    public List<Data> AdditionalData { get; set; }
}
