/*
 * Holds the lobby screen's state: one chat room per game version, the online user list, and the
 * find-game form. Commands built in the constructor send requests through GrpcConnectionManager.
 * The public Add, Remove, Update and Clear methods feed incoming chat items and user events into
 * the collections. A dictionary keyed by user id mirrors OnlineUsers, so repeated joins are
 * ignored and removals and status changes find the right item.
 */
using Enums;
using HeroesVLobby.Configs;
using HeroesVLobby.Dialog;
using HeroesVLobby.Dialog.Enums;
using HeroesVLobby.Enums;
using HeroesVLobby.GameWindow;
using HeroesVLobby.Helpers;
using HeroesVLobby.IoC;
using HeroesVLobby.Managers;
using HeroesVLobby.Models;
using HeroesVLobby.Sidebar;
using HeroesVLobby.Sidebar.SideBarElements;
using HeroesVLobby.Wrappers;
using LobbyServiceContracts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Prop = HeroesVLobby.Wrappers.Prop<string>;

namespace HeroesVLobby.LobbyWindow
{
    public class LobbyWindowStore
    {
        /// <summary>
        /// Returns the shared flag in ConnectionInformation. FindGameCommand sets it to true, so
        /// this property follows that change.
        /// </summary>
        public Prop<bool> IsFindGameDisabled => ConnectionInformation.IsGameInitialized;
        public Prop<string> Message { get; set; }
        public RelayCommand SendMessageCommand { get; set; }
        /// <summary>
        /// Points at whichever room collection is active. The chat tab commands swap the collection
        /// itself, not its contents.
        /// </summary>
        public Prop<ObservableCollection<ChatItemModel>> ChatItems { get; set; }
        public ObservableCollection<UserItemModel> OnlineUsers { get; set; }
        public ObservableCollection<ChatItemModel> GeneralChatItems { get; set; }
        public RelayCommand GeneralChat { get; set; }
        public ObservableCollection<ChatItemModel> UniverseChatItems { get; set; }
        public RelayCommand UniverseChat { get; set; }
        public ObservableCollection<ChatItemModel> RtaChatItems { get; set; }
        public RelayCommand RtaChat { get; set; }
        public ObservableCollection<ChatItemModel> HRtaChatItems { get; set; }
        public RelayCommand HRtaChat { get; set; }
        public ObservableCollection<ChatItemModel> XRtaChatItems { get; set; }
        public RelayCommand XRtaChat { get; set; }
        public ObservableCollection<ChatItemModel> RwChatItems { get; set; }
        public RelayCommand RwChat { get; set; }

        /// <summary>
        /// GameVersion.None stands for the general room. The value is attached to every outgoing
        /// chat message.
        /// </summary>
        public GameVersion CurrentChatTab { get; set; }

        /// <summary>
        /// Builds a new collection on every read. It lists Unknown and Classic but not None.
        /// </summary>
        public ObservableCollection<GameVersion> GameVersions => new ObservableCollection<GameVersion>
        {
            GameVersion.Lea,
            GameVersion.Universe,
            GameVersion.Rta,
            GameVersion.Hrta,
            GameVersion.Xrta,
            GameVersion.Rw,
            GameVersion.Unknown,
            GameVersion.Classic
        };

        public Prop<GameVersion?> SelectedGameVersion { get; set; }
        public RelayCommand GameVersionChangedCommand { get; set; }
        public Prop<bool> IsMapSelectorEnabled { get; set; }
        public ObservableCollection<MapVersion> MapVersions { get; set; }
        public Prop<MapVersion?> SelectedMapVersion { get; set; }
        public RelayCommand FindGameCommand { get; set; }
        public Prop<string> Tag { get; set; }

        /// <summary>
        /// Kept in step with OnlineUsers. Every add, remove and clear below changes both.
        /// </summary>
        private readonly Dictionary<long, UserItemModel> onlineUsersById = new();

