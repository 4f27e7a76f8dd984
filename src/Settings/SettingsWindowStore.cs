/*
 * Backing store for the settings view. It exposes three setting rows (game folder picker, mode
 * selector and a widescreen switch) plus flags that enable the description, patch description, TE
 * patcher and Asha client actions. Refresh derives those flags from the selected game version and
 * the local bin config, and the constructor runs it once before building the rows.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Enums;
using HeroesVLobby.CustomWidgets;
using HeroesVLobby.Enums;
using HeroesVLobby.Extensions;
using HeroesVLobby.Helpers;
using HeroesVLobby.IoC;
using HeroesVLobby.Wrappers;

namespace HeroesVLobby.Settings;

public class SettingsWindowStore
{
    public ObservableCollection<ISettingItem> Elements { get; }

    public Prop<bool> IsDescriptionEnabled { get; set; } = new();

    public Prop<bool> IsPatchDescriptionEnabled { get; set; } = new();

    public Prop<bool> IsTePatcherEnabled { get; set; } = new();

    public Prop<bool> IsAshaClientEnabled { get; set; } = new();

    /// <summary>
    /// Built once in the constructor; its state starts from the saved setting.
    /// </summary>
    public Switch WideScreenMode { get; }

    public SettingsWindowStore()
    {
        Refresh();
        
        // The switch stays disabled until a game directory is set.
        WideScreenMode = new Switch(SetupWideScreenMode)
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            IsActive = KernelHelper.UserSettings.IsWideScreenMode,
            IsEnabled = !string.IsNullOrWhiteSpace(KernelHelper.UserSettings.GameDirectoryPath),
        };
        
        Elements = new ObservableCollection<ISettingItem>
        {
            new SettingItem
            {
                Text = "Путь к папке с игрой",
                Description = "Укажите путь к  \"Tribes of the East\" папке героев",
                InternalControl = KernelHelper.Get<PathSelector>(),
            },
            new SettingItem
            {
                Text = "Версия игры",
                Description = "Укажите мод с которым лаунчер будет запускать игру",
                InternalControl = KernelHelper.Get<ModeSelector>(),
            },
            new SettingItem
            {
                Text = "Включить шкалу очередности хода юнитов для широкоформатных мониторов",
                Description = "Увеличивает длину АТБ шкалы до формата монитора 21:9 ",
                InternalControl = WideScreenMode,
            }
        };
    }

    /// <summary>
    /// Called by the switch with its new state: applies or removes the 21:9 combat UI default mod,
    /// then saves the choice.
    /// </summary>
    private static void SetupWideScreenMode(bool enable)
    {
        FilesHelper.SetupDefaultMod(DefaultModType.CombatUi219, enable);
        KernelHelper.UserSettings.IsWideScreenMode = enable;
        KernelHelper.SaveUserSettings();
    }

    public void Refresh()
    {
        var gameVersion = KernelHelper.UserSettings.GameVersion;
        var binInfo = PathHelper.ModeBinInfos.GetValueOrDefault(gameVersion);

        // True only when the game version names a description file type and that type is present
        // in the local bin config.
        IsDescriptionEnabled.Value = binInfo is {Description: not null} &&
                                     KernelHelper.BinConfig.BinVersionModels.ContainsKey(binInfo.Description.Value);

        IsPatchDescriptionEnabled.Value = binInfo is {PatchDescription: not null} &&
                                          KernelHelper.BinConfig.BinVersionModels.ContainsKey(binInfo.PatchDescription.Value);

        IsTePatcherEnabled.Value = gameVersion.IsTePatcherEnabled();

        IsAshaClientEnabled.Value = gameVersion.IsAshaClientEnabled();
    }
}

/// <summary>
/// Plain row model: a label, hint text and the control shown for the row.
/// </summary>
public class SettingItem : ISettingItem
{
    public string Text { get; set; }

    public string Description { get; set; }

    public object InternalControl { get; set; }
}
