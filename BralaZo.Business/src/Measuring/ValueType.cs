/*
 * Six values with default numbering, so FrequencyCalibration is 0 and Level is 5; the second
 * names are the ones some callers use.
 */
namespace BralaZo.Business.Measuring
{
    /// <summary>
    /// Types of values the measurementcontroller can update
    /// </summary>
    public enum ValueType
    {
        FrequencyCalibration,
        Calibration = FrequencyCalibration,
        Deviation,
        Linearity = Deviation,
        Distortion,
        Attenutator,
        Attenuator = Attenutator,
        Passed,
        Level,
        LinearityValue = Level
    }
}
