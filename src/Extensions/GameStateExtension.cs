/*
 * Finds which of the game state's two users is the local connection by comparing each user's id
 * with ConnectionInformation.Id. A null user is skipped, and no match throws.
 */
using System;
using DraftModels;
using HeroesVLobby.Managers;

namespace HeroesVLobby.Extensions
{
    public static class GameStateExtension
    {
        public static UserModel GetUserModel(this GameState gameState)
        {
            if (gameState.FirstUser?.UserId == ConnectionInformation.Id)
                return gameState.FirstUser;
            
            if (gameState.SecondUser?.UserId == ConnectionInformation.Id)
                return gameState.SecondUser;

            throw new Exception($"User {ConnectionInformation.Id} is not existed in lobby");
        }
    }
}
