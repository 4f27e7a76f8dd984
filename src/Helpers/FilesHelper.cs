/*
 * Switches the installed game between its original files and mod versions by moving files in the
 * game's data, maps and bin folders, and starts the game and its companion tools. Before a mod is
 * installed, SoftClearDataDirectory and SoftClearMapsDirectory delete files whose names come from
 * the bin config and move other non-base files into an InitialData subfolder. SetupInitial later
 * moves those files back and restores the original exe. Every file-changing method runs through
 * PerformFileAction, which turns exceptions into error dialogs and a false result. The chosen
 * version is saved to user settings only after all its file steps succeed.
 */
using System.Diagnostics;
using Enums;
using HeroesVLobby.Dialog;
using HeroesVLobby.Dialog.Enums;
using HeroesVLobby.Enums;
using HeroesVLobby.IoC;

namespace HeroesVLobby.Helpers;

public static class FilesHelper
{
    /// <summary>
    /// Base game archives that the data clearing leaves in place; any other unknown file in the
    /// data folder is moved aside into InitialData.
    /// </summary>
    private static readonly HashSet<string> ignoreFileList = new()
    {
        "a2p1-data.pak",
        "a2p1-texts.pak",
        "data.pak",
        "index.bin",
        "sound.pak",
        "soundsfx.pak",
        "texts.pak"
    };

    /// <summary>
    /// File types whose configured names mark archives installed by mods; files with these names
    /// are deleted, not stashed, when the data folder is cleared.
    /// </summary>
    private static readonly HashSet<FileType> dataFiles = new()
    {
        FileType.OldGamePak,
        FileType.TePak,
        FileType.PalPak,
    };

    /// <summary>
    /// File types whose configured names mark mod maps; same role as dataFiles, but for the maps
    /// folder.
    /// </summary>
    private static readonly HashSet<FileType> mapFiles = new()
    {
        FileType.ClosedGameMap,
        FileType.EnglishBetaHotAMap,
        FileType.NewGameMap,
        FileType.AshaMap,
    };
    
    public static bool SetupGameVersion(GameVersion gameVersion)
    {
        // The original game needs no bin-config lookups; it is rebuilt from the files stashed in
        // InitialData.
        if (gameVersion == GameVersion.Initial)
        {
            return SetupInitial();
        }

        return PerformFileAction(() =>
        {
            if (!Directory.Exists(PathHelper.GameBinDirectory))
            {
                DialogManager.Error(
                    $"По указанному пути не найдена папка bin : {PathHelper.GameBinDirectory}. Убедитесь что вы указали верный путь к папке с установленной игрой.",
                    NativeDialogButtons.Accept);
                return false;
            }

            // Example: Closed names an exe and a map but no pak, so pak stays null below and only
            // the map is copied; PAL names an exe and a pak but no map.
            var binInfo = PathHelper.ModeBinInfos[gameVersion];
            // An exe is required. Pak and map are optional, but when the mode names one it must
            // exist in the bin config.
            if (!binInfo.Exe.HasValue || !KernelHelper.BinConfig.BinVersionModels.TryGetValue(binInfo.Exe.Value, out var exe))
            {
                DialogManager.Error($"Не найден exe файл для мода {gameVersion}", NativeDialogButtons.Accept);
                return false;
            }

            Configs.BinInfo? pak = null;
            if (binInfo.Pak.HasValue && !KernelHelper.BinConfig.BinVersionModels.TryGetValue(binInfo.Pak.Value, out pak))
            {
                DialogManager.Error($"Не найден pak файл для мода {gameVersion}", NativeDialogButtons.Accept);
                return false;
            }

            Configs.BinInfo? map = null;
            if (binInfo.Map.HasValue && !KernelHelper.BinConfig.BinVersionModels.TryGetValue(binInfo.Map.Value, out map))
            {
                DialogManager.Error($"Не найден map файл для мода {gameVersion}", NativeDialogButtons.Accept);
                return false;
            }

            // Clearing must come before copying: it deletes files with the configured names, and
            // File.Copy without overwrite would throw if the target already existed.
            if (!SoftClearDataDirectory())
            {
                return false;
            }

            SoftClearMapsDirectory();
            if (pak is not null)
            {
                File.Copy(pak.FilePath, $"{PathHelper.GameDataDirectory}\\{pak.FileName}");
            }
            if (map is not null)
            {
                File.Copy(map.FilePath, $"{PathHelper.GameMapsDirectory}\\{map.FileName}");
            }

            // The original exe is stashed under the temp name only when leaving Initial, so a
            // later switch from one mod to another never overwrites the stash with a mod exe.
            if (KernelHelper.UserSettings.GameVersion == GameVersion.Initial)
            {
                var gameExe = PathHelper.ExePath(PathHelper.InitialExeName);
                if (File.Exists(gameExe))
                {
                    var gameTempExe = PathHelper.ExePath(PathHelper.InitialTempExeName);
                    if (File.Exists(gameTempExe))
                    {
                        File.Delete(gameTempExe);
                    }
                    File.Move(gameExe, gameTempExe);
                }
            }

            // An existing file with the same name is deleted first because this File.Copy does not
            // overwrite.
            var exePath = PathHelper.ExePath(exe.FileName);
            if (File.Exists(exePath))
            {
                File.Delete(exePath);
            }
            File.Copy(exe.FilePath, exePath);
            // If an earlier step throws, this line is not reached and the old version stays
            // recorded. Files moved before the exception stay where they are.
            KernelHelper.UserSettings.GameVersion = gameVersion;
            KernelHelper.SaveUserSettings();
            return true;
        });
    }

