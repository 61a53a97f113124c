/*
 * A measured frequency that shows "? Hz" when invalid, "-" when valid but empty, and otherwise
 * hertz or kilohertz.
 */
using BralaZo.Common.Extensions;

namespace BralaZo.Common.Measurement;

public class MeasuredFrequency
{
    public double? Value { get; }
    public bool IsValid { get; }

    public MeasuredFrequency(double? value, bool isValid)
    {
        Value = value;
        IsValid = isValid;
    }

    public string ToHertz()
    {
        if (!IsValid)
            return "? Hz";
        return Value.ToHertz();
    }
}
