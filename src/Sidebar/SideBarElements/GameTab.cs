/*
 * Sidebar entry for the current game, enabled only while the game is initialized. Clicking it
 * switches the main window to the game view resolved from KernelHelper.
 */
using HeroesVLobby.GameWindow;
using HeroesVLobby.Managers;
using System.Windows.Media;

namespace HeroesVLobby.Sidebar.SideBarElements
{
    class GameTab : ISideBarElement
    {
        public ImageSource Icon => Extensions.Resources.Icon("IconClient");
        public string Text => "Текущая игра";
        public bool IsSelectable => true;
        public Wrappers.Prop<bool> IsEnabled => ConnectionInformation.IsGameInitialized;

        public void ExecuteOnClick()
        {
            IoC.KernelHelper.ChangeMainWindowView(IoC.KernelHelper.Get<GameWindowStore>());
        }
    }
}
