/*
 * Builds a new DialogView on each call and sets it up as a warning, error or info dialog by
 * calling the matching INativeDialog method with the given title, text and buttons.
 */
using HeroesVLobby.Dialog.Enums;

namespace HeroesVLobby.Dialog
{
    public class UIDialogFactory : INativeDialogFactory
    {
        public INativeDialog CreateDialog(NativeDialogType type, string title, string description, NativeDialogButtons buttons = NativeDialogButtons.Accept)
        {
            INativeDialog dialog = new DialogView();
            switch (type)
            {
                case NativeDialogType.Warn: dialog.Warn(title, description, buttons); break;
                case NativeDialogType.Error: dialog.Error(title, description, buttons); break;
                case NativeDialogType.Info: dialog.Info(title, description, buttons); break;

            }
            return dialog;
        }
    }
}
