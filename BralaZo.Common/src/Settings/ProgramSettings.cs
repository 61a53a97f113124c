/*
 * Time constant and filter choices; the second name of a filter is the one the meter drivers use.
 */
using System;

namespace BralaZo.Common.Settings;

public enum TimeConstant
{
    Impulse,
    Fast
}

public enum Filter
{
    Lin,
    Z = Lin,
    Linear = Lin,
    C,
    Third,
    F = Third,
    Off,
    No = Off
}
