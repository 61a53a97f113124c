/*
 * Formats doubles for display in decibels, hertz and percent with "-" for null, formats command
 * values, and compares doubles within a fixed tolerance.
 */
using System;
using System.Globalization;

namespace BralaZo.Common.Extensions;

public static class DoubleExtensions
{
    public static string ToDecibelString(this double value)
    {
        // One decimal in the current culture, so 65.43 gives "65.4 dB".
        return value.ToString("##0.0' dB'");
    }

    public static string ToDecibelString(this double? value)
    {
        return value == null ? "-" : ToDecibelString(value.Value);
    }

    public static string ToHertz(this double value)
    {
        // Below 1000 the value shows as whole hertz, otherwise as kilohertz with up to three
        // decimals: 250 gives "250 Hz" and 1500 gives "1.5 kHz".
        if (value < 1000)
            return value.ToString("##0' Hz'");

        return (value / 1000).ToString("##0.###' kHz'");
    }

    public static string ToHertz(this double? value)
    {
        return value == null ? "-" : ToHertz(value.Value);
    }

    public static string ToPercent(this double value)
    {
        return value.ToString("##0.0' %'");
    }

    public static string ToPercent(this double? value)
    {
        return value == null ? "-" : ToPercent(value.Value);
    }

    public static string ToCommandString(this double value)
    {
        // A fixed point separator keeps command text independent of the user's culture, so 12.34
        // gives "12.3".
        var format = new NumberFormatInfo { NumberDecimalSeparator = "." };
        return value.ToString("0.0", format);
    }

    public static string ToDisplayString(this double value)
    {
        // NaN shows "#"; other values use the general format.
        return !double.IsNaN(value) ? value.ToString(GlobalVariables.DoubleFormat) : "#";
    }

    public static string ToDisplayString(this double? value)
    {
        return value?.ToDisplayString() ?? "-";
    }

    public static bool IsEqual(this double self, double other)
    {
        // The values must be strictly less than 0.01 apart: 1.005 and 1.0 are equal, 1.02 and 1.0
        // are not.
        return Math.Abs(self - other) < GlobalVariables.FloatingPointComparisonTolerance;
    }

    public static bool IsEqual(this double self, double? other)
    {
        return other.HasValue && Math.Abs(self - other.Value) < GlobalVariables.FloatingPointComparisonTolerance;
    }

    public static bool IsEqual(this double? self, double other)
    {
        return self.HasValue && Math.Abs(self.Value - other) < GlobalVariables.FloatingPointComparisonTolerance;
    }

    public static bool IsEqual(this double? self, double? other)
    {
        // Two nulls are equal; a null is never equal to a value.
        return (!self.HasValue && !other.HasValue)
            || (self.HasValue && other.HasValue && Math.Abs(self.Value - other.Value) < GlobalVariables.FloatingPointComparisonTolerance);
    }
}
