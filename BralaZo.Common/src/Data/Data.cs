/*
 * A named value whose text form shows "#" for NaN.
 */
using BralaZo.Common.Extensions;

namespace BralaZo.Common.Data;

public class Data
{
    public string Name { get; set; }

    public double Value { get; set; }

    public override string ToString()
    {
        return Value.ToDisplayString();
    }
}
