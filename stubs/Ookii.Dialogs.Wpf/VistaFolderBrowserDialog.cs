// A small replacement for the Ookii.Dialogs.Wpf package, which is not served here: only the members
// the lobby calls, handing the work on to WPF's own folder dialog.
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; set; }

        /// <summary>
        /// Opens the folder dialog at SelectedPath; true when a folder was chosen.
        /// </summary>
        public bool? ShowDialog()
        {
            var dialog = new OpenFolderDialog { InitialDirectory = SelectedPath };
            var result = dialog.ShowDialog();
            if (result == true)
            {
                SelectedPath = dialog.FolderName;
            }

            return result;
        }
    }
}
