/*
 * A plain settings holder of one server URL and four switches; each switch is false unless the
 * file sets it.
 */
namespace HeroesVLobby.Configs
{
    /// <summary>
    /// Read from appsettings.json at start.
    /// </summary>
    public class AppConfig
    {
        public string ServerUrl { get; set; }

        public bool IsMultiInstancesEnabled { get; set; }

        public bool IsUpdateDisabled { get; set; }

        public bool IsSelfUpdateDisabled { get; set; }

        public bool IsVpnDisabled { get; set; }
    }
}
