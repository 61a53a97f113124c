/*
 * Speech measurement settings of filter, time constant and duration; all are value types, so Clone
 * yields a fully independent copy.
 */
using System;

namespace BralaZo.Common.Settings;

public class SpeechSettings : ICloneable
{
    public Filter Filter { get; set; }

    public TimeConstant TimeConstant { get; set; }

    public int Duration { get; set; }

    public object Clone()
    {
        return new SpeechSettings
        {
            Filter = Filter,
            TimeConstant = TimeConstant,
            Duration = Duration
        };
    }
}