    /// <summary>
    /// Installs or removes one bundled mod file in the game's UserMODs folder. Enabling copies
    /// without overwrite, so an existing target throws, and PerformFileAction reports that as an
    /// error. Disabling a missing file does nothing.
    /// </summary>
    public static bool SetupDefaultMod(DefaultModType type, bool enable)
    {
        return PerformFileAction(() =>
        {
            if (!Directory.Exists(PathHelper.GameBinDirectory))
            {
                DialogManager.Error($"По указанному пути не найдена папка bin : {PathHelper.GameBinDirectory}. Убедитесь что вы указали верный путь к папке с установленной игрой.", NativeDialogButtons.Accept);
                return false;
            }

            if (!Directory.Exists(PathHelper.UserModsDirectory))
            {
                Directory.CreateDirectory(PathHelper.UserModsDirectory);
            }

            if (enable)
            {
                File.Copy(PathHelper.DefaultModSourcePath(type), PathHelper.DefaultModGameDirectory(type));
            }
            else
            {
                var modPath = PathHelper.DefaultModGameDirectory(type);
                if (File.Exists(modPath))
                {
                    File.Delete(modPath);
                }
            }
            return true;
        });
    }

    /// <summary>
    /// Returns immediately; the process is started on a background task, and a failed start is
    /// shown as an error. Disposing the Process object releases only the handle, and the started
    /// program keeps running.
    /// </summary>
    public static void Execute(string fileName, string? workingDirectory = default)
    {
        // Path.Combine below returns fileName unchanged when it is already rooted, so either a
        // bare name or a full path works.
        workingDirectory ??= Environment.CurrentDirectory;
        Task.Factory.StartNew(() =>
        {
            var processInfo = new ProcessStartInfo
            {
                WorkingDirectory = workingDirectory,
                FileName = Path.Combine(workingDirectory, fileName),
                UseShellExecute = true
            };
            using var process = new Process()
            {
                StartInfo = processInfo
            };
            try
            {
                process.Start();
            }
            catch (Exception e)
            {
                // The dialog is a window, so it is shown on the UI thread.
                System.Windows.Application.Current.Dispatcher.Invoke(() => DialogManager.Error(e.Message, NativeDialogButtons.Accept));
            }
        }, TaskCreationOptions.DenyChildAttach);
    }

