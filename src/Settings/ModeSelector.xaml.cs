/*
 * Lets the user pick a game version from a fixed list and applies it. A pick from the combo box or
 * from ChangeSelection reaches ChangeMode. ChangeMode does nothing for the version already saved
 * in user settings, and otherwise asks FilesHelper to set the version up. On failure it puts
 * SelectedVersion back to the saved version; on success it marks the bin config refreshed, saves
 * it and refreshes the settings window store.
 */
using Enums;
using HeroesVLobby.Configs;
using HeroesVLobby.Helpers;
using HeroesVLobby.IoC;
using HeroesVLobby.Managers;
using HeroesVLobby.Wrappers;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace HeroesVLobby.Settings
{
    /// <summary>
    /// Логика взаимодействия для ModeSelector.xaml
    /// </summary>
    public partial class ModeSelector : UserControl
    {
        /// <summary>
        /// Each read builds a new collection holding the same nine versions.
        /// </summary>
        public ObservableCollection<GameVersion> Versions => new()
        {          
            GameVersion.TOTE_20,      
            GameVersion.TOTE_39,
            GameVersion.TOTE_21,
            GameVersion.WOG_05_PT3,
            GameVersion.WOG_06_RC5,
            GameVersion.WOG_041,
            GameVersion.WOG_04_RC3,
            GameVersion.WOG_051_RC3,
            GameVersion.WOG_032
        };

        /// <summary>
        /// Forwards the shared game-initialized flag, the same one GameTab uses to enable its
        /// entry.
        /// </summary>
        public Prop<bool> IsDisabled => ConnectionInformation.IsGameInitialized;

        public Prop<GameVersion> SelectedVersion { get; set; }

        public ModeSelector()
        {
            // Starts from the saved version and is assigned before InitializeComponent, so the
            // XAML sees it when it loads.
            SelectedVersion = new Prop<GameVersion>()
            {
                Value = KernelHelper.UserSettings.GameVersion,
            };

            InitializeComponent();
        }

        public void ChangeSelection(GameVersion selectedItem)
        {
            SelectedVersion.Value = selectedItem;
            ChangeMode(selectedItem);
        }

        private void ChangeMode(GameVersion selectedItem)
        {
            // Example: if the saved version is X and X is picked, this returns at once, so nothing
            // is set up or saved.
            if (selectedItem == KernelHelper.UserSettings.GameVersion)
            {
                return;
            }

            if (!FilesHelper.SetupGameVersion(selectedItem))
            {
                SelectedVersion.Value = KernelHelper.UserSettings.GameVersion;
                return;
            }

            KernelHelper.BinConfig.IsBinRefreshed = true;
            KernelHelper.SaveBinConfig();
            KernelHelper.Get<SettingsWindowStore>().Refresh();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A saved version missing from the list leaves no item selected after a rollback.
            if ((sender as ComboBox).SelectedItem is GameVersion selectedItem)
            {
                ChangeMode(selectedItem);
            }
        }
    }
}   
