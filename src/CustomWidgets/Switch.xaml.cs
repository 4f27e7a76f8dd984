/*
 * A clickable switch that flips its IsActive flag on each click and reports the new state to an
 * optional callback.
 */
using System;
using System.Windows;

namespace HeroesVLobby.CustomWidgets
{
    /// <summary>
    /// Interaction logic for Switch.xaml
    /// </summary>
    public partial class Switch
    {
        private readonly Action<bool> onClickAction;
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(Switch), new PropertyMetadata(false));

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public Switch(Action<bool> onClickAction = null)
        {
            this.onClickAction = onClickAction;
            InitializeComponent();
        }

        /// <summary>
        /// The base handler runs first and then the flag flips, so the callback receives the new
        /// state: true after the first click from the default false.
        /// </summary>
        protected override void OnClickEvent()
        {
            base.OnClickEvent();
            IsActive = !IsActive;
            onClickAction?.Invoke(IsActive);
        }
    }
}
