namespace ElroTor.Services.CalendarService
{
    /// <summary>
    /// Result of CalendarService.AddEventToCalendar, returned cast to int. ExplorEventViewModel
    /// switches on these values, so they must stay in this order.
    /// </summary>
    public enum AddToCalendarResponse
    {
        Added = 0,
        AlreadyExists = 1,
        UnknownError = 2,
        NoCalendar = 3,
        NoPermission = 4
    }
}
