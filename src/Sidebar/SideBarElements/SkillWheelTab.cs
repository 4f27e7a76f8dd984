/*
 * Sidebar entry that opens an external web page through explorer instead of changing the main
 * window view.
 */
using HeroesVLobby.Extensions;
using System.Diagnostics;
using System.Windows.Media;

namespace HeroesVLobby.Sidebar.SideBarElements
{
    class SkillWheelTab : ISideBarElement
    {
        public ImageSource Icon => Resources.Icon("IconBuild");
        public string Text => "Колесо умений";
        /// <summary>
        /// Marked as not selectable, though Navigate still records it as CurrentlySelected.
        /// </summary>
        public bool IsSelectable => false;
        public Wrappers.Prop<bool> IsEnabled => new Wrappers.Prop<bool>()
        {
            Value = true
        };

        public void ExecuteOnClick()
        {
            Process.Start("explorer", "https://games-portal.example/skillwheel/");
        }
    }
}
