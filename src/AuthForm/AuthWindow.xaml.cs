using System;
using System.Linq;
using System.Windows;
using HeroesVLobby.AuthForm.Stores;
using HeroesVLobby.IoC;

namespace HeroesVLobby.AuthForm
{
    public partial class AuthWindow : Window
    {
        public AuthWindow()
        {
            InitializeComponent();
            DataContext = KernelHelper.Get<AuthStore>();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // The shutdown mode is explicit, so closing this window before the main window is shown
            // ends the application here.
            if (!Application.Current.Windows.OfType<MainWindow>().Any(window => window.IsVisible))
            {
                Application.Current.Shutdown();
            }
        }
    }
}
