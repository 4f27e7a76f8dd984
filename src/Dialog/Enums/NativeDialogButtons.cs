/*
 * Flags for which dialog buttons show; values combine, as in Accept | Reject.
 */
using System;

namespace HeroesVLobby.Dialog.Enums
{
    [Flags]
    public enum NativeDialogButtons
    {
        Accept = 1,
        Reject = 2
    }
}
