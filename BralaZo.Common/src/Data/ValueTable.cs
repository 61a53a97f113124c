/*
 * A named, commented list of Value entries; ToString returns the name for list display, and Clone
 * copies every entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
namespace BralaZo.Common.Data;

public class ValueTable : ICloneable
{
    public List<Value> Values { get; set; }

    public string Name { get; set; }

    public string Comment { get; set; }

    public override string ToString()
    {
        return Name;
    }

    public object Clone()
    {
        return new ValueTable
        {
            Name = Name,
            Comment = Comment,
            Values = new List<Value>(Values.Select((v) => v.Clone()).Cast<Value>()),
        };
    }
}
