/*
 * States a VPN connection can be in, including a failure and missing setup.
 */
namespace HeroesVLobby.Enums
{
    public enum VpnConnectionStatus
    {
        Disconnected,
        Connecting,
        Connected,
        ConnectionError,
        IsNotConfigured
    }
}
