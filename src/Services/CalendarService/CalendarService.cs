/*
 * Adds, looks up and deletes events in the Android calendar provider, asking for calendar read and
 * write permission before each of these. AddEventToCalendar loads the calendars the app may write
 * to, keeps or replaces the default calendar saved in Preferences, and calls EventExists to avoid
 * a duplicate before inserting. Its outcome is returned as an int cast from AddToCalendarResponse.
 * SelectCalendar reads the list filled by LoadCalendars, so LoadCalendars has to run first.
 * OpenSettings sends the user to the app's system settings, optionally after a confirming dialog.
 */
using Android.Content;
using System.Linq;
using Uri = Android.Net.Uri;
using System.Collections.ObjectModel;
using ElroTor.Models;
using Microsoft.Maui.Platform;
using ElroTor.Services;
using ElroTor.Views.PopUpViews;
using ElroTor.Helpers;

namespace ElroTor.Services.CalendarService
{

    public class CalendarService : ICalendarService
    {
        /// <summary>
        /// Null until LoadCalendars runs; each load swaps in a new collection.
        /// </summary>
        ObservableCollection<SelectCalendarModel> _calednars;

        public async Task<int> AddEventToCalendar(
           DateTime startDate,
           DateTime endDate,
           string title,
           string description,
           string location,
           bool showErrorPermission = false)
        {
            #region GetNeededPermission

            // Both permissions are needed; a refusal of either returns NoPermission before the
            // provider is touched.
            var permissionRead = await Permissions.RequestAsync<Permissions.CalendarRead>();
            if (permissionRead != PermissionStatus.Granted)
            {
                return (int)AddToCalendarResponse.NoPermission;
            }

            var permission = await Permissions.RequestAsync<Permissions.CalendarWrite>();
            if (permission != PermissionStatus.Granted)
            {
                return (int)AddToCalendarResponse.NoPermission;
            }

            #endregion

            try
            {
                LoadCalendars();
                // -99 marks "no calendar"; it survives only when no default is saved and no
                // writable calendar was loaded.
                int calendarId = -99;

                // -1 and an empty name mean no default has been saved.
                var savedId = Preferences.Get("DefaultCalendar", -1);
                var savedName = Preferences.Get("DefaultCalendarName", "");

                // A saved default is kept only if a loaded calendar matches both id and name. For
                // example, saved id 3 named "Work" while calendar 3 is now "Home" clears both
                // keys, so the branch below picks a new default.
                if (savedId != -1 && _calednars.FirstOrDefault(x => (int)x.CalendarId == savedId && x.Name == savedName)==null)
                {
                    Preferences.Set("DefaultCalendarName", "");
                    Preferences.Set("DefaultCalendar", -1);
                    savedId = -1;
                    savedName = "";
                }

                if (savedId == -1)
                {
                    // The first writable calendar becomes the new default and is saved, so later
                    // calls reuse it.
                    var secondaryCalendar = _calednars.FirstOrDefault();
                    if (secondaryCalendar != null)
                    {
                        Preferences.Set("DefaultCalendarName", secondaryCalendar.Name);
                        Preferences.Set("DefaultCalendar", (int)secondaryCalendar.CalendarId);
                        savedId = (int)secondaryCalendar.CalendarId;
                        savedName = secondaryCalendar.Name;
                        calendarId = savedId;
                    }
                }
                else
                {
                    calendarId = savedId;
                }

                if(calendarId== -99)
                {
                    return (int)AddToCalendarResponse.NoCalendar;
                }

                // The dates are still unconverted here because EventExists converts them itself;
                // converting before this call would shift them twice.
                var exisits = await EventExists(title, startDate, endDate);
                if (exisits == "none")
                {
                    // Converted to local time before the millisecond values are built.
                    startDate = UtcToLocalTime.GetLocal(startDate);
                    endDate = UtcToLocalTime.GetLocal(endDate);

                    ContentValues eventValues = new ContentValues();
                    eventValues.Put("calendar_id", calendarId);
                    eventValues.Put("title", title);
                    eventValues.Put("description", description);

                    // Only year through minute are passed, so seconds and milliseconds of the
                    // inputs are dropped.
                    eventValues.Put("dtstart", AppConstant.GetDateTimeMS(startDate.Year, startDate.Month, startDate.Day, startDate.Hour, startDate.Minute));
                    eventValues.Put("dtend", AppConstant.GetDateTimeMS(endDate.Year, endDate.Month, endDate.Day, endDate.Hour, endDate.Minute));

                    // Both start and end use the gym's time zone from Statics.GymInfo.
                    eventValues.Put("eventTimezone", Statics.GymInfo.TimeZoneId);
                    eventValues.Put("eventEndTimezone", Statics.GymInfo.TimeZoneId);
                   
                    eventValues.Put("eventLocation", location);


                    // The URI of the new row is not kept; a later DeleteEvent needs the id from
                    // EventExists.
                    Platform.CurrentActivity.ContentResolver.Insert(Android.Provider.CalendarContract.Events.ContentUri, eventValues);

                    return (int)AddToCalendarResponse.Added;
                }
                else
                {
                    return (int)AddToCalendarResponse.AlreadyExists;
                }
            }
            catch
            {
                // Any exception in the lookup or insert becomes UnknownError. The permission
                // requests sit outside the try, so their exceptions reach the caller.
                return (int)AddToCalendarResponse.UnknownError;
            }
        }
        /// <summary>
        /// Returns the id of the first matching event as a string. Missing permission, a null
        /// cursor and no match all return "none", so callers cannot tell them apart.
        /// </summary>
        public async Task<string> EventExists(
            string title,
            DateTime startDate,
            DateTime endDate)
        {
            var permissionRead = await Permissions.RequestAsync<Permissions.CalendarRead>();
            if (permissionRead != PermissionStatus.Granted)
            {
                return "none";
            }

            var permission = await Permissions.RequestAsync<Permissions.CalendarWrite>();
            if (permission != PermissionStatus.Granted)
            {
                return "none";
            }

            startDate = UtcToLocalTime.GetLocal(startDate);
            endDate = UtcToLocalTime.GetLocal(endDate);
            string[] eventsProjection = new string[] { "_id" };
            // The window is widened by one minute on each side. For 10:00 to 11:00, an event with
            // the same title that starts at 09:59 or later and ends at 11:01 or earlier counts as
            // a match, including one that only lies inside that range.
            long startTimeError = AppConstant.GetDateTimeMS(startDate.Year, startDate.Month, startDate.Day, startDate.Hour, startDate.Minute) - 1000 * 60;
            long endTimeError = AppConstant.GetDateTimeMS(endDate.Year, endDate.Month, endDate.Day, endDate.Hour, endDate.Minute) + 1000 * 60;

            // The ? placeholders bind the title and the two times as arguments in order.
            string eventsSelection = "title = ? AND dtstart >= ? AND dtend <= ?";
            string[] eventsSelectionArgs = new string[] { title, startTimeError.ToString(), endTimeError.ToString() };

            var calendarUri = Android.Provider.CalendarContract.Events.ContentUri;
            var cursor = Platform.CurrentActivity.ContentResolver.Query(calendarUri, eventsProjection, eventsSelection, eventsSelectionArgs, null);

            if (cursor != null)
            {
                // Only the first row is read, and the cursor is closed on both branches.
                if (cursor.MoveToFirst())
                {
                    var id = cursor.GetLong(0);
                    cursor.Close();
                    return id.ToString();
                }
                else
                {
                    cursor.Close();
                    return "none";
                }
            }
            else
                return "none";

        }
        public async Task<bool> DeleteEvent(string eventId)
        {
            bool eventSucessfullyRemoved = false;
            // A non-numeric id, such as "none" from EventExists, returns false without any
            // permission request.
            if (long.TryParse(eventId, out long eventIdLong))
            {
                var permissionRead = await Permissions.RequestAsync<Permissions.CalendarRead>();
                if (permissionRead != PermissionStatus.Granted)
                {
                    return false;
                }

                var permission = await Permissions.RequestAsync<Permissions.CalendarWrite>();
                if (permission != PermissionStatus.Granted)
                {
                    return false;
                }

                var eventUri = Android.Provider.CalendarContract.Events.ContentUri;
                // Appending the id yields the URI of that single event row.
                var eventUriWithAppendedId = Android.Content.ContentUris.WithAppendedId(eventUri, eventIdLong);

                // delete event
                int deleteEvent = Platform.CurrentActivity.ContentResolver.Delete(eventUriWithAppendedId, null, null);

                // True when the provider reports at least one deleted row.
                eventSucessfullyRemoved = deleteEvent > 0;

                return eventSucessfullyRemoved;
            }
            else
                return false;
        }


