/*
 * Builds a two-column DataTable for editing a ValueTable, with localized headers chosen by table
 * type.
 */
using System.Data;

using BralaZo.Common.Data;
using BralaZo.Common.Language;

namespace BralaZo.Common.Extensions;

public static class ValueTableExtensions
{
    public static DataTable ToDataTable(this ValueTable valueTable, TableType type)
    {
        var table = new DataTable(valueTable.Name);
        table.Columns.Add(Language.Language.SettingsTableFrequency);
        // Any type other than Correction gets the level header.
        table.Columns.Add(type == TableType.Correction
            ? Language.Language.SettingsTableCorrection
            : Language.Language.SettingsTableLevel);
        foreach (var entry in valueTable.Values)
        {
            // Both columns hold text, which ToValueTable parses back.
            table.Rows.Add(entry.Name, entry.Val);
        }

        return table;
    }
}
