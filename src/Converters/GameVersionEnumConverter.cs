/*
 * Converts between GameVersion values and the display labels shown in the UI, in both directions,
 * for WPF bindings. The constructor fills a label-to-version table, taking each label from
 * KernelHelper.BinConfig plus one fixed label for GameVersion.None. It then builds the reverse
 * table from that first table, so the two lookups always agree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Enums;
using HeroesVLobby.Configs;
using HeroesVLobby.IoC;

namespace HeroesVLobby.Converters
{
    public class GameVersionEnumConverter : IValueConverter
    {
        /// <summary>
        /// Dictionary.Add throws ArgumentException if two versions get the same display label, so
        /// configured labels must differ from each other and from the fixed None label.
        /// </summary>
        private readonly Dictionary<string, GameVersion> versionsByName = new();
        private readonly Dictionary<GameVersion, string> nameByVersions;
        public GameVersionEnumConverter()
        {
            versionsByName.Add(KernelHelper.BinConfig.GetDisplayVersion(GameVersion.HOMMV), GameVersion.HOMMV);
            versionsByName.Add(KernelHelper.BinConfig.GetDisplayVersion(GameVersion.HOTA), GameVersion.HOTA);
            versionsByName.Add(KernelHelper.BinConfig.GetDisplayVersion(GameVersion.WOG), GameVersion.WOG);
            versionsByName.Add(KernelHelper.BinConfig.GetDisplayVersion(GameVersion.LODX), GameVersion.LODX);
            versionsByName.Add(KernelHelper.BinConfig.GetDisplayVersion(GameVersion.W3HOTA), GameVersion.W3HOTA);
            versionsByName.Add(KernelHelper.BinConfig.GetDisplayVersion(GameVersion.W3HD), GameVersion.W3HD);
            versionsByName.Add(KernelHelper.BinConfig.GetDisplayVersion(GameVersion.UNB), GameVersion.UNB);
            versionsByName.Add(KernelHelper.BinConfig.GetDisplayVersion(GameVersion.S530), GameVersion.S530);
            versionsByName.Add("Пользовательский клиент", GameVersion.None);
            // Each enum value is added only once above, so inverting the table produces no
            // duplicate keys.
            nameByVersions = versionsByName.ToDictionary(e => e.Value, e => e.Key);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not GameVersion e)
			{
                return null;
			}

            return nameByVersions.GetValueOrDefault(e);
		}

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not string s)
            {
                return null;
            }

            return versionsByName.GetValueOrDefault(s);
        }
    }
}
