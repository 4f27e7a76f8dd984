/*
 * Central navigation for sidebar entries: Navigate skips null, records the selection, notifies
 * NavigateToElement subscribers and then runs the entry's own click action.
 */
using HeroesVLobby.Sidebar.SideBarElements;

namespace HeroesVLobby.Sidebar
{
    public static class SideBarManager
    {
        public delegate void SideBarEventHandler(ISideBarElement element);
        public static event SideBarEventHandler NavigateToElement;

        public static ISideBarElement CurrentlySelected { get; private set; }

        public static void Navigate(ISideBarElement element)
        {
            if (element == null)
            {
                return;
            }

            CurrentlySelected = element;

            // Raised before ExecuteOnClick, so handlers see the new selection before the view
            // changes.
            NavigateToElement?.Invoke(element);

            element.ExecuteOnClick();
        }
    }
}
