using HeroesVLobby.Dialog.Enums;

namespace HeroesVLobby.Dialog
{
    public interface INativeDialog
    {
        void Warn(string title, string description, NativeDialogButtons buttons);

        void Error(string title, string description, NativeDialogButtons buttons);

        void Info(string title, string description, NativeDialogButtons buttons);

        /// <summary>
        /// Shows the dialog modally and returns the button pressed.
        /// </summary>
        NativeDialogResult DialogResult();
    }
}
