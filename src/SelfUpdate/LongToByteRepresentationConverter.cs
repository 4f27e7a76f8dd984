/*
 * One-way WPF binding converter that renders a long byte count as text through FormatBytes.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using HeroesVLobby.Extensions;

namespace HeroesVLobby.SelfUpdate;

public class LongToByteRepresentationConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return ((long)value!).FormatBytes();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Converting text back is not supported, so any two-way binding throws.
        throw new NotImplementedException();
    }
}
