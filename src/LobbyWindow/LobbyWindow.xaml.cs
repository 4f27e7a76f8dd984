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
    }
}
