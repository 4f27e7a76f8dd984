/*
 * Lets the user drag this window with the left mouse button, minimize it, or shut down the whole
 * application. It also exposes a dependency property that reads true only while a drag is in
 * progress. Anything watching that property can react to the window being moved.
 */
using System.Windows;

namespace HeroesVLobby.Reconnection
{
    public partial class ReconnectionWindow : Window
    {
        public bool IsMouseDown
        {
            get => (bool)GetValue(IsMouseDownProperty);
            set => SetValue(IsMouseDownProperty, value);
        }

        /// <summary>
        /// Registered with a default of false, so the property reads false until the first
        /// left-button drag begins.
        /// </summary>
        public static readonly DependencyProperty IsMouseDownProperty =
            DependencyProperty.Register(nameof(IsMouseDown), typeof(bool), typeof(ReconnectionWindow), new PropertyMetadata(false));

        public ReconnectionWindow()
        {
            InitializeComponent();
        }

        private void OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws if the left button is not pressed, so other buttons do not drag.
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
            {
                return;
            }

            // DragMove returns only once the button is released, so this value stays true for the
            // whole drag and is cleared right after it.
            IsMouseDown = true;
            DragMove();
            IsMouseDown = false;
        }

        private void CloseWindowClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Ends the entire application, not just this window.
            Application.Current.Shutdown();
        }

        private void HideWindowClick(object sender, System.Windows.RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
    }
}
