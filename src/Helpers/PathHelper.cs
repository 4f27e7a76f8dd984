/*
 * Builds the file-system paths the launcher uses, either under the launcher's own base directory
 * or under the game directory stored in user settings. It also maps each game version to the
 * bin-config file types it needs. The game paths are properties evaluated on each read, so they
 * follow changes to GameDirectoryPath.
 */
using System.IO;
using Enums;
using HeroesVLobby.Enums;
using HeroesVLobby.IoC;

namespace HeroesVLobby.Helpers;

public static class PathHelper
{
    /// <summary>
    /// File names of bundled default mods; the same name is used in the DefaultMods source folder
    /// and in the game's UserMODs folder.
    /// </summary>
    private static readonly Dictionary<DefaultModType, string> defaultModTypes = new()
    {
        {DefaultModType.CombatUi219, "Combat_UI_21-9.h5u"}
    };
    
    /// <summary>
    /// Which bin-config entries a version uses: Exe is copied into bin, Pak into data and Map into
    /// maps. PAL and Tournament reuse the Closed exe. Initial has no entry because it is restored
    /// from stashed files.
    /// </summary>
    public static readonly Dictionary<GameVersion, GameBinInfo> ModeBinInfos = new()
    {
        {
            GameVersion.Russian, new GameBinInfo()
            {
                Exe = FileType.OldGameExe,
                Pak = FileType.OldGamePak,
                Description = FileType.OldGameDescription,
                PatchDescription = FileType.OldPatchDescription,
            }
        },
        {
            GameVersion.Closed, new GameBinInfo()
            {
                Exe = FileType.ClosedGameExe,
                Map = FileType.ClosedGameMap,
                Description = FileType.ClosedGameDescription,
                PatchDescription = FileType.ClosedGamePatchDescription,
            }
        },
        {
            GameVersion.EnglishBetaHotA, new GameBinInfo()
            {
                Exe = FileType.EnglishBetaHotAExe,
                Map = FileType.EnglishBetaHotAMap,
                Description = FileType.EnglishBetaHotADescription,
            }
        },
        {
            GameVersion.NewGame, new GameBinInfo()
            {
                Exe = FileType.NewGameExe,
                Map = FileType.NewGameMap,
                Description = FileType.NewGameDescription,
            }
        },
        {
            GameVersion.Asha, new GameBinInfo()
            {
                Exe = FileType.AshaExe,
                Map = FileType.AshaMap,
                Description = FileType.AshaDescription,
            }
        },
        {
            GameVersion.PAL, new GameBinInfo()
            {
                Exe = FileType.ClosedGameExe,
                Pak = FileType.PalPak,
                Description = FileType.PalDescription,
            }
        },
        {
            GameVersion.TE, new GameBinInfo()
            {
                Exe = FileType.TeExe,
                Description = FileType.TeDescription,
                Pak = FileType.TePak,
            }
        },
        {
            GameVersion.Tournament, new GameBinInfo()
            {
                Exe = FileType.ClosedGameExe,
                Description = FileType.TournamentDescription,
                Map = FileType.TournamentMap,
            }
        },
    };

    /// <summary>
    /// Bare process file name of the VPN manager, the same file name used inside VpnManager.
    /// </summary>
    public const string VpnManagerName = "vpncmgr_x64.exe";
    
    public static string VpnClientExe => GetClientPathFor("VPNClient\\vpnclient_x64.exe");

    public static string VpnManager => GetClientPathFor("VPNClient\\vpncmgr_x64.exe");

    public static string VpnCmdExe => GetClientPathFor("VPNClient\\vpncmd_x64.exe");

    public static string VpnDirectory => GetClientPathFor("VPNClient");

    public static string TeMapsGeneratorExe => TeMapsGeneratorDirectory + @"\Homm5RMG.exe";

    public static string TeMapsGeneratorDirectory => GetClientPathFor($@"ModFiles\{GameVersion.TE}\TE_IRMG");
    
    public static string AshaClientExe => AshaClientDirectory + @"\Manager_Form.exe";

    public static string AshaClientDirectory => GetClientPathFor($@"ModFiles\{GameVersion.Asha}\AshaClient");

    /// <summary>
    /// Base directory of the running application; every launcher-side path is built from it through
    /// GetClientPathFor.
    /// </summary>
    public static string ClientPath => AppDomain.CurrentDomain.BaseDirectory;

    public static string TempLauncherPath => GetClientPathFor(@"temp\HeroesVLobby");
        
    public static string DownloadedModPath => GetClientPathFor(@"ModFiles");

    public static string GameDataDirectory => $@"{KernelHelper.UserSettings.GameDirectoryPath}\data";
    
    public static string GameMapsDirectory => $@"{KernelHelper.UserSettings.GameDirectoryPath}\maps";

    public static string GameBinDirectory => $@"{KernelHelper.UserSettings.GameDirectoryPath}\bin";
    
    public static string UserModsDirectory => $@"{KernelHelper.UserSettings.GameDirectoryPath}\UserMODs";
    
    /// <summary>
    /// These InitialData folders sit inside data and maps, which is why the clearing code in
    /// FilesHelper lists only top-level files.
    /// </summary>
    public static string InitialGameDataDirectory => $@"{GameDataDirectory}\InitialData";
    
    public static string InitialGameMapsDirectory => $@"{GameMapsDirectory}\InitialData";
    
    /// <summary>
    /// A property that returns a function: ExePath("H5_Game.exe") gives the full path of that file
    /// in the game's bin folder.
    /// </summary>
    public static Func<string, string> ExePath => (exeName) => $@"{GameBinDirectory}\{exeName}";

    public static string InitialExeName => "H5_Game.exe";
    
    public static string InitialTempExeName => "Temp_H5_Game.exe";

    /// <summary>
    /// An unmapped type gives a null name, which interpolates as empty, so the result is the
    /// DefaultMods folder path with a trailing backslash.
    /// </summary>
    public static string DefaultModSourcePath(DefaultModType defaultModType)
    {
        return GetClientPathFor("DefaultMods") + $@"\{defaultModTypes.GetValueOrDefault(defaultModType)}";
    }

    public static string DefaultModGameDirectory(DefaultModType defaultModType)
    {
        return UserModsDirectory + $@"\{defaultModTypes.GetValueOrDefault(defaultModType)}";
    }

    public static string ModFiles(GameVersion gameVersion, string fileName) => GetClientPathFor($@"ModFiles\{gameVersion}\{fileName}");

    public static string GetClientPathFor(string relative)
    {
        return Path.Combine(ClientPath, relative);
    }

    /// <summary>
    /// A directory counts as a game install only if it has a bin subfolder; null, empty or
    /// whitespace input fails before the disk is checked.
    /// </summary>
    public static bool IsGameDirectoryValid(string? path)
    {
        return !string.IsNullOrWhiteSpace(path) && Directory.Exists(path + @"\bin");
    }
}
