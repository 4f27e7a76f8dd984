/*
 * Updater for the initializing page; Update ignores the game state entirely.
 */
using DraftModels;

namespace HeroesVLobby.GameWindow.DraftPages.Initializing
{
    public class InitializingGameWindowModel : IGameWindowUpdater
    {
        public void Update(GameState gameState)
        {
        }
    }
}
