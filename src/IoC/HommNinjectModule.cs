/*
 * Sets up the application's dependency container. Load first reads the server address from
 * appsettings.json and opens one gRPC channel over a keep-alive socket handler, and the lobby,
 * bins and auth clients all share it. It then registers the stores, windows, tabs and helper
 * services as one instance each. The three JSON config objects are registered as fixed instances,
 * so every consumer gets the same object that was read at load time. GetConfig does the file
 * reading and JSON parsing for those configs.
 */
using AuthContracts;
using BinsServiceContracts;
using HeroesVLobby.AuthForm;
using HeroesVLobby.AuthForm.Stores;
using HeroesVLobby.Configs;
using HeroesVLobby.Dialog;
using HeroesVLobby.GameWindow;
using HeroesVLobby.LobbyWindow;
using HeroesVLobby.Managers;
using HeroesVLobby.Reconnection;
using HeroesVLobby.Sidebar.SideBarElements;
using HeroesVLobby.Settings;
using HeroesVLobby.SelfUpdate;
using HeroesVLobby.Cmd;
using LobbyServiceContracts;
using Ninject.Modules;
using System.IO;
using System;
using System.Net.Http;
using System.Threading;
using Grpc.Net.Client;

namespace HeroesVLobby.IoC
{
    public class HommNinjectModule : NinjectModule
    {
        /// <summary>
        /// Runs when the module is passed to a kernel, so all three config files are read here,
        /// once, before anything is resolved.
        /// </summary>
        public override void Load()
        {
            var appConfig = GetConfig<AppConfig>("appsettings.json");

            // Keeps idle pooled connections open indefinitely and pings the server every 60
            // seconds even when no call is active. A connection whose ping is not acknowledged
            // within 30 seconds is dropped. The handler may also open extra HTTP/2 connections
            // once one connection's stream limit is reached.
            var socketsHandler = new SocketsHttpHandler
            {
                PooledConnectionIdleTimeout = Timeout.InfiniteTimeSpan,
                KeepAlivePingDelay = TimeSpan.FromSeconds(60),
                KeepAlivePingTimeout = TimeSpan.FromSeconds(30),
                EnableMultipleHttp2Connections = true,
                KeepAlivePingPolicy = HttpKeepAlivePingPolicy.Always
            };

            // Only one channel is created, and all three client bindings below capture it, so they
            // share its connections and keep-alive behaviour.
            GrpcChannel channel = GrpcChannel.ForAddress(appConfig.ServerUrl,
                            new GrpcChannelOptions { HttpHandler = socketsHandler });

            Bind<LobbyService.LobbyServiceClient>()
                .ToMethod(e =>
                new LobbyService.LobbyServiceClient(channel)).InSingletonScope();


            Bind<BinsService.BinsServiceClient>()
                .ToMethod(e =>
                new BinsService.BinsServiceClient(channel)).InSingletonScope();

            Bind<AuthService.AuthServiceClient>()
                .ToMethod(e =>
                new AuthService.AuthServiceClient(channel)
                ).InSingletonScope();

            // All of these are singletons, so state written through one consumer is seen by every
            // other consumer of the same type.
            Bind<GameWindowStore>().ToSelf().InSingletonScope();
            Bind<MainWindowStore>().ToSelf().InSingletonScope();
            Bind<LobbyWindowStore>().ToSelf().InSingletonScope();
            Bind<SettingsWindowStore>().ToSelf().InSingletonScope();
            Bind<AuthStore>().ToSelf().InSingletonScope();
            Bind<ModeSelector>().ToSelf().InSingletonScope();
            Bind<PathSelector>().ToSelf().InSingletonScope();

            Bind<IUpdateHelper>().To<UpdateHelper>().InSingletonScope();
            Bind<INativeDialogFactory>().To<UIDialogFactory>().InSingletonScope();
            Bind<ICertificateInstaller>().To<CertificateInstaller>().InSingletonScope();
            Bind<IVpnConnector>().To<VpnConnector>().InSingletonScope();
            Bind<IVpnManager>().To<VpnManager>().InSingletonScope();

            // ToConstant returns this exact instance on every resolve, which lets KernelHelper
            // change and save the same object.
            Bind<AppConfig>().ToConstant(appConfig);
            Bind<BinConfig>().ToConstant(GetConfig<BinConfig>("binConfig.json"));
            Bind<UserSettings>().ToConstant(GetConfig<UserSettings>("userSettings.json"));

            Bind<AuthWindow>().ToSelf().InSingletonScope();
            Bind<HeroesVLobby.MainWindow>().ToSelf().InSingletonScope();
            Bind<ReconnectionWindow>().ToSelf().InSingletonScope();

            Bind<SettingsTab>().ToSelf().InSingletonScope();
            Bind<LobbyTab>().ToSelf().InSingletonScope();
            Bind<GameTab>().ToSelf().InSingletonScope();
            Bind<SkillWheelTab>().ToSelf().InSingletonScope();


        }

        /// <summary>
        /// Paths are relative to the process working directory. A missing file makes ReadAllText
        /// throw, so Load fails.
        /// </summary>
        private static T GetConfig<T>(string fileName)
        {
            var json = File.ReadAllText(fileName);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }
    }
}
