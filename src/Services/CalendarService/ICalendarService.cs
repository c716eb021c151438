/*
 * Nested calendar contract: add an event, get a string for an event matching a title and times,
 * delete by id with a success flag.
 */
using System;
using System.Threading.Tasks;

namespace ElroTor.Services.CalendarService
{
    internal interface ICalendarService
    {
        public interface ICalendar
        {
            Task AddEventToCalendar(DateTime startDate, DateTime endDate, string title, string description, string location, bool showErrorPermission = false);
            Task<string> EventExists(string title, DateTime startDate, DateTime endDate);
            Task<bool> DeleteEvent(string eventId);
        }
    }
}
