/*
 * A sidebar button whose click passes its data context, taken as an ISideBarElement, to
 * SideBarManager.Navigate.
 */
using HeroesVLobby.Sidebar.SideBarElements;
using System;
using System.Windows;
using System.Windows.Controls;

namespace HeroesVLobby.Sidebar
{ 
    /// <summary>
    /// Логика взаимодействия для SideBarElement.xaml
    /// </summary>
    public partial class SideBarElement : UserControl
    {
        /// <summary>
        /// A null DataContext gives null, which Navigate ignores; a non-null context of another
        /// type makes the cast throw.
        /// </summary>
        public ISideBarElement Model => (ISideBarElement)DataContext;

        public SideBarElement()
        {
            InitializeComponent();
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            SideBarManager.Navigate(Model);
        }
    }
}
