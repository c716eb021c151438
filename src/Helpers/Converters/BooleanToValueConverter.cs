using System.Globalization;

namespace ElroTor.Helpers.Converters;

/// <summary>Parameter "a,b": gives a for true and b for false.</summary>
public class BooleanToValueConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
		(parameter as string)?.Split(',') is [var yes, var no] ? (value is true ? yes : no).Trim() : value;

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
