/*
 * Updater for the in-progress page; Update leaves all state untouched and does nothing.
 */
using DraftModels;
using HeroesVLobby.Wrappers;

namespace HeroesVLobby.GameWindow.DraftPages.InProgress
{
    public class InProgressModel : IGameWindowUpdater
    {
        public void Update(GameState gameState)
        {
        }
    }
}
