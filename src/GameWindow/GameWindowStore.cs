/*
 * Holds the match window's shared state and one page model per draft stage. Update copies player
 * names, ids, castles, gold labels and versions from each server state, opens or closes the VPN by
 * status, then picks the page model for that status, makes it CurrentView and forwards the same
 * state to it. The constructor wires each page model's commands to send a RequestMessage through
 * the gRPC connection manager and then switch that page's input off. ResetGameWindow returns
 * everything to the initializing page between matches.
 */
using System;
using System.Collections.ObjectModel;
using Enums;
using HeroesVLobby.Enums;
using HeroesVLobby.Extensions;
using HeroesVLobby.GameWindow.DraftPages.Bargaining;
using HeroesVLobby.GameWindow.DraftPages.Canceled;
using HeroesVLobby.GameWindow.DraftPages.DraftVote;
using HeroesVLobby.GameWindow.DraftPages.Initializing;
using HeroesVLobby.GameWindow.DraftPages.InProgress;
using HeroesVLobby.GameWindow.DraftPages.PickBan;
using HeroesVLobby.GameWindow.DraftPages.PreBargaining;
using HeroesVLobby.GameWindow.DraftPages.StrikingOut;
using HeroesVLobby.IoC;
using HeroesVLobby.Managers;
using HeroesVLobby.Models;
using HeroesVLobby.Settings;
using HeroesVLobby.Wrappers;
using LobbyServiceContracts;

namespace HeroesVLobby.GameWindow;

public class GameWindowStore : IGameWindowUpdater
{
    public Prop<VpnConnectionStatus> VpnConnectionStatus { get; set; }

    public Prop<bool> IsTePatcherEnabled { get; set; }

    public Prop<bool> IsAshaClientEnabled { get; set; }

    public ObservableCollection<ChatItemModel> ChatItems { get; set; }

    public Prop<string> UserName { get; set; }

    public Prop<string> FirstUserName { get; set; }

    public long? FirstUserId { get; set; }

    public Prop<string> SecondUserName { get; set; }

    public long? SecondUserId { get; set; }

    public Prop<string> ThirdUserName { get; set; }

    public long? ThirdUserId { get; set; }
    
    public Prop<string> FourthUserName { get; set; }

    public long? FourthUserId { get; set; }
    
    public Prop<string> FirstUserGold { get; set; }

    public Prop<string> SecondUserGold { get; set; }

    public Prop<CastleType?> FirstUserCastle { get; set; }

    public Prop<CastleType?> SecondUserCastle { get; set; }

    public Prop<string> Message { get; set; }

    public RelayCommand SendMessageCommand { get; set; }

    public Prop<object> CurrentView { get; set; }

    public Prop<GameVersion?> GameVersion { get; set; }
    
    public Prop<MapVersion?> MapVersion { get; set; }

    public readonly InitializingGameWindowModel InitializingGameWindowModel = new();

    public readonly DraftVoteModel DraftVoteModel = new();

    public readonly CanceledModel CanceledModel = new();

    public readonly InProgressModel InProgressModel = new();

    public readonly StrikingOutModel StrikingOutModel = new();

    public readonly PickBanViewModel PickBanViewModel = new();

    public readonly BargainingViewModel BargainingViewModel = new();

    public readonly PreBargainingModel PreBargainingModel = new();
    
