/*
 * Lets the user pick a folder, starting in InitialDirectory; after ShowDialog returns true,
 * FileName holds the chosen folder.
 */
using System.Windows.Forms;

namespace BralaZo
{
    public class FolderSelectDialog
    {
        public string InitialDirectory { get; set; }

        public string FileName { get; private set; }

        /// <summary>
        /// False when the user cancels; FileName is then left unchanged.
        /// </summary>
        public bool ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = InitialDirectory })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                FileName = dialog.SelectedPath;
                return true;
            }
        }
    }
}
