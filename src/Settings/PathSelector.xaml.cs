/*
 * Shows the game directory and lets the user replace it through a folder dialog. PathHelper checks
 * the chosen folder. An invalid folder brings a warning and leaves everything unchanged. A valid
 * one is shown and stored in user settings, then the mod settings are updated and saved, and
 * widescreen mode is enabled in the settings window store.
 */
using HeroesVLobby.Configs;
using HeroesVLobby.Dialog;
using HeroesVLobby.Dialog.Enums;
using HeroesVLobby.Helpers;
using HeroesVLobby.IoC;
using Ookii.Dialogs.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace HeroesVLobby.Settings
{
    /// <summary>
    /// Логика взаимодействия для PathSelector.xaml
    /// </summary>
    public partial class PathSelector : UserControl
    {
        /// <summary>
        /// A dependency property, so the XAML can bind to Path and follow each change.
        /// </summary>
        public static readonly DependencyProperty PathProperty = 
            DependencyProperty.Register(nameof(Path), typeof(string), typeof(PathSelector));

        public string Path
        {
            get { return (string)GetValue(PathProperty); }
            set { SetValue(PathProperty, value); }
        }

        public PathSelector()
        {
            InitializeComponent();
            Path = KernelHelper.UserSettings.GameDirectoryPath;
        }

        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var dialog = new VistaFolderBrowserDialog()
            {
                SelectedPath = Path,
            };

            // Cancelling the dialog keeps the current path and settings.
            if(dialog.ShowDialog() == false)
            {
                return;
            }

            var result = dialog.SelectedPath;

            if (!PathHelper.IsGameDirectoryValid(result))
            {
                DialogManager.Warn("Неверный путь", "Путь к папке Tribes of the East указан неверно", NativeDialogButtons.Accept);
                return;
            }

            Path = result;

            KernelHelper.UserSettings.GameDirectoryPath = result;
            ConfigValidator.UpdateModSettings();
            KernelHelper.SaveUserSettings();

            KernelHelper.Get<SettingsWindowStore>().WideScreenMode.IsEnabled = true;
        }
    }
}
