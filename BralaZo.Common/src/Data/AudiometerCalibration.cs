/*
 * Root of a calibration setup: measurement type switches, devices, frequency tolerances, extra
 * measurements, linearity and report info, plus per-instrument commands inherited from
 * CommandContainer.
 */
using System.Collections.Generic;

namespace BralaZo.Common.Data;

public class AudiometerCalibration : CommandContainer
{
    public MeasurementTypes MeasurementTypes { get; set; }

    public List<Device> Devices { get; set; }

    public List<FrequencyData> Frequencies { get; set; }

    public List<ExtraMeasurement> AdditionalMeasurements { get; set; }

    public Linearity Linearity { get; set; }
    
    public Info Info { get; set; }
    
    public string TemplateFileName { get; set; }
    
    public int FileVersion { get; set; }
}