    /// <summary>
    /// Chooses the page model for a server state; returns null for a missing state or a status
    /// this client does not handle, so the caller keeps the current view. Entering ModeSelection
    /// also clears the chat, as a new match begins.
    /// </summary>
    private IGameWindowUpdater GetGameWindowUpdater(DraftModels.GameState gameState)
    {
        switch (gameState?.Status)
        {
            case GameStatus.ModeSelection:
                ChatItems.Clear();
                return InitializingGameWindowModel;
            case GameStatus.DraftVote:
                return DraftVoteModel;
            case GameStatus.PickBan:
                return PickBanViewModel;
            case GameStatus.Bargaining:
                // A Bargaining state whose target castle is still Random shows the pre-bargaining
                // page where a preferred castle is chosen; any other target goes to the bidding
                // page.
                return gameState.BargainingModel.TargetCastle == CastleType.Random
                    ? PreBargainingModel
                    : BargainingViewModel;
            case GameStatus.StrikeOut:
                return StrikingOutModel;
            // All three end-of-match statuses share one page model.
            case GameStatus.PostgameWaiting:
            case GameStatus.PrematureEnd:
            case GameStatus.GameIsOver:
                return InProgressModel;
            case GameStatus.Canceled:
                return CanceledModel;
            default:
                return null;
        }
    }

