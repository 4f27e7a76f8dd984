/*
 * Handles dragging the window with the left mouse button, minimizing it and closing the
 * application. It exposes a dependency property that is true only during a drag, so other code can
 * tell when the window is being moved.
 */
using System.Windows;

namespace HeroesVLobby.SelfUpdate
{
    public partial class UpdateWindow : Window
    {
        public bool IsMouseDown
        {
            get => (bool)GetValue(IsMouseDownProperty);
            set => SetValue(IsMouseDownProperty, value);
        }

        /// <summary>
        /// Starts as false and becomes true only inside a left-button drag.
        /// </summary>
        public static readonly DependencyProperty IsMouseDownProperty =
            DependencyProperty.Register(nameof(IsMouseDown), typeof(bool), typeof(UpdateWindow), new PropertyMetadata(false));

        public UpdateWindow()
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

            // Set before the drag call and cleared after it, so the value is true for as long as
            // the button is held.
            IsMouseDown = true;
            // DragMove blocks until the mouse button is released.
            DragMove();
            IsMouseDown = false;
        }

        private void CloseWindowClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Shuts down the whole application rather than only closing this window.
            Application.Current.Shutdown();
        }

        private void HideWindowClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only minimizes the window, so the window and application keep running.
            WindowState = WindowState.Minimized;
        }
    }
}
