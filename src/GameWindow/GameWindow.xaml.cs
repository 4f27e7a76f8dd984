/*
 * Code-behind for the game window control. Its buttons start the game, the Asha client or the TE
 * map generator through FilesHelper, and one button leaves the found game. Leaving tells the
 * server first, then resets local game state and goes back to the lobby tab.
 */
using System.Windows;
using System.Windows.Controls;
using HeroesVLobby.Dialog;
using HeroesVLobby.Dialog.Enums;
using HeroesVLobby.Helpers;
using HeroesVLobby.IoC;
using HeroesVLobby.Managers;
using HeroesVLobby.Sidebar;
using HeroesVLobby.Sidebar.SideBarElements;
using LobbyServiceContracts;

namespace HeroesVLobby.GameWindow;

public partial class GameWindow : UserControl
{
    public GameWindow()
    {
        InitializeComponent();
    }

    private void LeaveLobbyButton(object sender, RoutedEventArgs e)
    {
        // Any answer other than Accept, including closing the dialog, keeps the player in the game
        // and changes nothing.
        if (DialogManager.Info("Подтверждение выхода", "Вы уверены, что хотите отменить найденную игровую партию?", NativeDialogButtons.Accept | NativeDialogButtons.Reject) != NativeDialogResult.Accept)
        {
            return;
        }
        KernelHelper.Get<GrpcConnectionManager>().WriteMessage(new RequestMessage
        {
            LeaveGame = new Common.Empty()
        });
        // The local cleanup runs only after the leave request is written.
        KernelHelper.Get<GameWindowStore>().ChatItems.Clear();
        ConnectionInformation.IsGameInitialized.Value = false;
        KernelHelper.Get<IVpnManager>().CloseVpnConnection();
        SideBarManager.Navigate(KernelHelper.Get<LobbyTab>());
    }

    private void StartGame_OnClick(object sender, RoutedEventArgs e)
    {
        FilesHelper.StartGame();
    }

    private void StartAshaClient_OnClick(object sender, RoutedEventArgs e)
    {
        FilesHelper.StartAsha();
    }

    private void StartIRMG_OnClick(object sender, RoutedEventArgs e)
    {
        FilesHelper.StartTeMapsGenerator();
    }
}
