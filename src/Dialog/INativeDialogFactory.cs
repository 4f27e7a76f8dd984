/*
 * Builds a dialog of a given kind and text; the buttons default to Accept alone.
 */
using HeroesVLobby.Dialog.Enums;

namespace HeroesVLobby.Dialog
{
    public interface INativeDialogFactory
    {
        INativeDialog CreateDialog(NativeDialogType type, string title, string description, NativeDialogButtons buttons = NativeDialogButtons.Accept);
    }
}