    /// <summary>
    /// Returns without starting anything when no game directory is set. While the bin config is not
    /// marked refreshed, the selected version's files are set up again first, and then the flag is
    /// set and saved so later starts skip this step.
    /// </summary>
    public static void StartGame()
    {
        if (string.IsNullOrWhiteSpace(KernelHelper.UserSettings.GameDirectoryPath))
        {
            DialogManager.Error($"Укажите путь к \"Tribes of the East\" папке героев версии 3.1", NativeDialogButtons.Accept);
            return;
        }

        var gameVersion = KernelHelper.UserSettings.GameVersion;
        if (!KernelHelper.BinConfig.IsBinRefreshed)
        {
            SetupGameVersion(gameVersion);
            KernelHelper.BinConfig.IsBinRefreshed = true;
            KernelHelper.SaveBinConfig();
        }

        // Initial runs the original exe name. Other versions run the file name the bin config
        // holds for the mode's Exe type, which every ModeBinInfos entry sets.
        if (gameVersion == GameVersion.Initial)
        {
            Execute(PathHelper.InitialExeName, PathHelper.GameBinDirectory);
        }
        else
        {
            Execute(
                KernelHelper.BinConfig.BinInfo(PathHelper.ModeBinInfos[gameVersion].Exe!.Value).FileName,
                PathHelper.GameBinDirectory);
        }
    }

    /// <summary>
    /// Starts the Asha client from the launcher's ModFiles folder and also opens its about page
    /// through explorer; that second process handle is disposed at once.
    /// </summary>
    public static void StartAsha()
    {
        Execute(PathHelper.AshaClientExe, PathHelper.AshaClientDirectory);
        Process.Start("explorer", "https://asha-heroes.ru/about-asha")?.Dispose();
    }

    public static void StartTeMapsGenerator()
    {
        Execute(PathHelper.TeMapsGeneratorExe, PathHelper.TeMapsGeneratorDirectory);
    }

    /// <summary>
    /// Restores the original installation. It first clears the folders as a mod switch does,
    /// deleting known mod files and stashing the rest. Then it moves everything from both
    /// InitialData folders back into data and maps, replacing same-named files, and renames the
    /// temp exe back to the original name if it exists. Creating the InitialData folders first lets
    /// the loops run even when nothing was ever stashed.
    /// </summary>
    private static bool SetupInitial()
    {
        return PerformFileAction(() =>
        {
            if (!Directory.Exists(PathHelper.GameDataDirectory))
            {
                DialogManager.Error(
                    $"По указанному пути не найдена папка data : {PathHelper.GameDataDirectory}. Убедитесь что вы указали верный путь к папке с установленной игрой.",
                    NativeDialogButtons.Accept);
                return false;
            }


            if (!Directory.Exists(PathHelper.InitialGameDataDirectory))
            {
                Directory.CreateDirectory(PathHelper.InitialGameDataDirectory);
            }

            if (!SoftClearDataDirectory())
            {
                return false;
            }
            SoftClearMapsDirectory();

            foreach (var file in Directory.GetFiles(PathHelper.InitialGameDataDirectory))
            {
                var fileInfo = new FileInfo(file);
                var filePath = $"{PathHelper.GameDataDirectory}\\{fileInfo.Name}";
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                File.Move(file, filePath);
            }

            if (!Directory.Exists(PathHelper.GameMapsDirectory))
            {
                Directory.CreateDirectory(PathHelper.GameMapsDirectory);
            }
            if (!Directory.Exists(PathHelper.InitialGameMapsDirectory))
            {
                Directory.CreateDirectory(PathHelper.InitialGameMapsDirectory);
            }
            foreach (var file in Directory.GetFiles(PathHelper.InitialGameMapsDirectory))
            {
                var fileInfo = new FileInfo(file);
                var filePath = $"{PathHelper.GameMapsDirectory}\\{fileInfo.Name}";
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                File.Move(file, filePath);
            }

            var gameTempExe = PathHelper.ExePath(PathHelper.InitialTempExeName);
            if (File.Exists(gameTempExe))
            {
                var gameExe = PathHelper.ExePath(PathHelper.InitialExeName);
                if (File.Exists(gameExe))
                {
                    File.Delete(gameExe);
                }
                File.Move(gameTempExe, gameExe);
            }

            KernelHelper.UserSettings.GameVersion = GameVersion.Initial;
            KernelHelper.SaveUserSettings();
            return true;
        });
    }

