/*
 * Maps MapVersion values to fixed display labels and back for WPF bindings. The constructor fills
 * a label-to-version table by hand and inverts it once, so Convert and ConvertBack read two tables
 * that hold the same pairs. For example, MapVersion.Nova converts to "Nova", and "Nova" converts
 * back to MapVersion.Nova.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Enums;

namespace HeroesVLobby.Converters
{
    public class MapVersionEnumConverter : IValueConverter
    {
        /// <summary>
        /// Keys use the default ordinal, case-sensitive comparer, so ConvertBack matches only the
        /// exact label text: "nova" finds nothing.
        /// </summary>
        private readonly Dictionary<string, MapVersion> versionsByName = new();
        private readonly Dictionary<MapVersion, string> nameByVersions;
        public MapVersionEnumConverter()
        {
            // Adding the same label twice throws ArgumentException when the converter is built, so
            // each new map needs a unique label.
            versionsByName.Add("Любой", MapVersion.Any);
            versionsByName.Add("Любой (1 vs 1)", MapVersion.Any_1vs1);
            versionsByName.Add("Любой (1 vs 1 vs 1)", MapVersion.Any_1vs1vs1);
            versionsByName.Add("Любой (2 vs 2)", MapVersion.Any_2vs2);
            versionsByName.Add("Miniverse", MapVersion.Miniverse);
            versionsByName.Add("Nebula", MapVersion.Nebula);
            versionsByName.Add("Pulsar", MapVersion.Pulsar);
            versionsByName.Add("Lyra", MapVersion.Lyra);
            versionsByName.Add("Nova", MapVersion.Nova);
            versionsByName.Add("Universe", MapVersion.Universe);
            versionsByName.Add("Flux", MapVersion.Flux);
            versionsByName.Add("Universe Contact", MapVersion.UniverseContact);
            versionsByName.Add("Eclipse", MapVersion.Eclipse);
            versionsByName.Add("Axis", MapVersion.Axis);
            versionsByName.Add("Union (2 vs 2)", MapVersion.Union_2vs2);
            versionsByName.Add("Galaxy (2 vs 2)", MapVersion.Galaxy_2vs2);
            versionsByName.Add("Galaxy FFA (1 vs 1)", MapVersion.Galaxy_FFA_2P);
            versionsByName.Add("Galaxy FFA (1 vs 1 vs 1)", MapVersion.Galaxy_FFA_3P);
            versionsByName.Add("Galaxy FFA (2 vs 2)", MapVersion.Galaxy_FFA_4P);
            versionsByName.Add("Wormhole (2 vs 2)", MapVersion.Wormhole_2vs2);
            versionsByName.Add("Triad (1 vs 1 vs 1)", MapVersion.Triad_1vs1vs1);
            versionsByName.Add("Triad (1 vs 1)", MapVersion.Triad_1vs1);
            versionsByName.Add("Solar (1 vs 1 vs 1)", MapVersion.Solar_1vs1vs1);
            versionsByName.Add("Solar (1 vs 1)", MapVersion.Solar_1vs1);
            versionsByName.Add("Infinity", MapVersion.Infinity);
            versionsByName.Add("Hydras", MapVersion.Hydras);
            versionsByName.Add("Plasma", MapVersion.Plasma);
            versionsByName.Add("Crown", MapVersion.Crown);
            versionsByName.Add("JebusV5", MapVersion.JebusV5);
            versionsByName.Add("Lethos", MapVersion.Lethos);
            versionsByName.Add("M3", MapVersion.M3);
            versionsByName.Add("Mask", MapVersion.Mask);
            versionsByName.Add("Maze", MapVersion.Maze);
            versionsByName.Add("Rainbow", MapVersion.Rainbow);
            versionsByName.Add("Spider", MapVersion.Spider);
            versionsByName.Add("Sun", MapVersion.Sun);
            versionsByName.Add("Spiral4P", MapVersion.Spiral4P);
            versionsByName.Add("Tie4P", MapVersion.Tie4P);
            // ToDictionary throws if two labels point to the same MapVersion, so each map value
            // may appear only once above.
            nameByVersions = versionsByName.ToDictionary(e => e.Value, e => e.Key);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a MapVersion, including null, gives null.
            if (value is not MapVersion e)
            {
                return null;
            }

            // A MapVersion that has no entry in the table above converts to null.
            return nameByVersions.GetValueOrDefault(e);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not string s)
            {
                return null;
            }

            // An unknown label returns default(MapVersion), the enum's zero value, boxed, not
            // null.
            return versionsByName.GetValueOrDefault(s);
        }
    }
}
