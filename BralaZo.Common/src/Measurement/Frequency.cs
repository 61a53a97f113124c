/*
 * A frequency value with an integer code of ten times its base-10 logarithm, rounded; it converts
 * to double and compares against doubles or other frequencies.
 */
using System;

namespace BralaZo.Common.Measurement;

public class Frequency : IComparable<Frequency>, IComparable<double>
{
    public double Value { get; }

    public int Code { get; }

    public Frequency(double frequency)
    {
        Value = frequency;
        // Only positive frequencies give a meaningful code; 1000 Hz gives 30 and 125 Hz gives 21.
        Code = (int)Math.Round(Math.Log10(frequency) * 10);
    }

    public Frequency(int code)
    {
        Code = code;
        // Code 21 gives about 125.89, so a round trip need not return the original value.
        Value = Math.Pow(10, code / 10.0);
    }

    public static bool operator <(Frequency? left, double right)
    {
        // A null left operand makes both comparison operators return false.
        return left?.CompareTo(right) < 0;
    }

    public static bool operator >(Frequency? left, double right)
    {
        return left?.CompareTo(right) > 0;
    }

    public static bool operator <(Frequency? left, Frequency? right)
    {
        return left?.CompareTo(right) < 0;
    }

    public static bool operator >(Frequency? left, Frequency? right)
    {
        return left?.CompareTo(right) > 0;
    }

    public static implicit operator double(Frequency frequency)
    {
        return frequency.Value;
    }

    public int CompareTo(Frequency? other)
    {
        if (ReferenceEquals(this, other))
            return 0;

        if (other is null)
            return 1;

        return Value.CompareTo(other.Value);
    }

    public int CompareTo(double other)
    {
        return Value.CompareTo(other);
    }
}
