/*
 * Opens and closes the VPN connection, and is disposable, so it can sit in a using block.
 */
using System;
using System.Threading.Tasks;

namespace HeroesVLobby.Managers
{
    public interface IVpnManager : IDisposable
    {
        Task OpenVpnConnection();

        Task CloseVpnConnection();
    }
}
