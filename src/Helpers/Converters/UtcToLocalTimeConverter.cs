using System.Globalization;

namespace ElroTor.Helpers.Converters;

/// <summary>Shows a UTC time in the gym's local time (and back).</summary>
public class UtcToLocalTimeConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
		value is DateTime date ? UtcToLocalTime.GetLocal(date) : value;

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
		value is DateTime date ? UtcToLocalTime.GetUtc(date) : value;
}
