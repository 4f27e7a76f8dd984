/*
 * Plain data for one chat entry: sender name, preformatted time text, message and display brush.
 */
using System.Windows.Media;

namespace HeroesVLobby.Models;

public class ChatItemModel
{
    public string UserName { get; set; }
    
    public string DateTime { get; set; }
    
    public string Message { get; set; }
    
    public SolidColorBrush Color { get; set; }
}
