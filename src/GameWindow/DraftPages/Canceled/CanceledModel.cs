/*
 * Updater for the canceled page; Update ignores the game state entirely.
 */
using DraftModels;

namespace HeroesVLobby.GameWindow.DraftPages.Canceled
{
    public class CanceledModel : IGameWindowUpdater
    {
        public void Update(GameState gameState)
        {
        }
    }
}
