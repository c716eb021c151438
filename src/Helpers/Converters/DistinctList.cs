/*
 * Converter that, for a reservation list bound to an IEnumerable target, returns the reservations
 * with repeated titles removed; any other value or target passes through unchanged, and
 * ConvertBack always returns its input.
 */
using ElroTor.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ElroTor.Helpers.Converters
{
    internal class DistinctList : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only an exact IEnumerable target matches, and the result keeps the first reservation
            // of each title, so titles A, B, A give A, B.
            if (targetType == typeof(IEnumerable))
            {
                var data = value as List<ReservationModel>;
                if (data != null)
                {
                    return data.DistinctBy(x => x.Title);
                }
            }
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

    }
}
