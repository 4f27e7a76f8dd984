/*
 * Code-behind for the canceled page; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace HeroesVLobby.GameWindow.DraftPages.Canceled
{
    public partial class CanceledView : UserControl
    {
        public CanceledView()
        {
            InitializeComponent();
        }
    }
}