    public GameWindowStore()
    {
        // Reuses the Prop held by ConnectionInformation rather than creating one, and writes
        // Disconnected to it when the store is built.
        VpnConnectionStatus = ConnectionInformation.VpnConnectionStatus;
        VpnConnectionStatus.Value = HeroesVLobby.Enums.VpnConnectionStatus.Disconnected;
        IsTePatcherEnabled = new Prop<bool> { Value = false };
        IsAshaClientEnabled = new Prop<bool> { Value = false };
        GameVersion = new Prop<GameVersion?>();
        MapVersion = new Prop<MapVersion?>();
        CurrentView = new Prop<object>();
        ChatItems = new ObservableCollection<ChatItemModel>();
        FirstUserName = new Prop<string>();
        SecondUserName = new Prop<string>();
        ThirdUserName = new Prop<string>();
        FourthUserName = new Prop<string>();
        FirstUserCastle = new Prop<CastleType?>();
        SecondUserCastle = new Prop<CastleType?>();
        Message = new Prop<string>();
        UserName = ConnectionInformation.UserName;
        FirstUserGold = new Prop<string>();
        SecondUserGold = new Prop<string>();
        // The window starts on the initializing page until the first state arrives.
        CurrentView.Value = InitializingGameWindowModel;

        // This one manager instance is captured by every command below.
        var connectionManager = KernelHelper.Get<GrpcConnectionManager>();
        // Sends the typed chat text and clears the box; the can-execute check rejects null, empty
        // or whitespace-only text.
        SendMessageCommand = new RelayCommand(e =>
        {
            var message = Message.Value;
            connectionManager.WriteMessage(new RequestMessage
            {
                NewGameChatItem = message
            });
            Message.Value = "";
        }, _ => !string.IsNullOrWhiteSpace(Message?.Value));

        // Has no can-execute check, so it sends whatever GetDraftType returns and then turns the
        // vote input off.
        DraftVoteModel.AcceptCommand = new RelayCommand(e =>
        {
            var draftType = DraftVoteModel.GetDraftType();
            connectionManager.WriteMessage(new RequestMessage
            {
                UserSelection = new DraftModels.UserSelection
                {
                    DraftType = draftType
                }
            });
            DraftVoteModel.IsEnabled.Value = false;
        });

        // Returns without sending when nothing is checked; otherwise the checks are cleared first,
        // the pair number is sent as BannedPairId and input stays off until Update sees this
        // client as the active user again.
        StrikingOutModel.AcceptCommand = new RelayCommand(e =>
        {
            var banId = StrikingOutModel.GetBanId();
            if (!banId.HasValue)
            {
                return;
            }

            StrikingOutModel.ResetSelection();
            connectionManager.WriteMessage(new RequestMessage
            {
                UserSelection = new DraftModels.UserSelection
                {
                    BannedPairId = banId.Value
                }
            });
            StrikingOutModel.IsEnabled.Value = false;
        }, _ => StrikingOutModel.GetBanId().HasValue);

        // Same guard-reset-send order as the strike-out accept, sending the checked castle as
        // BannedCastle.
        PickBanViewModel.BanCommand = new RelayCommand(e =>
        {
            var castleType = PickBanViewModel.GetCastleType();
            if (!castleType.HasValue)
            {
                return;
            }

            PickBanViewModel.ResetSelection();
            connectionManager.WriteMessage(new RequestMessage
            {
                UserSelection = new DraftModels.UserSelection
                {
                    BannedCastle = castleType.Value
                }
            });
            PickBanViewModel.IsBanButtonEnabled.Value = false;
        }, _ => PickBanViewModel.GetCastleType().HasValue);

        // Skipping is sent as a ban of CastleType.Random; both castle lists and the ban button are
        // switched off, and the command is available only while the ban button is enabled.
        PickBanViewModel.SkipCommand = new RelayCommand(e =>
        {
            connectionManager.WriteMessage(new RequestMessage
            {
                UserSelection = new DraftModels.UserSelection
                {
                    BannedCastle = CastleType.Random
                }
            });
            PickBanViewModel.IsFirstUserCastlesEnabled.Value = false;
            PickBanViewModel.IsSecondUserCastlesEnabled.Value = false;
            PickBanViewModel.IsBanButtonEnabled.Value = false;
        }, _ => PickBanViewModel.IsBanButtonEnabled.Value);
        
        // Sends the checked castle as PickedCastle, clearing the checks first and then disabling
        // the pick button.
        PickBanViewModel.PickCommand = new RelayCommand(e =>
        {
            var castleType = PickBanViewModel.GetCastleType();
            if (!castleType.HasValue)
            {
                return;
            }
            
            PickBanViewModel.ResetSelection();
            connectionManager.WriteMessage(new RequestMessage
            {
                UserSelection = new DraftModels.UserSelection
                {
                    PickedCastle = castleType.Value
                }
            });
            PickBanViewModel.IsPickButtonEnabled.Value = false;
        }, _ => PickBanViewModel.GetCastleType().HasValue);

        // Unlike the ban and pick commands, the selection is not reset here; the preferred castle
        // is sent and the page's input is turned off.
        PreBargainingModel.AcceptCommand = new RelayCommand(e =>
        {
            var castleType = PreBargainingModel.GetCastleType();
            if (!castleType.HasValue)
            {
                return;
            }
            connectionManager.WriteMessage(new RequestMessage
            {
                UserSelection = new DraftModels.UserSelection
                {
                    PreferredCastle = castleType.Value
                }
            });
            PreBargainingModel.IsEnabled.Value = false;
        }, _ => PreBargainingModel.GetCastleType().HasValue);

        // A skipped bid is sent as a bet of -1.
        BargainingViewModel.SkipCommand = new RelayCommand(e =>
        {
            connectionManager.WriteMessage(new RequestMessage
            {
                UserSelection = new DraftModels.UserSelection
                {
                    Bet = -1
                }
            });
            BargainingViewModel.IsEnabled.Value = false;
        });

        // The command is usable only while Validate returns null; GetBet returning null still
        // stops the send.
        BargainingViewModel.BetCommand = new RelayCommand(e =>
        {
            var bet = BargainingViewModel.GetBet();
            if (!bet.HasValue)
            {
                return;
            }
            
            connectionManager.WriteMessage(new RequestMessage
            {
                UserSelection = new DraftModels.UserSelection
                {
                    Bet = bet.Value
                }
            });
            BargainingViewModel.IsEnabled.Value = false;
        }, _ => BargainingViewModel.Validate() == null);
    }

    /// <summary>
    /// Clears the per-match fields and the chat and shows the initializing page; VPN status,
    /// patcher flags and the page models' own values are not touched.
    /// </summary>
    public void ResetGameWindow()
    {
        ChatItems.Clear();
        FirstUserName.Value = null;
        FirstUserId = null;
        SecondUserName.Value = null;
        SecondUserId = null;
        ThirdUserName.Value = null;
        ThirdUserId = null;
        FourthUserName.Value = null;
        FourthUserId = null;
        FirstUserCastle.Value = null;
        SecondUserCastle.Value = null;
        Message.Value = null;
        FirstUserGold.Value = null;
        SecondUserGold.Value = null;
        GameVersion.Value = null;
        MapVersion.Value = null;
        CurrentView.Value = InitializingGameWindowModel;
    }
    