    /// <summary>
    /// Resolves file types to their configured file names. Types absent from BinVersionModels add
    /// nothing, and duplicate names collapse into one.
    /// </summary>
    private static HashSet<string> GetFileNames(HashSet<FileType> fileTypes)
    {
        return KernelHelper.BinConfig.BinVersionModels
            .Where(e => fileTypes.Contains(e.Key))
            .Select(e => e.Value.FileName)
            .ToHashSet();
    }

    /// <summary>
    /// Returns false only when the data folder is missing; the InitialData subfolder is created on
    /// demand. Directory.GetFiles is not recursive, so files already inside InitialData are not
    /// touched.
    /// </summary>
    private static bool SoftClearDataDirectory()
    {
        if (!Directory.Exists(PathHelper.GameDataDirectory))
        {
            DialogManager.Error($"По указанному пути не найдена папка data : {PathHelper.GameDataDirectory}. Убедитесь что вы указали верный путь к папке с установленной игрой.", NativeDialogButtons.Accept);
            return false;
        }

        var initialGameData = PathHelper.InitialGameDataDirectory;
        if (!Directory.Exists(initialGameData))
        {
            Directory.CreateDirectory(initialGameData);
        }

        var dataFiles = Directory.GetFiles(PathHelper.GameDataDirectory);
        var fileNames = GetFileNames(FilesHelper.dataFiles);
        foreach (var file in dataFiles)
        {
            var fileInfo = new FileInfo(file);
            // Example: a mod pak named in the config is deleted, data.pak stays because it is in
            // ignoreFileList, and any other file is moved into InitialData, replacing an older
            // stashed copy.
            if (fileNames.Contains(fileInfo.Name))
            {
                File.Delete(fileInfo.FullName);
            }
            else if (!ignoreFileList.Contains(fileInfo.Name))
            {
                var filePath = $"{initialGameData}\\{fileInfo.Name}";
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                File.Move(file, filePath);
            }
        }

        return true;
    }

    /// <summary>
    /// Works like the data clear but with no ignore list and no failure case. A missing maps folder
    /// is created. Known mod maps are deleted and every other top-level map is moved to
    /// InitialData, so the maps folder ends with no top-level files.
    /// </summary>
    private static void SoftClearMapsDirectory()
    {
        if (!Directory.Exists(PathHelper.GameMapsDirectory))
        {
            Directory.CreateDirectory(PathHelper.GameMapsDirectory);
        }

        if (!Directory.Exists(PathHelper.InitialGameMapsDirectory))
        {
            Directory.CreateDirectory(PathHelper.InitialGameMapsDirectory);
        }
        
        var maps = Directory.GetFiles(PathHelper.GameMapsDirectory);
        var fileNames = GetFileNames(mapFiles);
        foreach (var map in maps)
        {
            var fileInfo = new FileInfo(map);
            if (fileNames.Contains(fileInfo.Name))
            {
                File.Delete(fileInfo.FullName);
            }
            else
            {
                var filePath = $"{PathHelper.InitialGameMapsDirectory}\\{fileInfo.Name}";
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                File.Move(map, filePath);
            }
        }
    }

    /// <summary>
    /// Runs a file operation and converts any exception into an error dialog and a false result.
    /// Access errors add a hint to run the launcher as administrator. Steps that finished before
    /// the exception are not undone.
    /// </summary>
    private static bool PerformFileAction(Func<bool> action)
    {
        try
        {
            return action.Invoke();
        }
        catch (UnauthorizedAccessException e)
        {
            DialogManager.Error("Произошла ошибка при работе с файлами. Убедитесь, что лаунчер запущен от имени администратора и перезапустите его. \n " + e.Message, NativeDialogButtons.Accept);
            return false;
        }
        catch (Exception e)
        {
            DialogManager.Error(e.Message, NativeDialogButtons.Accept);
            return false;
        }
    }
}