        public LobbyWindowStore()
        {
            CurrentChatTab = GameVersion.None;
            ChatItems = new Prop<ObservableCollection<ChatItemModel>>();
            OnlineUsers = new();
            GeneralChatItems = new();
            UniverseChatItems = new();
            RtaChatItems = new();
            HRtaChatItems = new();
            XRtaChatItems = new();
            RwChatItems = new();
            ChatItems.Value = GeneralChatItems;
            this.Message = new();
            this.SelectedGameVersion = new();
            this.SelectedMapVersion = new();
            this.MapVersions = new();
            this.IsMapSelectorEnabled = new Prop<bool>() { Value = false };
            this.Tag = new();
            // The text is read before the field is cleared, so the request carries what the user
            // typed. The second delegate blocks sending while the text is null, empty or only
            // whitespace.
            SendMessageCommand = new(e =>
            {
                var message = Message.Value;
                KernelHelper.Get<GrpcConnectionManager>().WriteMessage(
                     new RequestMessage
                     {
                         NewLobbyChatItem = new LobbyChatItem
                         {
                             Text = message,
                             GameVersion = CurrentChatTab
                         }
                     });
                Message.Value = string.Empty;
            }, e =>
            {
                return !string.IsNullOrWhiteSpace(Message?.Value);
            }
            );
            // Each chat command pairs a tab's GameVersion with its collection. AddChatItem must
            // route incoming items with the same pairing.
            GeneralChat = new RelayCommand(
                e =>
                {
                    CurrentChatTab = GameVersion.None;
                    ChatItems.Value = GeneralChatItems;
                });
            UniverseChat = new RelayCommand(
                e =>
                {
                    CurrentChatTab = GameVersion.Universe;
                    ChatItems.Value = UniverseChatItems;
                });
            RtaChat = new RelayCommand(
                e =>
                {
                    CurrentChatTab = GameVersion.Rta;
                    ChatItems.Value = RtaChatItems;
                });
            HRtaChat = new RelayCommand(
                e =>
                {
                    CurrentChatTab = GameVersion.Hrta;
                    ChatItems.Value = HRtaChatItems;
                });
            XRtaChat = new RelayCommand(
                e =>
                {
                    CurrentChatTab = GameVersion.Xrta;
                    ChatItems.Value = XRtaChatItems;
                });
            RwChat = new RelayCommand(
                e =>
                {
                    CurrentChatTab = GameVersion.Rw;
                    ChatItems.Value = RwChatItems;
                });
            GameVersionChangedCommand = new RelayCommand(
                e =>
                {
                    // Clearing the selection returns early and leaves the previous map list and
                    // map choice in place.
                    if (SelectedGameVersion.Value == null)
                    {
                        return;
                    }
                    // If a version has no maps, the selector is disabled. FindGame then only needs
                    // a version, and MapVersion is sent as 0.
                    var maps = GameVersionToMapConverter.GetMaps(SelectedGameVersion.Value.Value);
                    IsMapSelectorEnabled.Value = maps.Any();
                    MapVersions.Clear();
                    foreach (var map in maps)
                    {
                        MapVersions.Add(map);
                    }
                    // Clears the map choice so a map picked for the previous version is never sent
                    // with the new one.
                    SelectedMapVersion.Value = null;
                });
            FindGameCommand = new RelayCommand(
            e =>
            {
                // Checked before anything is sent or reset. Without a game directory, only an
                // error dialog is shown.
                if(string.IsNullOrWhiteSpace(KernelHelper.Get<UserSettings>().GameDirectoryPath))
                {
                    DialogManager.Error("Error", "Укажите путь к игре на вкладке настройки.", NativeDialogButtons.Accept);
                    return;
                }
                // The game window is reset before the request goes out. The request is built next.
                KernelHelper.Get<GameWindowStore>().ResetGameWindow();
                // GetValueOrDefault is safe to rely on here because the can-execute delegate needs
                // a selected version. A null Tag becomes an empty string.
                KernelHelper.Get<GrpcConnectionManager>().WriteMessage(new RequestMessage() { FindGame = new() { GameVersion = SelectedGameVersion.Value.GetValueOrDefault(), MapVersion = SelectedMapVersion?.Value ?? 0, Tag = Tag.Value ?? string.Empty } });
                // Raising this flag also disables find-game through IsFindGameDisabled. The
                // sidebar then moves to the game tab.
                ConnectionInformation.IsGameInitialized.Value = true;
                SideBarManager.Navigate(KernelHelper.Get<GameTab>());
            }, e =>
            {
                // Enabled once a version is chosen and either a map is chosen or the chosen
                // version has no maps.
                return SelectedGameVersion?.Value != null && (SelectedMapVersion?.Value != null || !IsMapSelectorEnabled.Value);
            });
        }

