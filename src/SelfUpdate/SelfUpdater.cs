/*
 * Runs the launcher's startup update pass against the bins service and reports success as a bool.
 * It first makes sure the download folder exists and removes leftover .old files, then fetches the
 * remote versions. If a newer launcher build is available and self-update is enabled, it downloads
 * it, extracts it to a temp folder, swaps the changed files in and returns at once without
 * touching other bins. Otherwise each non-launcher bin that is newer or missing on disk is
 * downloaded and, for the VPN client, TE patcher and Asha client, unpacked into its directory.
 * Versions are saved to the bin config after each step, and VPN setup is tried last if it is not
 * yet done.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using BinsServiceContracts;
using Common;
using Enums;
using HeroesVLobby.Configs;
using HeroesVLobby.Dialog;
using HeroesVLobby.Dialog.Enums;
using HeroesVLobby.Extensions;
using HeroesVLobby.Helpers;
using HeroesVLobby.IoC;
using HeroesVLobby.Cmd;
using static BinsServiceContracts.BinsService;
using DirectoryInfo = System.IO.DirectoryInfo;
using File = System.IO.File;

namespace HeroesVLobby.SelfUpdate;

internal static class SelfUpdater
{
    /// <summary>
    /// Number of counted VPN configuration attempts after which Exec returns false unless
    /// configuration succeeded; see the final return.
    /// </summary>
    private const long vpnConfigurationTryLimit = 2;

    /// <summary>
    /// Returns false as soon as any download or extraction fails. Progress and state text are
    /// pushed into vm as it runs.
    /// </summary>
    public static async Task<bool> Exec(UpdateViewModel vm)
    {
        using var webClient = new WebClient();
        // Replaces the process-wide validation callback, so HTTPS downloads are accepted only when
        // the certificate has no SSL policy errors.
        ServicePointManager.ServerCertificateValidationCallback = (_, certificate, chain, errors) => errors == SslPolicyErrors.None;
        webClient.DownloadProgressChanged += (_, args) =>
        {
            vm.DownloadedBytes.Value = args.BytesReceived;
            vm.TotalBytes.Value = args.TotalBytesToReceive;
        };

        vm.State.Value = "Инициализация Heroes V Lobby";
        if (!Directory.Exists(PathHelper.DownloadedModPath))
        {
            Directory.CreateDirectory(PathHelper.DownloadedModPath);
        }

        var helper = KernelHelper.Get<IUpdateHelper>();
        // Removes .old files left by an earlier launcher file replacement.
        helper.CleanupOldFiles();

        vm.State.Value = "Проверяем наличие обновлений...";

        var versions = await KernelHelper.Get<BinsServiceClient>().GetBinVersionsAsync(new Empty());
        // Null when the service reports no launcher entry; the lifted comparison below is then
        // false and the launcher update is skipped.
        var remoteAppBin = versions.BinVersionModels.FirstOrDefault(e => e.Type == FileType.App);

        var binConfig = KernelHelper.BinConfig;
        var localBinsByType = binConfig.BinVersionModels;
        // The local config is expected to already hold an App entry.
        var localAppBin = localBinsByType[FileType.App];
        var isModInstalled = false;

        if (!KernelHelper.AppConfig.IsSelfUpdateDisabled && remoteAppBin?.Version > localAppBin.Version)
        {
            vm.State.Value = "Найдена новая версия лаунчера. Идёт скачивание...";
            var zipPath = PathHelper.ModFiles(remoteAppBin.GameVersion, remoteAppBin.FileName);
            if (!await Download(webClient, remoteAppBin, zipPath))
            {
                return false;
            }

            // Indexed before extraction, so the hashes reflect the launcher files currently
            // installed.
            var localFiles = await helper.IndexAllFilesRecursively(PathHelper.ClientPath);
            vm.State.Value = "Распаковываем архив...";
            try
            {
                // Extracts into the temp launcher folder; ReplaceOldFiles later moves files out of
                // it and deletes it.
                ZipFile.ExtractToDirectory(zipPath, PathHelper.GetClientPathFor(PathHelper.TempLauncherPath));
            }
            catch (Exception e)
            {
                DialogManager.Error("Fatal error", $"Ошибка при обновлении клиента: {e.Message}", NativeDialogButtons.Accept);
                if (Directory.Exists(PathHelper.GetClientPathFor("temp")))
                {
                    Directory.Delete(PathHelper.GetClientPathFor("temp"), true);
                }

                return false;
            }

            var remoteFiles = await helper.IndexAllFilesRecursively(PathHelper.TempLauncherPath);
            vm.State.Value = "Замещение старых файлов";
            helper.ReplaceOldFiles(localFiles, remoteFiles);

            // Recorded only after the files are swapped, so an earlier failure leaves the old
            // version in the config and the update is retried on the next start.
            localAppBin.Version = remoteAppBin.Version;
            localAppBin.FilePath = zipPath;
            localAppBin.FileName = remoteAppBin.FileName;
            localAppBin.DisplayVersion = remoteAppBin.DisplayVersion;
            KernelHelper.SaveBinConfig();

            // Returns without processing other bins or VPN setup; those run on a later pass.
            return true;
        }

        foreach (var remoteBin in versions.BinVersionModels.Where(e => e.Type != FileType.App))
        {
            // A type seen for the first time gets a fresh entry, which is filled in after its
            // download.
            var localBin = localBinsByType.GetValueOrDefault(remoteBin.Type);
            if (localBin == default)
            {
                localBin = new BinInfo();
                localBinsByType.Add(remoteBin.Type, localBin);
            }

            // Skipped only when the local version is current and its archive still exists; a
            // deleted archive is downloaded again even at the same version.
            if (localBin.Version >= remoteBin.Version && File.Exists(localBin.FilePath))
            {
                continue;
            }

            vm.State.Value = $"Идёт загрузка {remoteBin.Type.GetFileDescription()}";
            var zipPath = PathHelper.ModFiles(remoteBin.GameVersion, remoteBin.FileName);
            if (!await Download(webClient, remoteBin, zipPath))
            {
                return false;
            }

            localBin.Version = remoteBin.Version;
            localBin.FilePath = zipPath;
            localBin.FileName = remoteBin.FileName;
            localBin.DisplayVersion = remoteBin.DisplayVersion;

            if (remoteBin.Type == FileType.VpnClient)
            {
                // A new VPN client invalidates the previous setup, so the flag and attempt counter
                // are cleared and configuration runs again below.
                if (ExtractZip(localBin, PathHelper.VpnDirectory))
                {
                    binConfig.IsVpnConfigured = false;
                    binConfig.VpnConfigurationCounter = 0;
                }
                else
                {
                    return false;
                }
            }

            if (remoteBin.Type == FileType.TePatcher && !ExtractZip(localBin, PathHelper.TeMapsGeneratorDirectory))
            {
                return false;
            }

            if (remoteBin.Type == FileType.AshaClient && !ExtractZip(localBin, PathHelper.AshaClientDirectory))
            {
                return false;
            }

            // Saved after each bin, so bins already fetched are not downloaded again if a later
            // one fails.
            KernelHelper.SaveBinConfig();
            isModInstalled = true;
        }

        if (isModInstalled)
        {
            // Cleared whenever at least one bin was installed in this pass.
            binConfig.IsBinRefreshed = false;
            KernelHelper.SaveBinConfig();
        }

        // With VPN already configured, the result is whether anything was installed.
        if (binConfig.IsVpnConfigured)
        {
            return isModInstalled;
        }

        vm.State.Value = "Идёт настройка VPN клиента.";
        binConfig.IsVpnConfigured = await KernelHelper.Get<IVpnConnector>().Configure(VpnConnector.UniverseConnectionName);
        binConfig.VpnConfigurationCounter++;
        KernelHelper.SaveBinConfig();

        // Worked example with the limit of 2: a first failed attempt sets the counter to 1 and
        // still returns true; a second failure sets it to 2 and returns false unless configuration
        // succeeded.
        return binConfig.VpnConfigurationCounter < vpnConfigurationTryLimit || binConfig.IsVpnConfigured;
    }

    /// <summary>
    /// Deletes the target directory first because ExtractToDirectory fails on existing files, so
    /// the folder always mirrors the archive. On any error it shows a dialog, removes the partly
    /// extracted folder and returns false.
    /// </summary>
    private static bool ExtractZip(BinInfo localBin, string directory)
    {
        try
        {
            if (Directory.Exists(directory))
            {
                Directory.Delete(directory, true);
            }

            ZipFile.ExtractToDirectory(localBin.FilePath, directory);
            return true;
        }
        catch (Exception e)
        {
            DialogManager.Error("Ошибка во время распаковки", e.Message, NativeDialogButtons.Accept);
            if (Directory.Exists(directory))
            {
                Directory.Delete(directory, true);
            }
            return false;
        }
    }

    /// <summary>
    /// Creates the target file's parent directory before downloading. Any exception, including an
    /// invalid URL, is shown in a dialog and returned as false instead of being thrown.
    /// </summary>
    private static async Task<bool> Download(this WebClient webClient, BinVersionModel binVersionModel, string filePath)
    {
        try
        {
            new FileInfo(filePath).Directory?.Create();
            await webClient.DownloadFileTaskAsync(new Uri(binVersionModel.Url), filePath);
            return true;
        }
        catch (Exception e)
        {
            DialogManager.Error("Crash handler", $"Ошибка при скачиваниии обновлений. Error : {e.Message}", NativeDialogButtons.Accept);
            return false;
        }
    }
}
