namespace HeroesVLobby.GameWindow;

/// <summary>
/// A page of the game screen, filled from each game state the server sends.
/// </summary>
public interface IGameWindowUpdater
{
    void Update(DraftModels.GameState gameState);
}
