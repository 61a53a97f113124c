/*
 * A named number entry of a ValueTable; Clone returns an independent copy.
 */
using System;

namespace BralaZo.Common.Data;

public class Value : ICloneable
{
    public string Name { get; set; }

    public double Val { get; set; }

    public object Clone()
    {
        return new Value
        {
            Name = Name,
            Val = Val
        };
    }
}
