/*
 * Sidebar entry that switches the main window to the settings view, the same store that
 * ModeSelector and PathSelector update.
 */
using HeroesVLobby.Extensions;
using HeroesVLobby.IoC;
using HeroesVLobby.Settings;
using System.Windows.Media;

namespace HeroesVLobby.Sidebar.SideBarElements
{
    class SettingsTab : ISideBarElement
    {
        public ImageSource Icon => Resources.Icon("IconSettings");
        public string Text => "Настройки";
        public bool IsSelectable => true;
        /// <summary>
        /// A fresh Prop on each read keeps the entry always enabled.
        /// </summary>
        public Wrappers.Prop<bool> IsEnabled => new Wrappers.Prop<bool>()
        {
            Value = true
        };

        public void ExecuteOnClick()
        {
            KernelHelper.ChangeMainWindowView(KernelHelper.Get<SettingsWindowStore>());
        }
    }
}
