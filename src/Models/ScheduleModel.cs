using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using global::ElroTor.Models;
using System.Collections.ObjectModel;

namespace ElroTor.Models
{
    /// <summary>
    /// Class to process Schedule
    /// </summary>
    public partial class ScheduleModel : ObservableObject
    {
        /// <summary>
        /// Constructor to Schedule
        /// </summary>
        /// <param name="date">Select Date</param>
        /// <param name="reservations">Lis of reservations</param>
        public ScheduleModel(DateTime date, List<ReservationModel> reservations)
        {
            // An empty list leaves Reservations null, not an empty collection.
            if (reservations.Any())
            {
                // Sorted ascending by time; equal times keep their input order.
                Reservations = reservations.OrderBy(x => x.Date).ToObservableCollection();
            }
            // Set via the property so Hour gets filled; default(DateTime) raises no change and
            // leaves Hour null.
            Date = date;
        }

        /// <summary>
        /// Select Date
        /// </summary>
        [ObservableProperty]
        DateTime date;

        /// <summary>
        /// Time from Date
        /// </summary>
        [ObservableProperty]
        string hour;

        /// <summary>
        /// Reservations for the date
        /// </summary>
        [ObservableProperty]
        ObservableCollection<ReservationModel> reservations;

        /// <summary>
        /// Get Time Format short
        /// </summary>
        /// <param name="value"></param>
        partial void OnDateChanged(DateTime value)
        {
            // Short time in the current culture, e.g. 14:30 shows as "2:30 PM" under en-US.
            Hour = value.ToString("t");
        }
    }
}
