/*
 * Code-behind for the in-progress page; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace HeroesVLobby.GameWindow.DraftPages.InProgress
{
    public partial class InProgressView : UserControl
    {
        public InProgressView()
        {
            InitializeComponent();
        }
    }
}
