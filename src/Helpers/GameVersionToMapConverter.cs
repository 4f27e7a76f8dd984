/*
 * Lists which map versions can be chosen for each game version and exposes the lookup as an
 * extension method on GameVersion. Only Russian and TE have entries.
 */
namespace HeroesVLobby.Helpers
{
    using System.Collections.Generic;
    using global::Enums;

    public static class GameVersionToMapConverter
    {
        /// <summary>
        /// The lists are shared and mutable, so changing a list returned by GetMaps changes this
        /// table for every caller. The order within each list is kept as written.
        /// </summary>
        public static readonly Dictionary<GameVersion, List<MapVersion>> GameVersionToMap = new()
        {
            {
                GameVersion.Russian, new List<MapVersion>
                {
                    MapVersion.Standard,
                    MapVersion.Closed1v1,
                    MapVersion.Closed2v2,
                    MapVersion.Closed3v3,
                    MapVersion.Closed5v5,
                    MapVersion.Closed6v6,
                    MapVersion.Closed7v7,
                    MapVersion.Closed8v8,
                    MapVersion.Closed9v9,
                    MapVersion.Closed10v10,
                    MapVersion.Closed11v11,
                    MapVersion.Closed12v12,
                    MapVersion.Closed13v13,
                    MapVersion.Closed14v14,
                    MapVersion.Closed61v61,
                    MapVersion.Closed62v62,
                    MapVersion.GpcGtpvp,
                    MapVersion.TheEastOpen,
                    MapVersion.TheEastPistolMistress,
                    MapVersion.TheEastWar,
                    MapVersion.Pvp5x5,
                    MapVersion.EastOpen,
                    MapVersion.PvP,
                    MapVersion.Mystic15x15,
                    MapVersion.East4v4,
                    MapVersion.PalSuper3x3,
                    MapVersion.Pal6x3
                }
            },
            {
                GameVersion.TE, new List<MapVersion>
                {
                    MapVersion.Standard,
                    MapVersion.Closed1v1,
                    MapVersion.Closed3v3,
                    MapVersion.ElCeArena,
                    MapVersion.ElCeArena2x2,
                    MapVersion.ElCeArena3x3,
                    MapVersion.ElCeArena4x4,
                    MapVersion.ElCeArena5x5,
                    MapVersion.ModNew,
                    MapVersion.ModNew3x3,
                    MapVersion.ModNew4x4,
                    MapVersion.ModNew5x5,
                    MapVersion.RandomMap,
                    MapVersion.RandomMap2x2
                }
            }
        };

        /// <summary>
        /// Any other version, such as Initial, gets a new empty list on each call, so changes to
        /// that list are not kept.
        /// </summary>
        public static List<MapVersion> GetMaps(this GameVersion gameVersion)
        {
            return GameVersionToMap.GetValueOrDefault(gameVersion, new List<MapVersion>());
        }
    }
}
