/*
 * Converts a two-column DataTable of name and value text into a ValueTable, either as a new object
 * or by refilling an existing one.
 */
using System.Collections.Generic;
using System.Data;

using BralaZo.Common.Data;
using BralaZo.Common.Language;

namespace BralaZo.Common.Extensions;

public static class DataTableExtensions
{
    public static ValueTable ToValueTable(this DataTable table)
    {
        var tableData = new ValueTable
        {
            Name = table.TableName,
            Values = new List<Value>()
        };

        foreach (DataRow row in table.Rows)
        {
            // Column 1 is parsed with the current culture; empty or unparsable text becomes 0, so
            // "abc" gives 0.
            if (!double.TryParse(row[1].ToString(), out double val))
            {
                val = 0;
            }

            tableData.Values.Add(new Value { Name = row[0].ToString(), Val = val });
        }

        return tableData;
    }

    public static void UpdateValueTable(this DataTable table, ValueTable valueTable)
    {
        // Replaces the contents in place, so every holder of this ValueTable sees the edits; its
        // Comment is kept.
        valueTable.Name = table.TableName;
        valueTable.Values = new List<Value>();
        foreach (DataRow row in table.Rows)
        {
            if (!double.TryParse(row[1].ToString(), out double val))
            {
                val = 0;
            }
            valueTable.Values.Add(new Value { Name = row[0].ToString(), Val = val });
        }
    }
}
