/*
 * Code-behind for the bargaining page; it only loads the XAML markup.
 */
using System.Windows.Controls;

namespace HeroesVLobby.GameWindow.DraftPages.Bargaining
{
    public partial class BargainingView : UserControl
    {
        public BargainingView()
        {
            InitializeComponent();
        }
    }
}
