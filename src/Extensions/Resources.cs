/*
 * Looks up WPF application resources by key and casts them. FindResource throws when the key is
 * missing, and the cast throws on a wrong type.
 */
using System.Windows;
using System.Windows.Media;

namespace HeroesVLobby.Extensions
{
    public static class Resources
    {
        public static ImageSource Icon(string iconName) => (ImageSource) Application.Current.FindResource(iconName);
        
        public static T Get<T>(string resourceName) => (T) Application.Current.FindResource(resourceName);
    }
}
