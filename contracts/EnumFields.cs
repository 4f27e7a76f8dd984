/*
 * Gives each listed contract class enum-typed properties over int fields kept in the other part of
 * its partial class, while the int stays the stored form. Both directions are plain casts, so an
 * int with no matching member reads back as an unnamed enum value, not an error.
 */
using GameVersionEnum = Enums.GameVersion;
using MapVersionEnum = Enums.MapVersion;
using FileTypeEnum = Enums.FileType;

// The int32 fields of the C# enums, read and written as the enum types.

namespace DraftModels
{
    public partial class GameState
    {
        public GameVersionEnum GameVersion { get => (GameVersionEnum)GameVersionValue; set => GameVersionValue = (int)value; }

        public MapVersionEnum MapVersion { get => (MapVersionEnum)MapVersionValue; set => MapVersionValue = (int)value; }
    }
}

namespace LobbyServiceContracts
{
    public partial class LobbyChatItem
    {
        public GameVersionEnum GameVersion { get => (GameVersionEnum)GameVersionValue; set => GameVersionValue = (int)value; }
    }

    public partial class FindGameRequest
    {
        public GameVersionEnum GameVersion { get => (GameVersionEnum)GameVersionValue; set => GameVersionValue = (int)value; }

        public MapVersionEnum MapVersion { get => (MapVersionEnum)MapVersionValue; set => MapVersionValue = (int)value; }
    }
}

namespace BinsServiceContracts
{
    public partial class BinVersionModel
    {
        /// <summary>
        /// Type reads and writes TypeValue, unlike the others, whose int field is the property name
        /// plus Value.
        /// </summary>
        public FileTypeEnum Type { get => (FileTypeEnum)TypeValue; set => TypeValue = (int)value; }

        public GameVersionEnum GameVersion { get => (GameVersionEnum)GameVersionValue; set => GameVersionValue = (int)value; }
    }
}
