/*
 * Two enums name the values shown for each measurement and the settings it ran with; their
 * extensions supply localized names, default values, display text and, for settings, a tolerant
 * equality test. Values travel as boxed objects whose runtime type depends on the enum member, so
 * GetDefaultValue, ValueToDisplayString and HaveEqualValue must agree on that type; a value of the
 * wrong type makes a cast throw.
 */
using System;
using System.Linq;

using BralaZo.Common.Extensions;
using BralaZo.Common.Settings;

namespace BralaZo.Common.Measurement;

public enum MeasurementValue
{
    SoundPressureLevel,
    SoundLevelCalculated = SoundPressureLevel,
    Deviation,
    SoundPressureLevelDeviation = Deviation,
    SoundLevelMeasured = Deviation,
    Distortion,
    ActualFrequency,
    MeasuredFrequency = ActualFrequency,
    LatestValue,
    Maximum = LatestValue,
    MeasurementTime = LatestValue,
    Average,
    MovingAverage = Average,
    FrequencyMeasured = Average,
    AverageCount,
    Measurements = AverageCount,
    DeviceID = AverageCount
}

public static class MeasurementValueExtensions
{
    /// <summary>
    /// Every member has a name; the fallback null covers only values outside the enum.
    /// </summary>
    public static string GetName(this MeasurementValue value)
    {
        return value switch
        {
            MeasurementValue.SoundPressureLevel => Language.Language.MeasurementValueSoundPressureLevel,
            MeasurementValue.Deviation => Language.Language.MeasurementValueDeviation,
            MeasurementValue.Distortion => Language.Language.MeasurementValueDistortion,
            MeasurementValue.ActualFrequency => Language.Language.MeasurementValueFrequency,
            MeasurementValue.LatestValue => Language.Language.MeasurementValueLatestValue,
            MeasurementValue.Average => Language.Language.MeasurementValueAverageDev,
            MeasurementValue.AverageCount => Language.Language.MeasurementValueAverageCount,
            _ => null
        };
    }

    /// <summary>
    /// Defaults render as placeholders: empty levels and frequencies show "-", AverageCount shows
    /// "0", and the rest are null.
    /// </summary>
    public static object GetDefaultValue(this MeasurementValue value)
    {
        return value switch
        {
            MeasurementValue.SoundPressureLevel => new SoundPressureLevel(null, SoundPressureLevelStatus.Valid),
            MeasurementValue.LatestValue => null,
            MeasurementValue.AverageCount => 0,
            MeasurementValue.ActualFrequency => new MeasuredFrequency(null, true),
            _ => null
        };
    }

    /// <summary>
    /// The value must match the member: a SoundPressureLevel, a MeasuredFrequency, an int for
    /// AverageCount, and otherwise a boxed double or null; a wrong boxed type throws
    /// InvalidCastException.
    /// </summary>
    public static string ValueToDisplayString(this MeasurementValue type, object value)
    {
        switch (type)
        {
            case MeasurementValue.SoundPressureLevel:
                {
                    // A null value throws here and for ActualFrequency, because a method is called
                    // on the object directly.
                    var spl = (SoundPressureLevel)value;
                    return spl.ToDecibelString();
                }
            // Deviation, LatestValue and Average accept null and show "-".
            case MeasurementValue.Deviation:
                {
                    return ((double?)value).ToDecibelString();
                }
            case MeasurementValue.Distortion:
                {
                    return ((double?)value).ToPercent();
                }
            case MeasurementValue.ActualFrequency:
                {
                    var frequency = (MeasuredFrequency)value;
                    return frequency.ToHertz();
                }
            case MeasurementValue.LatestValue:
                {
                    return ((double?)value).ToDecibelString();
                }
            case MeasurementValue.Average:
                {
                    return ((double?)value).ToDecibelString();
                }
            case MeasurementValue.AverageCount:
                {
                    // Null throws here; GetDefaultValue gives 0 for this member.
                    return ((int)value).ToString();
                }
        }

        // Reached only for values outside the enum.
        return null;
    }
}

public enum MeasurementInfo
{
    Filter,
    WeightingFilter = Filter,
    HearingLevel,
    AttenuatorSetting = HearingLevel,
    AttenuatorSingleFrequency = HearingLevel,
    HearingLevelValue = HearingLevel,
    Correction,
    CorrectionTable = Correction,
    HearingLevelTableValue = Correction,
    MicrophoneCorrection,
    MicrophoneCorrectionTable = MicrophoneCorrection,
    MicrophoneCorrectionValue = MicrophoneCorrection,
    TargetLevel,
    Frequency,
    TargetFrequency = Frequency,
    Spectrum,
    ReferenceFrequencies = Spectrum,
    FrequenciesToFill = Spectrum,
    CalculateDistortion,
    HasDistortionMeasurement = CalculateDistortion,
    SupportsDistortion = CalculateDistortion,
    CalculateActualFrequency,
    HasFrequencyMeasurement = CalculateActualFrequency,
    Sensitvity,
    Sensitivity = Sensitvity,
    TimeConstant,
    SpeechDuration,
    Duration = SpeechDuration,
    SecondsToFetch = SpeechDuration
}