        /// <summary>
        /// Replaces _calednars with calendars whose access level is 500 or higher, the contributor
        /// level in CalendarContract and the lowest that allows adding events. Rows whose level is
        /// not numeric are skipped.
        /// </summary>
        void LoadCalendars()
        {
            _calednars = new ObservableCollection<SelectCalendarModel>();
            var calendarUri = Android.Provider.CalendarContract.Calendars.ContentUri;

            string[] calendarColumns = new string[] {
        Android.Provider.CalendarContract.Calendars.InterfaceConsts.Id,
        Android.Provider.CalendarContract.Calendars.InterfaceConsts.CalendarDisplayName,
        Android.Provider.CalendarContract.Calendars.InterfaceConsts.CalendarAccessLevel
    };

            // No selection is given, so every calendar is returned and the loop does the
            // filtering.
            var cursor = Android.App.Application.Context.ContentResolver.Query(calendarUri, calendarColumns, null, null, null);

            // An empty cursor skips the loop and leaves the collection empty.
            if (cursor.MoveToFirst())
            {
                do
                {
                    long calendarId = cursor.GetLong(cursor.GetColumnIndex(Android.Provider.CalendarContract.Calendars.InterfaceConsts.Id));
                    String displayName = cursor.GetString(cursor.GetColumnIndex(Android.Provider.CalendarContract.Calendars.InterfaceConsts.CalendarDisplayName));
                    String accessLevel = cursor.GetString(cursor.GetColumnIndex(Android.Provider.CalendarContract.Calendars.InterfaceConsts.CalendarAccessLevel));

                    if (int.TryParse(accessLevel, out int accessLvlInt))
                    {
                        if (accessLvlInt >= 500)
                            _calednars.Add(new SelectCalendarModel(displayName, calendarId));
                    }
                }
                while (cursor.MoveToNext());
            }
            // Closed whether or not any row was read.
            cursor.Close();
        }

