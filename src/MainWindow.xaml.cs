/*
 * Hosts the main view. The window binds to a MainWindowStore from the container and hands the
 * shared sidebar menu to its container control. It opens on the lobby tab, or on the game tab when
 * the game flag is set. It also handles dragging the window with the mouse, minimizing and
 * closing.
 */
using HeroesVLobby.Helpers;
using HeroesVLobby.IoC;
using HeroesVLobby.Managers;
using HeroesVLobby.Sidebar;
using HeroesVLobby.Sidebar.SideBarElements;
using HeroesVLobby.Wrappers;
using System;
using System.Windows;
using System.Windows.Input;


namespace HeroesVLobby
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            var mainWindowStore = KernelHelper.Get<MainWindowStore>();
            DataContext = mainWindowStore;

            SideBarContainer.SetMenu(SideBar.Menu);

            ISideBarElement tab;

            if (ConnectionInformation.IsGameInitialized.Value is false)
            {
                tab = KernelHelper.Get<LobbyTab>();
            }
            else
            {
                tab = KernelHelper.Get<GameTab>();
            }
            
            SideBarManager.Navigate(tab);
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove throws unless the left button is down, so other buttons are ignored.
                DragMove();
            }
        }
        private void CloseWindowClick(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
        private void HideWindowClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Closing here and pressing the close button both call Shutdown, which is needed because
        /// startup sets explicit shutdown mode.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // The title bar's close button and Alt+F4 close only the window, so the application is
            // ended here as well.
            Application.Current.Shutdown();
        }
    }

    public class MainWindowStore
    {
        public Prop<object> CurrentView { get; set; }

        public MainWindowStore()
        {
            // CurrentView holds its default value, null, until something sets it.
            CurrentView = new Prop<object>();
        }
    }
}
