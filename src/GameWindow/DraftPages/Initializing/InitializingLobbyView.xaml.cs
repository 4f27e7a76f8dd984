/*
 * Code-behind for the initializing page's view; it only loads the XAML markup.
 */
using System.Windows.Controls;

namespace HeroesVLobby.GameWindow.DraftPages.Initializing
{
    public partial class InitializingLobbyView : UserControl
    {
        public InitializingLobbyView()
        {
            InitializeComponent();
        }
    }
}
