using System.Windows.Controls;
using System.Windows.Input;

namespace HeroesVLobby.CustomWidgets
{
    /// <summary>
    /// A control that reports a left-button click through OnClickEvent.
    /// </summary>
    public class ClickableControl : UserControl
    {
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            OnClickEvent();
        }

        protected virtual void OnClickEvent()
        {
        }
    }
}
