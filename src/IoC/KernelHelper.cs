/*
 * Gives static access to one container built from HommNinjectModule and caches the three config
 * objects it resolves. The Save methods write those cached objects back to the files GetConfig
 * reads, so changes made to them are persisted. ChangeMainWindowView switches the main window's
 * view through the singleton store.
 */
using BinsServiceContracts;
using HeroesVLobby.AuthForm;
using HeroesVLobby.Configs;
using HeroesVLobby.GameWindow;
using HeroesVLobby.LobbyWindow;
using HeroesVLobby.Reconnection;
using HeroesVLobby.Settings;
using HeroesVLobby.Sidebar.SideBarElements;
using LobbyServiceContracts;
using Ninject;
using Ninject.Modules;
using Ninject.Planning.Bindings.Resolvers;
using System.IO;

namespace HeroesVLobby.IoC
{
    public static class KernelHelper
    {
        /// <summary>
        /// A static field initializer, so it runs before the static constructor body and the module
        /// is already loaded when the constructor resolves configs.
        /// </summary>
        private static readonly StandardKernel kernel = new StandardKernel(new HommNinjectModule());
        public static readonly UserSettings UserSettings;
        public static readonly BinConfig BinConfig;
        public static readonly AppConfig AppConfig;

        /// <summary>
        /// These are the same constant instances the container hands out, so changes made through
        /// either path land on one object.
        /// </summary>
        static KernelHelper()
        {
            UserSettings = Get<UserSettings>();
            BinConfig = Get<BinConfig>();
            AppConfig = Get<AppConfig>();
        }

        public static T Get<T>()
        {
            return kernel.Get<T>();
        }
        /// <summary>
        /// Adds a constant binding to the running kernel. It is only seen by resolves made after
        /// this call.
        /// </summary>
        public static void Bind<T>(T instance)
        {
            kernel.Bind<T>().ToConstant(instance);
        }
        /// <summary>
        /// Overwrites binConfig.json with indented JSON, the same relative file name the module
        /// reads at startup.
        /// </summary>
        public static void SaveBinConfig()
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(BinConfig, Newtonsoft.Json.Formatting.Indented);
            File.WriteAllText("binConfig.json", json);
        }
        public static void SaveUserSettings()
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(UserSettings, Newtonsoft.Json.Formatting.Indented);
            File.WriteAllText("userSettings.json", json);
        }

        /// <summary>
        /// The main window store is a singleton, so setting its current view changes what the one
        /// main window shows.
        /// </summary>
        public static void ChangeMainWindowView(object view)
        {
            var store = kernel.Get<MainWindowStore>();
            store.CurrentView.Value = view;
        }
    }
}
