/*
 * Picks a dialog's kind: warning, error or information.
 */
namespace HeroesVLobby.Dialog.Enums
{
    public enum NativeDialogType
    {
        Warn,
        Error,
        Info
    }
}
