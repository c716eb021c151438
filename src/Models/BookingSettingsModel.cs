/*
 * Holds booking settings for data binding: two customer-portal visibility flags and two integer
 * values, each exposed as a change-notifying property.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ElroTor.Models
{
    public partial class BookingSettingsModel : ObservableObject
    {
        [ObservableProperty]
        private bool showInstructorCustomersPortal;

        [ObservableProperty]
        private bool showCapacityCustomersPortal;

        [ObservableProperty]
        private int daysAheadBooking;

        [ObservableProperty]
        private int hoursBeforeBooking;
    }
}
