/*
 * Runs the application's startup and shutdown. OnStartup may end other copies of the process, sets
 * up file logging, installs a root certificate once and binds a gRPC connection manager in the
 * container. SelfUpdate can then end startup with a restart. Otherwise the configuration is
 * validated, and a saved auth token leads to a connection and MainWindow. AuthWindow is shown when
 * there is no token or the connection fails. OnExit later reads the same bound manager to
 * disconnect it.
 */
using HeroesVLobby.AuthForm;
using HeroesVLobby.Configs;
using HeroesVLobby.Dialog;
using HeroesVLobby.Dialog.Enums;
using HeroesVLobby.Helpers;
using HeroesVLobby.IoC;
using HeroesVLobby.Managers;
using HeroesVLobby.SelfUpdate;
using Serilog;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;


namespace HeroesVLobby
{
    public partial class App : Application
    {
        protected override async void OnStartup(StartupEventArgs e)
        {
            try
            {
                // Unless multiple instances are enabled, the other processes with this name are
                // ended and this one is kept.
                if (!KernelHelper.AppConfig.IsMultiInstancesEnabled)
                {
                    CheckForRunningInstances();
                }

                base.OnStartup(e);

                // This is set before any window opens. Under the default last-window mode, closing
                // UpdateWindow while it is the only window would end the application before
                // MainWindow or AuthWindow appears.
                ShutdownMode = ShutdownMode.OnExplicitShutdown;

                LoggerConfiguration();

                var binConfig = KernelHelper.Get<BinConfig>();
                // The flag is saved only after a successful install, so a failed install is tried
                // again on the next start.
                if (!binConfig.IsCertificateInstalled)
                {
                    if (await KernelHelper.Get<Cmd.ICertificateInstaller>().InstallCertificate("Root", "rootCA.crt"))
                    {
                        binConfig.IsCertificateInstalled = true;
                        KernelHelper.SaveBinConfig();
                    }
                }

                var grpcManager = new GrpcConnectionManager(Application.Current.Dispatcher);
                // The manager is bound before the self-update so that OnExit, which runs on the
                // shutdown a restart triggers, can find it.
                KernelHelper.Bind(grpcManager);

                // A restart shuts this process down, so startup goes no further.
                if (await SelfUpdate())
                {
                    return;
                }
                
                ConfigValidator.ValidateConfig();

                // An empty or whitespace-only token counts as no saved login.
                if (!String.IsNullOrWhiteSpace(KernelHelper.Get<UserSettings>().AuthToken))
                {
                    try
                    {
                        await grpcManager.Connect();

                        KernelHelper.Get<MainWindow>().Show();
                    }
                    catch(Exception ex)
                    {
                        DialogManager.Error("Произошла ошибка при попытке войти в аккаунт", ex.Message, NativeDialogButtons.Accept);
                        KernelHelper.Get<AuthWindow>().Show();
                    }
                }
                else
                {
                    KernelHelper.Get<AuthWindow>().Show();
                }
            }
            catch (Exception ex)
            {
                // The stack trace is added to the message, and the exception is thrown again after
                // the dialog call so startup still fails.
                DialogManager.Error("Ошибка при запуске приложения", ex.Message + "   " + ex.StackTrace, NativeDialogButtons.Accept);
                throw;
            }
        }

        static void LoggerConfiguration()
        {
            var logConfiguration = new LoggerConfiguration();

            // The file name holds the UTC date as "dd MMM yyyy", with the month abbreviated by the
            // current culture, which gives one file per day. Each file is capped at 1024 × 1024 ×
            // 1024 bytes (1 GiB), and every level from Verbose up is written.
            var now = DateTime.UtcNow.Date;
            string myDate = now.ToString("dd MMM yyyy");

            string filePath = Directory.GetCurrentDirectory() + "/Logs/HeroesVLobby--" + myDate + ".txt";

            logConfiguration.WriteTo.File(filePath,
                Serilog.Events.LogEventLevel.Verbose,
                "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                null,
                1024L * 1024 * 1024);

            Log.Logger = logConfiguration.CreateLogger();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // OnExit is synchronous, so it blocks until the disconnect finishes before the VPN
            // manager is disposed.
            KernelHelper.Get<GrpcConnectionManager>().Disconnect().GetAwaiter().GetResult();
            KernelHelper.Get<IVpnManager>().Dispose();

            base.OnExit(e);
        }

        static void Restart()
        {
            // This starts the executable that sits beside the assembly, found by swapping ".dll"
            // for ".exe" in its path. The current application is then shut down.
            Process.Start(typeof(UpdateWindow).Assembly.Location.Replace(".dll", ".exe"));
            Application.Current.Shutdown();
        }

        async Task<bool> SelfUpdate()
        {
            if(KernelHelper.AppConfig.IsUpdateDisabled)
            {
                return false;
            }

            var viewModel = new UpdateViewModel();
            var view = new UpdateWindow() { DataContext = viewModel };

            view.Show();

            var restart = await SelfUpdater.Exec(viewModel);
            view.Close();

            if (restart)
            {
                Restart();
            }

            return restart;
        }

        private void CheckForRunningInstances()
        {
            try
            {
                var currentProcess = Process.GetCurrentProcess();
                var processName = currentProcess.ProcessName;
                var processId = currentProcess.Id;


                // Only this process is excluded by id, so every other process with the same name
                // is ended. A failure is shown in a dialog, and startup continues.
                var processes = Process.GetProcessesByName(processName)
                    .Where(p => p.Id != processId)
                    .ToArray();

                foreach (var process in processes)
                {
                    process.Kill();
                }
            }
            catch (Exception ex)
            {
                DialogManager.Error("Ошибка при остановке процесса приложения", ex.Message, NativeDialogButtons.Accept);
            }
        }
    }
}
