/*
 * Two kinds of value table, correction and hearing level, with their localized display names.
 */
using System;

using BralaZo.Common.Language;

namespace BralaZo.Common.Data;

public enum TableType
{
    Correction,
    CorrectionTable = Correction,
    HearingLevel,
    HearingLevelTable = HearingLevel,
    UserDefinedHearingLevel = HearingLevel
}

public static class TableTypeExtensions
{
    /// <summary>
    /// Values outside the enum throw ArgumentOutOfRangeException rather than returning null.
    /// </summary>
    public static string GetName(this TableType type)
    {
        return type switch
        {
            TableType.Correction => Language.Language.SettingsTableCorrectionTable,
            TableType.HearingLevel => Language.Language.SettingsTableHearingLevelTable,
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };
    }
}
