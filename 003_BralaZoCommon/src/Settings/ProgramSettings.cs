/*
 * Time constant and filter choices, with localized filter names.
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
    C,
    Third
}

public static class FilterExtensions
{
    /// <summary>
    /// Values outside the enum throw ArgumentOutOfRangeException instead of yielding a name.
    /// </summary>
    public static string GetName(this Filter filter)
    {
        return filter switch
        {
            Filter.Lin => Language.Language.SettingsLinear,
            Filter.C => Language.Language.SettingsAWeight,
            Filter.Third => Language.Language.SettingsCWeight,
            _ => throw new ArgumentOutOfRangeException(nameof(filter), filter, null)
        };
    }
}
