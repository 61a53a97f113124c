/*
 * Report details for the customer, the tested device and the measurement.
 */
using System;

namespace BralaZo.Common.Data;

public class Info
{
    //Customer information
    public string Customer { get; set; }

    //Device information
    public string DeviceBrand { get; set; }
    public string DeviceType { get; set; }
    public string DeviceSerialNumber { get; set; }

    //Measurement information
    public string CertificateNumber { get; set; }
    /// <summary>
    /// Null when no measurement date is set.
    /// </summary>
    public DateTime? MeasurementDate { get; set; }
    public string Notes { get; set; }
}
