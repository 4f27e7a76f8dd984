/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace HeroesVLobby.LobbyComponents.DraftPages.PickBan;

public partial class PickBanView : UserControl
{
    public PickBanView()
    {
        InitializeComponent();
    }
}
