using System.Windows.Controls;

namespace HeroesVLobby.LobbyWindow
{
    /// <summary>
    /// Interaction logic for LobbyWindow.xaml
    /// </summary>
    public partial class LobbyWindow : UserControl
    {
        /// <summary>
        /// The view is built only by its XAML markup.
        /// </summary>
        public LobbyWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The selected edition is already written to the store, so the command reads the new one.
        /// </summary>
        private void GameVersions_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is LobbyWindowStore store && e.AddedItems.Count > 0)
            {
                store.GameVersionChangedCommand.Execute(null);
            }
        }
    }
}
