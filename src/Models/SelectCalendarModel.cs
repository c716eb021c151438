/*
 * Holds a calendar's name and numeric id as observable properties that notify bound views when
 * changed.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ElroTor.Models
{
    public partial class SelectCalendarModel : ObservableObject
    {
        [ObservableProperty]
        string name;

        [ObservableProperty]
        long calendarId;

        /// <summary>
        /// Select Calendar
        /// </summary>
        /// <param name="name">Calendar Name</param>
        /// <param name="calendarId">Calendar Id</param>
        public SelectCalendarModel(string name, long calendarId)
        {
            // Assigning through the generated properties rather than the fields raises change
            // notifications.
            Name = name;
            CalendarId = calendarId;
        }
    }
}
