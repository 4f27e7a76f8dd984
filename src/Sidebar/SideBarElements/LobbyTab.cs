/*
 * Sidebar entry that switches the main window to the lobby view resolved from KernelHelper.
 */
using HeroesVLobby.Extensions;
using HeroesVLobby.IoC;
using HeroesVLobby.LobbyWindow;
using System.Windows.Media;

namespace HeroesVLobby.Sidebar.SideBarElements
{
    class LobbyTab : ISideBarElement
    {
        public ImageSource Icon => Resources.Icon("IconStar");
        public string Text => "Лобби";
        public bool IsSelectable => true;

        /// <summary>
        /// Each read returns a new Prop set to true, so the entry is always enabled.
        /// </summary>
        public Wrappers.Prop<bool> IsEnabled => new Wrappers.Prop<bool>()
        {
            Value = true
        };

        public void ExecuteOnClick()
        {
            KernelHelper.ChangeMainWindowView(KernelHelper.Get<LobbyWindowStore>());
        }
    }
}