    public void Update(DraftModels.GameState gameState)
    {
        // Every read goes through null-conditional access, so a null state clears these fields
        // instead of throwing.
        FirstUserCastle.Value = gameState?.FirstUser?.CastleType;
        FirstUserName.Value = gameState?.FirstUser?.UserName;
        // A missing or zero version clears GameVersion; only a real change calls ModeSelector and
        // recomputes both patcher flags, so repeating the same version does nothing here.
        if (gameState?.GameVersion is null or 0)
        {
            GameVersion.Value = null;
        }
        else if (gameState.GameVersion != GameVersion.Value)
        {
            KernelHelper.Get<ModeSelector>().ChangeSelection(gameState.GameVersion);
            GameVersion.Value = gameState.GameVersion;
            IsTePatcherEnabled.Value = GameVersion.Value.Value.IsTePatcherEnabled();
            IsAshaClientEnabled.Value = GameVersion.Value.Value.IsAshaClientEnabled();
        }
        // The Default map version is shown as no map version.
        MapVersion.Value = gameState?.MapVersion == global::Enums.MapVersion.Default ? null : gameState?.MapVersion;
        // A missing or zero start gold hides the bonus label; otherwise it reads, for example,
        // "Бонус золота: 500".
        FirstUserGold.Value = gameState?.FirstUser?.StartGold is null or 0 ? null : $"Бонус золота: {gameState?.FirstUser?.StartGold}";
        FirstUserId = gameState?.FirstUser?.UserId;
        SecondUserCastle.Value = gameState?.SecondUser?.CastleType;
        SecondUserName.Value = gameState?.SecondUser?.UserName;
        SecondUserGold.Value = gameState?.SecondUser?.StartGold is null or 0 ? null : $"Бонус золота: {gameState?.SecondUser?.StartGold}";
        SecondUserId = gameState?.SecondUser?.UserId;
        ThirdUserName.Value = gameState?.ThirdUser?.UserName;
        ThirdUserId = gameState?.ThirdUser?.UserId;
        FourthUserName.Value = gameState?.FourthUser?.UserName;
        FourthUserId = gameState?.FourthUser?.UserId;
        // Chosen before the VPN step, so a ModeSelection state clears the chat at this point.
        var gameWindowUpdater = GetGameWindowUpdater(gameState);
        // ModeSelection leaves the VPN alone; Canceled closes a connected or connecting tunnel;
        // any other status, including a null state, opens the tunnel when it is disconnected or in
        // error.
        if (gameState?.Status != GameStatus.ModeSelection)
        {
            switch (gameState?.Status)
            {
                case GameStatus.Canceled:
                    if (ConnectionInformation.VpnConnectionStatus.Value is HeroesVLobby.Enums.VpnConnectionStatus.Connected
                        or HeroesVLobby.Enums.VpnConnectionStatus.Connecting)
                    {
                        KernelHelper.Get<IVpnManager>().CloseVpnConnection();
                    }

                    break;
                default:
                    switch (ConnectionInformation.VpnConnectionStatus.Value)
                    {
                        case HeroesVLobby.Enums.VpnConnectionStatus.Disconnected:
                        case HeroesVLobby.Enums.VpnConnectionStatus.ConnectionError:
                            KernelHelper.Get<IVpnManager>().OpenVpnConnection();
                            break;
                    }

                    break;
            }
        }
        // For a missing state or an unknown status the previous page stays visible, though the
        // shared fields above have already been updated.
        if (gameWindowUpdater == null)
        {
            return;
        }

        // The view is switched before the page model is updated, and that model receives the same
        // state the shared fields were filled from.
        CurrentView.Value = gameWindowUpdater;
        gameWindowUpdater.Update(gameState);
    }
}
