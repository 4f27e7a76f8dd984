/*
 * Version-based feature switches: the TE patcher applies only to TerribleEditionPM, and the Asha
 * client applies only to HotaRTA and HeroesRandomMapGenerator.
 */
using Enums;

namespace HeroesVLobby.Extensions
{
    public static class GameVersionExtensions
    {
        public static bool IsTePatcherEnabled(this GameVersion gameVersion)
        {
            return gameVersion == GameVersion.TerribleEditionPM;
        }
        
        public static bool IsAshaClientEnabled(this GameVersion gameVersion)
        {
            return gameVersion == GameVersion.HotaRTA || gameVersion == GameVersion.HeroesRandomMapGenerator;
        }
    }
}
