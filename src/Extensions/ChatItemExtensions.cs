/*
 * Turns a game chat item into a display model whose colour depends on who sent it. The sender id
 * is compared with the four player ids held by the GameWindowStore that KernelHelper resolves, and
 * a sender matching none of them is shown as a system message.
 */
using DraftModels;
using HeroesVLobby.Enums;
using HeroesVLobby.GameWindow;
using HeroesVLobby.IoC;
using HeroesVLobby.Models;
using System.Collections.Generic;
using System.Windows.Media;

namespace HeroesVLobby.Extensions
{
    public static class ChatItemExtensions
    {
        public static ChatItemModel ToChatItemModel(this GameChatItem chatItem)
        {
            var gameWindowStore = KernelHelper.Get<GameWindowStore>();
            // Unset player ids become 0 through GetValueOrDefault, so a chat item whose UserId is
            // 0 matches the first unset slot. When ids repeat, the earlier slot wins.
            var messageType = chatItem.UserId == gameWindowStore.FirstUserId.GetValueOrDefault()
                ? MessageType.FirstPlayer
                : chatItem.UserId == gameWindowStore.SecondUserId.GetValueOrDefault()
                    ? MessageType.SecondPlayer
                    : chatItem.UserId == gameWindowStore.ThirdUserId.GetValueOrDefault()
                        ? MessageType.ThirdPlayer
                        : chatItem.UserId == gameWindowStore.FourthUserId.GetValueOrDefault()
                            ? MessageType.FourthPlayer
                            : MessageType.SystemMessage;

            return new ChatItemModel
            {
                DateTime = chatItem.DateTime.ToDateTime().ToLocalTime().ToString("G"),
                UserName = chatItem.Name,
                Color = colorByType[messageType],
                Message = chatItem.Text
            };
        }

        /// <summary>
        /// One shared brush per MessageType. Every value the chain above can produce has an entry,
        /// so the lookup cannot miss.
        /// </summary>
        private static readonly Dictionary<MessageType, SolidColorBrush> colorByType = new()
        {
            {MessageType.FirstPlayer, new SolidColorBrush(Colors.IndianRed)},
            {MessageType.SecondPlayer, new SolidColorBrush(Colors.SkyBlue)},
            {MessageType.ThirdPlayer, new SolidColorBrush(Colors.LimeGreen)},
            {MessageType.FourthPlayer, new SolidColorBrush(Colors.Yellow)},
            {MessageType.SystemMessage, new SolidColorBrush(Colors.BlueViolet)},
        };
    }
}
