using Enums;
using HeroesVLobby.Enums;
using HeroesVLobby.Helpers;
using HeroesVLobby.IoC;

namespace HeroesVLobby.Configs
{
    public static class ConfigValidator
    {
        /// <summary>
        /// Clears a game path that is no longer valid, so the lobby asks for it again; otherwise
        /// brings the mod settings in line with the folder. Saves the user settings.
        /// </summary>
        public static void ValidateConfig()
        {
            if (PathHelper.IsGameDirectoryValid(KernelHelper.UserSettings.GameDirectoryPath))
            {
                UpdateModSettings();
            }
            else
            {
                KernelHelper.UserSettings.GameDirectoryPath = null;
            }

            KernelHelper.SaveUserSettings();
        }

        /// <summary>
        /// Reads the mod settings from the game folder. The original exe is set aside only when
        /// leaving Initial, so without it the folder is Initial. Saves nothing.
        /// </summary>
        public static void UpdateModSettings()
        {
            KernelHelper.UserSettings.IsWideScreenMode = File.Exists(PathHelper.DefaultModGameDirectory(DefaultModType.CombatUi219));

            if (!File.Exists(PathHelper.ExePath(PathHelper.InitialTempExeName)))
            {
                KernelHelper.UserSettings.GameVersion = GameVersion.Initial;
            }
        }
    }
}
