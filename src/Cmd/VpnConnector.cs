/*
 * Controls a VPN client through short hidden PowerShell sessions and a long-lived command tool
 * process kept in cmd. On its first call, Connect prepares the machine: it stops other VPN
 * services, creates or reconfigures and starts the client service, and launches the tool. It then
 * sends AccountConnect, and later calls only send that command. Configure runs the VPN manager
 * alongside a connect attempt and polls IsConnected, which reads the tool's account list through
 * PowerShell.
 */
using HeroesVLobby.Extensions;
using HeroesVLobby.Helpers;
using Serilog;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace HeroesVLobby.Cmd
{
    /// <summary>
    /// Drives the VPN client's command tool through its stdin. The cmd field stays null until the
    /// first Connect, and Configure ends the tool and clears it again when done.
    /// </summary>
    public class VpnConnector : IVpnConnector
    {
        Process? cmd = null;
        public const string RtaConnectionName = "X_RTA_Server";
        public const string UniverseConnectionName = "Heroes_V_Lobby_Server";
        const string softEtherServiceName = "HommV_VPN_Client";

        public async Task Connect(string vpnConnectionName)
        {
            if (cmd == null)
            {
                await StopOtherVpnServices();
                await StartWindowsService();
                await InitializeVpnCmd();
            }

            var command = $"AccountConnect {vpnConnectionName}";
            Log.Information("CMD input: " + command);
            await cmd.StandardInput.WriteLineAsync(command);
        }
        public async Task Disconnect(string vpnConnectionName)
        {
            // Before any Connect, or after Configure, there is no tool to address, so nothing is
            // sent.
            if(cmd is null)
            {
                return;
            }

            var command = $"AccountDisconnect {vpnConnectionName}";
            Log.Information("CMD input: " + command);
            await cmd.StandardInput.WriteLineAsync(command);
        }

        /// <summary>
        /// Starts the service, connects and polls for up to 60 s. It then ends the manager, stops
        /// the service and ends the tool, so the next Connect starts everything afresh.
        /// </summary>
        public async Task<bool> Configure(string vpnConnectionName)
        {
            await StartWindowsService();

            // This logged session stays open until the taskkill below ends the manager.
            var pws = ConfigurePowershellCmd();

            var command = $"\"{PathHelper.VpnManager}\"";
            Log.Information("PWS input: " + command);
            await pws.StandardInput.WriteLineAsync(command);

            // This replaces any running tool. Because cmd is then set, the Connect below skips its
            // setup and only sends AccountConnect.
            await InitializeVpnCmd();
            await Connect(vpnConnectionName);

            var tokenSource = new CancellationTokenSource();

            // Checks run back to back with no delay. A single IsConnected call can wait up to 10 s
            // per line read, so cancellation is only noticed between checks.
            Func<Task<bool>> checkConnection = async () =>
            {
                while (tokenSource.IsCancellationRequested == false)
                {
                    if (await IsConnected(vpnConnectionName))
                    {
                        return true;
                    }
                }

                return false;
            };

            // StartNew with an async lambda yields a Task<Task<bool>>. Awaiting it returns the
            // inner polling task once the lambda reaches its first await, not when polling ends.
            var checkConnectionTask = await Task.Factory.StartNew(checkConnection, tokenSource.Token);
            var timeoutTask = Task.Delay(TimeSpan.FromSeconds(60), tokenSource.Token);

            // Waits until polling reports a connection or 60 s pass, whichever comes first.
            await Task.WhenAny(checkConnectionTask, timeoutTask);

            command = $"taskkill /F /IM {PathHelper.VpnManagerName}";
            Log.Information("PWS input: " + command);
            await pws.StandardInput.WriteLineAsync(command);

            pws.Close();

            // Cancelling ends the delay and makes the polling loop stop after its current check.
            tokenSource.Cancel();

            bool result;

            // If polling has already finished, its result is used. Otherwise one more direct check
            // decides, as it does after a timeout.
            if (checkConnectionTask.IsCompleted)
            {
                result = checkConnectionTask.Result;
            }
            else
            {
                result = await IsConnected(vpnConnectionName);
            }

            // The service is stopped and the tool ended and cleared whatever the result.
            StopWindowsService();

            cmd.Kill();
            cmd = null;

            return result;
        }

        public void StopWindowsService()
        {
            // Runs without output logging; the command is written and the session closed.
            var pws = ConfigurePowershellCmd(false);

            var command = $"stop-service {softEtherServiceName}";
            Log.Information("PWS input: " + command);
            pws.StandardInput.WriteLine(command);

            pws.Close();
        }

        async Task InitializeVpnCmd()
        {
            // A tool an earlier Connect started is ended before it is replaced.
            cmd?.Kill();
            cmd = new Process();
            cmd.StartInfo.FileName = PathHelper.VpnCmdExe;
            cmd.StartInfo.RedirectStandardInput = true;
            cmd.StartInfo.RedirectStandardOutput = true;
            cmd.StartInfo.RedirectStandardError = true;
            cmd.StartInfo.CreateNoWindow = true;
            cmd.StartInfo.UseShellExecute = false;

            cmd.OutputDataReceived += (object sender, DataReceivedEventArgs e) =>
            {
                Log.Information("CMD OutputData: " + e.Data);
            };

            cmd.ErrorDataReceived += (object sender, DataReceivedEventArgs e) =>
            {
                Log.Information("CMD ErrorDataReceived: " + e.Data);
            };

            cmd.Start();
            cmd.BeginOutputReadLine();
            cmd.BeginErrorReadLine();

            // Two fixed input lines, "2" and an empty line, are sent right after the tool starts
            // and before any account command.
            var command = "2";
            Log.Information("CMD input: " + command);
            await cmd.StandardInput.WriteLineAsync(command);

            command = "";
            Log.Information("CMD input: " + command);
            await cmd.StandardInput.WriteLineAsync(command);
        }

        /// <summary>
        /// Starts a hidden PowerShell with all three streams redirected. With addLogging, output
        /// and error lines are read asynchronously into the log. Without it nothing reads them.
        /// IsConnected depends on this, because .NET does not allow a synchronous ReadLine on a
        /// stream that is already being read asynchronously.
        /// </summary>
        static Process ConfigurePowershellCmd(bool addLogging = true)
        {
            var cmd = new Process();
            cmd.StartInfo.FileName = "powershell.exe";
            cmd.StartInfo.RedirectStandardInput = true;
            cmd.StartInfo.RedirectStandardOutput = true;
            cmd.StartInfo.RedirectStandardError = true;
            cmd.StartInfo.CreateNoWindow = true;
            cmd.StartInfo.UseShellExecute = false;

            if (addLogging)
            {
                cmd.OutputDataReceived += (object sender, DataReceivedEventArgs e) =>
                {
                    Log.Information("PWS OutputData: " + e.Data);
                };

                cmd.ErrorDataReceived += (object sender, DataReceivedEventArgs e) =>
                {
                    Log.Information("PWS ErrorDataReceived: " + e.Data);
                };
            }

            cmd.Start();

            if (addLogging)
            {
                cmd.BeginErrorReadLine();
                cmd.BeginOutputReadLine();
            }

            return cmd;
        }

        public async Task<bool> IsConnected(string vpnConnectionName)
        {
            var cmd = ConfigurePowershellCmd(false);

            try
            {
                // Doubling single quotes keeps the name inside a PowerShell single-quoted string;
                // for example, a'b becomes 'a''b'.
                var pattern = "'" + vpnConnectionName?.Replace("'", "''") + "'";
                // select-string finds the account's line plus the one line after it, and findstr
                // keeps only the Status line of that pair.
                await cmd.StandardInput.WriteLineAsync($"vpncmd localhost /client /cmd accountlist | select-string {pattern} -context 0, 1 | findstr Status");

                // Reads at most 100 lines, each within 10 s. Lines without "status" are skipped.
                // End of output, a timeout or running out of lines each give false.
                for (var i = 0; i < 100; i++)
                {
                    string? line;
                    try
                    {
                        line = await cmd.StandardOutput.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(10));
                    }
                    catch (TimeoutException)
                    {
                        return false;
                    }

                    if (line is null)
                    {
                        return false;
                    }
                    // Lowercasing makes the matches case-insensitive. "connected" is tested before
                    // "offline".
                    line = line.ToLower();

                    if (line.Contains("status"))
                    {
                        if (line.Contains("connected"))
                        {
                            return true;
                        }
                        else if (line.Contains("offline"))
                        {
                            return false;
                        }
                    }
                }

                return false;
            }
            finally
            {
                // The session is closed on every exit path, including an exception from the read.
                cmd.Close();
            }
        }

        async Task StartWindowsService()
        {
            var pws = ConfigurePowershellCmd(false);

            var command = $"get-service {softEtherServiceName}";
            Log.Information("PWS input: " + command);
            await pws.StandardInput.WriteLineAsync(command);

            // An error from get-service is taken to mean the service does not exist yet.
            var hasError = await pws.HasError(2);

            pws.Close();
            pws = ConfigurePowershellCmd();

            if (hasError)
            {
                // Creates the service with manual startup, pointing it at the client executable
                // with /service.
                command = $"New-Service -Name {softEtherServiceName} -BinaryPathName \"{PathHelper.VpnClientExe} /service\" -StartupType Manual";
                Log.Information("PWS input: " + command);
                await pws.StandardInput.WriteLineAsync(command);
            }
            else
            {
                // For an existing service only the binary path is rewritten, so it follows the
                // current client location.
                command = $"sc.exe config {softEtherServiceName} binpath= \"{PathHelper.VpnClientExe} /service\"";
                Log.Information("PWS input: " + command);
                await pws.StandardInput.WriteLineAsync(command);
            }

            command = $"start-service {softEtherServiceName}";
            Log.Information("PWS input: " + command);
            await pws.StandardInput.WriteLineAsync(command);

            pws.Close();
        }

        async Task StopOtherVpnServices()
        {
            // Stops three other VPN services and disables a network adapter in one logged session,
            // before the client service is started.
            var pws = ConfigurePowershellCmd();

            var command = $"Stop-Service -Name \"Radmin VPN\"";
            Log.Information("PWS input: " + command);
            await pws.StandardInput.WriteLineAsync(command);

            command = $"Stop-Service -Name \"Radmin VPN Control Service\"";
            Log.Information("PWS input: " + command);
            await pws.StandardInput.WriteLineAsync(command);

            command = $"Stop-Service -Name \"SEVPNCLIENT\"";
            Log.Information("PWS input: " + command);
            await pws.StandardInput.WriteLineAsync(command);


            command = $"netsh interface set interface \"Radmin VPN\" admin=disabled";
            Log.Information("PWS input: " + command);
            await pws.StandardInput.WriteLineAsync(command);

            pws.Close();
        }
    }
}
