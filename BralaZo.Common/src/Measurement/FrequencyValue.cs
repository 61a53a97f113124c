/*
 * Holds a sound pressure level with its status and pairs it with a frequency; an extension maps
 * single-letter status codes from text to the status enum.
 */
using System;
using System.Globalization;

namespace BralaZo.Common.Measurement;

public class SoundPressureLevel
{
    /// <summary>
    /// A null Value can still be Valid, and it then displays "-".
    /// </summary>
    public double? Value { get; }

    public SoundPressureLevelStatus Status { get; }

    public SoundPressureLevel(double? value, SoundPressureLevelStatus status)
    {
        Value = value;
        Status = status;
    }

    /// <summary>
    /// A null value shows "-"; overloads get a "*" prefix, so 94.27 gives "*94.3 dB"; NoData
    /// ignores Value.
    /// </summary>
    public string ToDecibelString()
    {
        return Status switch
        {
            SoundPressureLevelStatus.Valid => Value?.ToString("##0.0' dB'") ?? "-",
            SoundPressureLevelStatus.Overload => Value?.ToString("'*'##0.0' dB'") ?? "-",
            SoundPressureLevelStatus.NoData => "-" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "- dB",
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}

public class FrequencyValue
{
    public SoundPressureLevel Value { get; }

    public Frequency Frequency { get; }

    public FrequencyValue(SoundPressureLevel value, Frequency frequency)
    {
        Value = value;
        Frequency = frequency;
    }
}

public enum SoundPressureLevelStatus
{
    Valid,
    OK = Valid,
    Ok = Valid,
    Overload,
    NoData,
    Error = NoData,
    Invalid = NoData
}

public static class SoundPressureLevelStatusExtensions
{
    /// <summary>
    /// Only "E" and "M" are recognized; any other text, null included, gives NoData.
    /// </summary>
    public static SoundPressureLevelStatus ByString(this SoundPressureLevelStatus status, string s)
    {
        return s switch
        {
            "E" => SoundPressureLevelStatus.Valid,
            "M" => SoundPressureLevelStatus.Overload,
            _ => SoundPressureLevelStatus.NoData
        };
    }
}
