/*
 * Tags a chat message by sender: one of four players, or the system.
 */
namespace HeroesVLobby.Enums
{
    public enum MessageType
    {
        FirstPlayer,
        SecondPlayer,
        ThirdPlayer,
        FourthPlayer,
        SystemMessage
    }
}
