/*
 * Code-behind for the strike-out page; it only loads its markup.
 */
using System.Windows.Controls;

namespace HeroesVLobby.GameWindow.DraftPages.StrikingOut;

public partial class StrikingOutView : UserControl
{
    public StrikingOutView()
    {
        InitializeComponent();
    }
}
