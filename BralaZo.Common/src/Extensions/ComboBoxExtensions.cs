/*
 * Selects combo box entries, falling back to the first entry when the wanted item or named
 * ValueTable is absent.
 */
using System.Linq;
using System.Windows.Forms;

using BralaZo.Common.Data;

namespace BralaZo.Common.Extensions;

public static class ComboBoxExtensions
{
    /// <summary>
    /// A null item or one not in the list selects index 0; an empty list keeps its current
    /// selection.
    /// </summary>
    public static void SelectItemOrDefault(this ComboBox comboBox, object itemToSelect)
    {
        if (itemToSelect is not null && comboBox.Items.Contains(itemToSelect))
        {
            comboBox.SelectedItem = itemToSelect;
        }
        else if (comboBox.Items.Count > 0)
        {
            comboBox.SelectedIndex = 0;
        }
    }

    public static void SelectValueTableByName(this ComboBox comboBox, string name)
    {
        ValueTable? valueTable = comboBox.Items.OfType<ValueTable>().FirstOrDefault(t => t.Name == name);

        if (name != "null" && valueTable is not null)
        {
            comboBox.SelectedItem = valueTable;
        }
        else
        {
            // The literal name "null" and unmatched names land here; First throws unless the list
            // holds a string entry.
            comboBox.SelectedItem = comboBox.Items.OfType<string>().First();
        }

    }
}
