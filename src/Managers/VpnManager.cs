/*
 * Keeps the named VPN connection up with one long-running worker and publishes its state through
 * ConnectionInformation.VpnConnectionStatus. The worker connects, waits five seconds, then checks
 * every minute while connected and reconnects every five seconds while not. Open, Close and the
 * worker's reconnect step share one semaphore, so a reconnect cannot interleave with opening or
 * closing. Open and Close do nothing when the VPN is disabled in the app config, and only set the
 * not-configured status when it is not configured.
 */
using HeroesVLobby.Enums;
using HeroesVLobby.IoC;
using HeroesVLobby.Cmd;
using Serilog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace HeroesVLobby.Managers
{
    public class VpnManager : IVpnManager, IDisposable
    {
        private readonly IVpnConnector vpnConnector;
        /// <summary>
        /// A count of one lets a single holder in at a time: Open, Close, or the worker's reconnect
        /// step.
        /// </summary>
        private readonly SemaphoreSlim semaphoreSlim = new(1);

        private readonly string connectionName = VpnConnector.UniverseConnectionName;
        /// <summary>
        /// The current worker's source, or null after Close.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public VpnManager(IVpnConnector vpnConnector)
        {
            this.vpnConnector = vpnConnector;
        }

        public async Task OpenVpnConnection()
        {
            if (KernelHelper.AppConfig.IsVpnDisabled)
            {
                return;
            }

            if (!KernelHelper.BinConfig.IsVpnConfigured)
            {
                ConnectionInformation.VpnConnectionStatus.Value = VpnConnectionStatus.IsNotConfigured;
                return;
            }

            await semaphoreSlim.WaitAsync();

            try
            {
                // Cancelling the old worker before starting another leaves at most one loop
                // polling the connection.
                cancellationTokenSource?.Cancel();
                cancellationTokenSource = new CancellationTokenSource();

                // Awaiting StartNew with an async lambda ends when the worker reaches its first
                // await, so the semaphore is released while the worker runs and its reconnect step
                // can take it later.
                await Task.Factory.StartNew(() => VpnConnectionWorker(cancellationTokenSource.Token), TaskCreationOptions.LongRunning);
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task CloseVpnConnection()
        {
            if (KernelHelper.AppConfig.IsVpnDisabled)
            {
                return;
            }

            if (!KernelHelper.BinConfig.IsVpnConfigured)
            {
                ConnectionInformation.VpnConnectionStatus.Value = VpnConnectionStatus.IsNotConfigured;
                return;
            }

            await semaphoreSlim.WaitAsync();

            try
            {
                cancellationTokenSource?.Cancel();
                // Null makes a later Open skip the cancel.
                cancellationTokenSource = null;

                ConnectionInformation.VpnConnectionStatus.Value = VpnConnectionStatus.Disconnected;
                vpnConnector.Disconnect(connectionName);
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public void Dispose()
        {
            if (KernelHelper.AppConfig.IsVpnDisabled)
            {
                return;
            }

            // Runs only when the VPN is enabled, whether or not it is configured.
            vpnConnector.StopWindowsService();
        }
        private async Task VpnConnectionWorker(CancellationToken cancellationToken)
        {
            try
            {
                ConnectionInformation.VpnConnectionStatus.Value = VpnConnectionStatus.Connecting;

                await vpnConnector.Connect(connectionName);
                // A cancelled delay throws, which ends the worker through the catch; since the
                // token is cancelled, the finally block leaves the status set by Open or Close.
                await Task.Delay(TimeSpan.FromSeconds(5), cancellationToken);

                while (!cancellationToken.IsCancellationRequested)
                {
                    if (await vpnConnector.IsConnected(connectionName))
                    {
                        ConnectionInformation.VpnConnectionStatus.Value = VpnConnectionStatus.Connected;
                        await Task.Delay(TimeSpan.FromMinutes(1), cancellationToken);
                    }
                    else
                    {
                        // This WaitAsync throws if the token is cancelled while waiting, so a
                        // worker that Close has stopped does not reconnect.
                        await semaphoreSlim.WaitAsync(cancellationToken);

                        try
                        {
                            // Open and Close cancel this token while holding the semaphore, so it
                            // is checked again once this worker has it.
                            if (cancellationToken.IsCancellationRequested)
                            {
                                return;
                            }

                            ConnectionInformation.VpnConnectionStatus.Value = VpnConnectionStatus.Connecting;
                            await vpnConnector.Connect(connectionName);
                        }
                        finally
                        {
                            semaphoreSlim.Release();
                        }

                        await Task.Delay(TimeSpan.FromSeconds(5), cancellationToken);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Ошибка при подключении к VPN");
            }
            finally
            {
                // ConnectionError is set only when the worker ended on its own, such as by a
                // failed Connect or IsConnected.
                if (!cancellationToken.IsCancellationRequested)
                {
                    ConnectionInformation.VpnConnectionStatus.Value = VpnConnectionStatus.ConnectionError;
                }
            }
        }
    }
}
