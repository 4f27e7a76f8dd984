/*
 * Code-behind for a WPF user control with no logic beyond construction.
 */
using System.Windows.Controls;

namespace HeroesVLobby.GameWindow.DraftPages.PreBargaining
{
    public partial class PreBargainingView : UserControl
    {
        public PreBargainingView()
        {
            // Builds the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
