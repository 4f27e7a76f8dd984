/*
 * Drives a VPN connection by name (connect, disconnect, configure and check it) and can also stop
 * a Windows service.
 */
using System.Threading.Tasks;

namespace HeroesVLobby.Cmd
{
    public interface IVpnConnector
    {
        Task Connect(string vpnConnectionName);

        Task Disconnect(string vpnConnectionName);

        Task<bool> Configure(string vpnConnectionName);

        void StopWindowsService();

        Task<bool> IsConnected(string vpnConnectionName);
    }
}
