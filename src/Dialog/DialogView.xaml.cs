/*
 * Implements INativeDialog as a modal window. A Warn, Error or Info call fills the title, a
 * colored kind label, the text and the buttons, and it must come before DialogResult, which shows
 * the window and returns the button pressed.
 */
using System.Windows;
using System.Windows.Media;
using HeroesVLobby.Dialog.Enums;

namespace HeroesVLobby.Dialog
{
    /// <summary>
    /// The window behind every DialogManager call. Closing it without a button gives None.
    /// </summary>
    public partial class DialogView : Window, INativeDialog
    {
        private NativeDialogResult result = NativeDialogResult.None;

        public DialogView()
        {
            InitializeComponent();
        }

        public void Warn(string title, string description, NativeDialogButtons buttons)
            => Fill("Предупреждение", Brushes.DarkOrange, title, description, buttons);

        public void Error(string title, string description, NativeDialogButtons buttons)
            => Fill("Ошибка", Brushes.Firebrick, title, description, buttons);

        public void Info(string title, string description, NativeDialogButtons buttons)
            => Fill("Информация", Brushes.SteelBlue, title, description, buttons);

        /// <summary>
        /// The new modifier hides Window's DialogResult property with a method of the same name;
        /// ShowDialog blocks until a handler or the user closes the window, and the stored result
        /// is returned only then.
        /// </summary>
        public new NativeDialogResult DialogResult()
        {
            ShowDialog();
            return result;
        }

        private void Fill(string kind, Brush kindBrush, string title, string description, NativeDialogButtons buttons)
        {
            Title = title;
            KindText.Text = $"{kind}: {title}";
            KindText.Foreground = kindBrush;
            DescriptionText.Text = description;
            // Buttons is a flags value: Accept | Reject shows both, and zero shows neither, which
            // leaves only the window's own close and so gives None.
            AcceptButton.Visibility = buttons.HasFlag(NativeDialogButtons.Accept) ? Visibility.Visible : Visibility.Collapsed;
            RejectButton.Visibility = buttons.HasFlag(NativeDialogButtons.Reject) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void AcceptButton_OnClick(object sender, RoutedEventArgs e)
        {
            result = NativeDialogResult.Accept;
            Close();
        }

        private void RejectButton_OnClick(object sender, RoutedEventArgs e)
        {
            result = NativeDialogResult.Reject;
            Close();
        }
    }
}
