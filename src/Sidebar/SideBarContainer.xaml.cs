using System.Windows.Controls;
using System.Windows.Media;
using HeroesVLobby.Sidebar.SideBarElements;

namespace HeroesVLobby.Sidebar
{
    /// <summary>
    /// The menu beside the main view: one SideBarElement per tab, the selected one highlighted.
    /// </summary>
    public partial class SideBarContainer : UserControl
    {
        public SideBarContainer()
        {
            InitializeComponent();
            SideBarManager.NavigateToElement += OnNavigateToElement;
        }

        public void SetMenu(ISideBarElement[] elements)
        {
            MenuPanel.Children.Clear();
            foreach (var element in elements)
            {
                MenuPanel.Children.Add(new SideBarElement { DataContext = element });
            }
        }

        /// <summary>
        /// A tab that is not selectable only runs its action, so the selection stays as it is.
        /// </summary>
        private void OnNavigateToElement(ISideBarElement element)
        {
            if (!element.IsSelectable)
            {
                return;
            }

            foreach (SideBarElement item in MenuPanel.Children)
            {
                item.Background = item.Model == element ? Brushes.LightSteelBlue : Brushes.Transparent;
            }
        }
    }
}
