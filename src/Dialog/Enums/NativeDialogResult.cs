namespace HeroesVLobby.Dialog.Enums
{
    /// <summary>
    /// None: the dialog was closed without a button.
    /// </summary>
    public enum NativeDialogResult
    {
        None,
        Accept,
        Reject
    }
}
