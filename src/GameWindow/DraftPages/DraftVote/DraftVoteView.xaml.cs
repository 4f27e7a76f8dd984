/*
 * Code-behind for the draft vote page; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace HeroesVLobby.GameWindow.DraftPages.DraftVote
{
    public partial class DraftVoteView : UserControl
    {
        public DraftVoteView()
        {
            InitializeComponent();
        }
    }
}