        /// <summary>
        /// With more than one calendar, shows SelectCalendarView and waits for the user's choice.
        /// With one or none, takes the first or null. Returns -99 when nothing is chosen, the same
        /// sentinel AddEventToCalendar uses. _calednars is null until LoadCalendars has run.
        /// </summary>
        private async Task<int> SelectCalendar()
        {
            SelectCalendarModel selectedCalendar = null;
            if (_calednars.Count > 1)
            {
                SelectCalendarView popup = new SelectCalendarView(_calednars, true);
                await App.Current.MainPage.Navigation.PushAsync(popup);
                // Polls every 50 ms until the popup sets IsSelected; if it never does, this await
                // does not complete.
                while (popup.IsSelected == null)
                {
                    await Task.Delay(50);
                }
                // SelectedCalendar may be null, which leads to the -99 return below.
                selectedCalendar = popup.SelectedCalendar;
            }
            else
                selectedCalendar = _calednars.FirstOrDefault();

            if (selectedCalendar == null)
                return -99;

            return (int)selectedCalendar.CalendarId;
        }

        public async Task OpenSettings(bool showErrorPermission)
        {
            // When true, the user confirms in a dialog first, and declining returns without
            // opening settings; when false, settings open directly.
            if (showErrorPermission)
            {
                bool actionDone = await ShowDialog.Show(
                                        LocalizationHelper.GetText("OpenSettings"),
                                        LocalizationHelper.GetText("NoCalendarPerimissionText"),
                                        ShowDialog.Type.Question,
                                        LocalizationHelper.GetText("Open"));
                if (!actionDone)
                    return;
            }

            AppInfo.Current.ShowSettingsUI();
        }
    }

}
