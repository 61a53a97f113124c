/*
 * Describes an additional measurement by name, tolerance, type and a list of active tone
 * measurements held as strings.
 */
using System.Collections.Generic;

namespace BralaZo.Common.Data;

public class ExtraMeasurement
{
    public string Name { get; set; }

    public double Tolerance { get; set; }

    public List<string> ActiveToneMeasurements { get; set; }

    public ExtraMeasurementType Type { get; set; }
}

public enum ExtraMeasurementType
{
    Record,
    SoundPressureLevel
}
