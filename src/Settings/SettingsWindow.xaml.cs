/*
 * Code-behind for the settings view. Its button handlers open the current game version's mod and
 * patch description files, open the game folder in Explorer, and start the game, the Asha client
 * or the TE maps generator through FilesHelper. The description handlers look up the game version
 * in PathHelper.ModeBinInfos, then look up the matching file type in the local bin config.
 */
using System.Windows;
using System.Windows.Controls;
using HeroesVLobby.Dialog;
using HeroesVLobby.Dialog.Enums;
using HeroesVLobby.Extensions;
using HeroesVLobby.Helpers;
using HeroesVLobby.IoC;

namespace HeroesVLobby.Settings;

public partial class SettingsWindow : UserControl
{
    public SettingsWindow()
    {
        InitializeComponent();
    }

    private void ModDescription_OnClick(object sender, RoutedEventArgs e)
    {
        // Shows an error when the game version has no mode entry or its description file type was
        // never downloaded; otherwise opens the downloaded file.
        var modeBinInfo = PathHelper.ModeBinInfos.GetValueOrDefault(KernelHelper.UserSettings.GameVersion);
        if (modeBinInfo == null || !KernelHelper.BinConfig.BinVersionModels.TryGetValue(modeBinInfo.Description ?? default, out var binInfo))
        {
            DialogManager.Error("Файл с описанием мода не найден.", NativeDialogButtons.Accept);
            return;
        }

        FilesHelper.Execute(binInfo.FilePath);
    }

    private void PatchDescription_OnClick(object sender, RoutedEventArgs e)
    {
        // Same lookup as ModDescription_OnClick, keyed by the patch description type.
        var modeBinInfo = PathHelper.ModeBinInfos.GetValueOrDefault(KernelHelper.UserSettings.GameVersion);
        if (modeBinInfo == null || !KernelHelper.BinConfig.BinVersionModels.TryGetValue(modeBinInfo.PatchDescription ?? default, out var binInfo))
        {
            DialogManager.Error("Файл с описанием патча не найден.", NativeDialogButtons.Accept);
            return;
        }

        FilesHelper.Execute(binInfo.FilePath);
    }

    private void OpenGameDirectory(object sender, RoutedEventArgs e) 
        => System.Diagnostics.Process.Start("explorer.exe", KernelHelper.UserSettings.GameDirectoryPath);

    private void StartGame_OnClick(object sender, RoutedEventArgs e) 
        => FilesHelper.StartGame();

    private void StartAshaClient_OnClick(object sender, RoutedEventArgs e) 
        => FilesHelper.StartAsha();

    private void StartIRMG_OnClick(object sender, RoutedEventArgs e) 
        => FilesHelper.StartTeMapsGenerator();
}
