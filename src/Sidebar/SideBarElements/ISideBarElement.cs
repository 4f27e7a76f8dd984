using System.Windows.Media;

namespace HeroesVLobby.Sidebar.SideBarElements
{
    public interface ISideBarElement
    {
        ImageSource Icon { get; }

        string Text { get; }

        /// <summary>
        /// False for a tab that only runs its action and is never shown as selected.
        /// </summary>
        bool IsSelectable { get; }

        Wrappers.Prop<bool> IsEnabled { get; }

        void ExecuteOnClick();
    }
}