        public void AddChatItem(LobbyChatItem lobbyChatItem)
        {
            // The server timestamp is converted to a UTC DateTime, then to local time, and
            // formatted with the current culture's general pattern. The user's own messages are
            // coloured SkyBlue and everyone else's WhiteSmoke.
            var chatMessageItemModel = new ChatItemModel
            {
                Message = lobbyChatItem.Text,
                DateTime = lobbyChatItem.DateTime.ToDateTime().ToLocalTime().ToString("G"),
                UserName = lobbyChatItem.Name,
                Color = lobbyChatItem.UserId == ConnectionInformation.Id ? new SolidColorBrush(Colors.SkyBlue) : new SolidColorBrush(Colors.WhiteSmoke)
            };
            void AddToChatRoom()
            {
                switch (lobbyChatItem.GameVersion)
                {
                    case GameVersion.Universe:
                        UniverseChatItems.Add(chatMessageItemModel);
                        break;
                    case GameVersion.Rw:
                        RwChatItems.Add(chatMessageItemModel);
                        break;
                    case GameVersion.Xrta:
                        XRtaChatItems.Add(chatMessageItemModel);
                        break;
                    case GameVersion.Rta:
                        RtaChatItems.Add(chatMessageItemModel);
                        break;
                    case GameVersion.Hrta:
                        HRtaChatItems.Add(chatMessageItemModel);
                        break;
                    // None, Lea, Unknown, Classic and any other unlisted version all land in the
                    // general room.
                    default:
                        GeneralChatItems.Add(chatMessageItemModel);
                        break;
                }
            }
            AddToChatRoom();
        }

        public void AddConnectedUser(OnlineUserModel onlineUserModel)
        {
            // A duplicate id is ignored, so the first entry's name and status stay until the user
            // is removed.
            if (onlineUsersById.ContainsKey(onlineUserModel.Id))
            {
                return;
            }
            // The status is wrapped in its own Prop so UpdateUserStatus can change it in place
            // without replacing the list item.
            var user = new UserItemModel
            {
                Status = new Prop { Value = onlineUserModel.Status },
                UserName = onlineUserModel.UserName,
            };
            onlineUsersById.Add(onlineUserModel.Id, user);
            OnlineUsers.Add(user);
        }
        public void ClearUsers()
        {
            onlineUsersById.Clear();
            OnlineUsers.Clear();
        }
        public void RemoveConnectedUser(UserInfo userInfo)
        {
            // Removing an id that is not listed does nothing.
            if (!onlineUsersById.TryGetValue(userInfo.Id, out var user))
            {
                return;
            }
            onlineUsersById.Remove(userInfo.Id);
            OnlineUsers.Remove(user);
        }
        public void UpdateUserStatus(UserStatus userStatus)
        {
            // Status updates for users who are not listed are dropped. They are not added.
            if (!onlineUsersById.TryGetValue(userStatus.Id, out var user))
            {
                return;
            }
            user.Status.Value = userStatus.Status;
        }
    }
    public class UserItemModel
    {
        public string UserName { get; set; }
        public Prop Status { get; set; }
    }
}
