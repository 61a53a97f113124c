/*
 * Six members with default numbering, so FrequencyCalibration is 0 and Level is 5.
 */
namespace BralaZo.Business.Measuring
{
    /// <summary>
    /// Types of values the measurementcontroller can update
    /// </summary>
    public enum ValueType
    {
        FrequencyCalibration,
        Deviation,
        Distortion,
        Attenutator,
        Passed,
        Level
    }
}