public static class MeasurementInfoExtensions
{
    /// <summary>
    /// Spectrum, CalculateDistortion and CalculateActualFrequency have no name and return null.
    /// </summary>
    public static string GetName(this MeasurementInfo info)
    {
        return info switch
        {
            MeasurementInfo.Filter => Language.Language.MeasurementSettingFilter,
            MeasurementInfo.HearingLevel => Language.Language.MeasurementSettingHearingLevel,
            MeasurementInfo.Correction => Language.Language.MeasurementSettingCorrection,
            MeasurementInfo.MicrophoneCorrection => Language.Language.MeasurementSettingMicrophoneCorrection,
            MeasurementInfo.TargetLevel => Language.Language.MeasurementSettingTargetLevel,
            MeasurementInfo.Frequency => Language.Language.MeasurementSettingFrequency,
            MeasurementInfo.Sensitivity => Language.Language.MeasurementSettingSensitivity,
            MeasurementInfo.TimeConstant => Language.Language.MeasurementSettingTimeConstant,
            MeasurementInfo.SpeechDuration => Language.Language.MeasurementSettingSpeechDuration,
            _ => null
        };
    }

    /// <summary>
    /// Only Sensitivity and the two calculation flags have defaults; every other setting starts as
    /// null.
    /// </summary>
    public static object GetDefaultValue(this MeasurementInfo info)
    {
        switch (info)
        {
            case MeasurementInfo.Sensitivity:
                // Boxed as a double, matching the double? unboxing in ValueToDisplayString and
                // HaveEqualValue.
                return 0.0;
            case MeasurementInfo.CalculateDistortion:
                return false;
            case MeasurementInfo.CalculateActualFrequency:
                return false;
        }

        return null;
    }

    /// <summary>
    /// Spectrum and the two calculation flags have no text and return null.
    /// </summary>
    public static string ValueToDisplayString(this MeasurementInfo type, object value)
    {
        switch (type)
        {
            case MeasurementInfo.Filter:
                // A null filter shows the "-" placeholder, otherwise its localized name.
                return (((Filter?)value)?.GetName()).ToDisplayString();
            case MeasurementInfo.HearingLevel:
                return ((double?)value).ToDecibelString();
            case MeasurementInfo.Correction:
                return ((double?)value).ToDecibelString();
            case MeasurementInfo.MicrophoneCorrection:
                return ((double?)value).ToDecibelString();
            case MeasurementInfo.TargetLevel:
                return ((double?)value).ToDecibelString();
            case MeasurementInfo.Frequency:
                {
                    var frequency = (Frequency)value;
                    // A null frequency shows "-"; 2000 Hz shows "2 kHz".
                    return (frequency?.Value).ToHertz();
                }
            case MeasurementInfo.Sensitivity:
                return ((double?)value).ToDecibelString();
            case MeasurementInfo.TimeConstant:
                // Null gives an empty string here and for SpeechDuration, not "-".
                return ((TimeConstant?)value).ToString();
            case MeasurementInfo.SpeechDuration:
                return ((int?)value).ToString();
        }

        return null;
    }

    /// <summary>
    /// Decibel settings match within 0.01, and two nulls also match; a null for an enum or flag
    /// setting throws on unboxing, which the catch turns into false, so two null filters compare
    /// unequal.
    /// </summary>
    public static bool HaveEqualValue(this MeasurementInfo type, object value1, object value2)
    {
        try
        {
            switch (type)
            {
                case MeasurementInfo.Filter:
                    return (Filter)value1 == (Filter)value2;
                case MeasurementInfo.HearingLevel:
                    return ((double?)value1).IsEqual((double?)value2);
                case MeasurementInfo.Correction:
                    return ((double?)value1).IsEqual((double?)value2);
                case MeasurementInfo.MicrophoneCorrection:
                    return ((double?)value1).IsEqual((double?)value2);
                case MeasurementInfo.TargetLevel:
                    return ((double?)value1).IsEqual((double?)value2);
                case MeasurementInfo.Frequency:
                    // Compared by value, as each measurement makes its own; a null value1 throws,
                    // and the catch returns false.
                    return ((Frequency)value1).CompareTo((Frequency)value2) == 0;
                case MeasurementInfo.Spectrum:
                    return ((Frequency[])value1).Select(f => f.Value).SequenceEqual(((Frequency[])value2).Select(f => f.Value));
                case MeasurementInfo.CalculateDistortion:
                    return (bool)value1 == (bool)value2;
                case MeasurementInfo.CalculateActualFrequency:
                    return (bool)value1 == (bool)value2;
                case MeasurementInfo.Sensitivity:
                    return ((double?)value1).IsEqual((double?)value2);
                case MeasurementInfo.TimeConstant:
                    return (TimeConstant)value1 == (TimeConstant)value2;
                case MeasurementInfo.SpeechDuration:
                    // A lifted comparison, so two nulls are equal.
                    return (int?)value1 == (int?)value2;
            }
        }
#pragma warning disable S108 // Nested blocks of code should not be left empty
        catch (Exception)
        {
        }
#pragma warning restore S108 // Nested blocks of code should not be left empty

        // Also the result for values outside the enum and for any failed cast.
        return false;
    }
}
