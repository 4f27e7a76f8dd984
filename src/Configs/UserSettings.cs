using Enums;

namespace HeroesVLobby.Configs
{
    /// <summary>
    /// Read from userSettings.json at start and written back by KernelHelper.SaveUserSettings.
    /// </summary>
    public class UserSettings
    {
        public string AuthToken { get; set; }

        public string GameDirectoryPath { get; set; }

        public GameVersion GameVersion { get; set; }

        public bool IsWideScreenMode { get; set; }
    }
}
