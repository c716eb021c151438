/*
 * Loads the signed-in client's notifications into a collection that the panel shows, and keeps it
 * current by inserting each push message received from Firebase Cloud Messaging at the top. Unseen
 * notifications are fetched together with older ones from the last two years. The older group is
 * placed after a title row and flagged as old, and LoadMore then asks the collection to fill more
 * items. Busy, empty and new-item flags are set as loading goes on. Commands re-read the Android
 * notification permission after a settings visit, mark notifications seen on the server, and close
 * the modal panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.Core.App;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Views;
using ElroTor.Views.CustomControls;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using Plugin.Firebase.CloudMessaging;
using Plugin.Firebase.CloudMessaging.EventArgs;

namespace ElroTor.ViewModels
{
    public partial class NotificationsPanModel : ObservableObject
    {
        Api _api;
        /// <summary>
        /// GetNotiffication stores the whole fetched list in AllList, LoadMore calls FillMore on
        /// it, and pushed messages are inserted at index 0.
        /// </summary>
        [ObservableProperty] ThresholdObservableCollection<NotificationModel> notifications;
        [ObservableProperty] bool isHasNoty = true;
        [ObservableProperty] bool isHasNewNoty;
        [ObservableProperty] bool notificationEnabled = true;
        [ObservableProperty] bool isBusy;

        public NotificationsPanModel()
        {
            _api = ServiceProvider.GetService<Api>();
            GetNotiffication();
            CrossFirebaseCloudMessaging.Current.NotificationReceived += Current_NotificationReceived;
            Notifications = new ThresholdObservableCollection<NotificationModel>(x => true, 15, 2000);
            // The Android permission is read once here; OpenSettings reads it again after the user
            // comes back from the system settings.
            NotificationEnabled = AreNotificationsEnabled();
        }

        async void GetNotiffication()
        {
            if (await App.CheckInternet(true))
            {
                IsBusy = true;
                List<NotificationModel> tempNotification = new List<NotificationModel>();
                var noty = await _api.Account.GetNotificationByClientId(Statics.UserInfo.ClientID, false);
                // The first list decides IsHasNewNoty; this second query covers from two years ago
                // to one day ahead of now, in UTC.
                var eldNoty = await _api.Account.GetNotificationByDateAndClientId(DateTime.UtcNow.AddYears(-2), DateTime.UtcNow.AddDays(1), Statics.UserInfo.ClientID);
                if (noty != null && noty.Any())
                {
                    IsHasNewNoty = true;
                    tempNotification.AddRange(noty.OrderByDescending(x => x.DateCreated));
                }
                if (eldNoty != null && eldNoty.Any())
                {
                    // The title row is a NotificationModel with IsTitle set, so it sits in the
                    // same list just above the older items, which are flagged IsOld and appended
                    // newest first.
                    tempNotification.Add(new NotificationModel(LocalizationHelper.GetText("ThisWeek"), "", DateTime.UtcNow, null)
                    {
                        IsTitle = true
                    });
                    eldNoty.ForEach(x => x.IsOld = true);
                    tempNotification.AddRange(eldNoty.OrderByDescending(x => x.DateCreated));
                }
                // AllList is assigned even when a fetch returned null, so whatever did arrive is
                // kept before the error path below.
                Notifications.AllList = tempNotification.ToObservableCollection();
                // If either request returned null, the error is shown and busy is cleared here,
                // because LoadMore is skipped.
                if (noty == null || eldNoty == null)
                {
                    App.SomethingWentWrong();
                    IsBusy = false;
                    return;
                }
                // Resetting AllLoaded lets LoadMore get past its early return for the fresh list.
                Notifications.AllLoaded = false;
                await LoadMore();
            }
        }

        private void Current_NotificationReceived(object sender, FCMNotificationReceivedEventArgs e)
        {
            IDictionary<string, string> data = e.Notification.Data;
            string scheduleContentId = null;
            if (data != null && data.ContainsKey("scheduleContentId"))
            {
                data.TryGetValue("scheduleContentId", out var scheduleCntId);
                if (!string.IsNullOrEmpty(scheduleCntId))
                {
                    // Packs the id as "scheduleContentId,<id>;", so an id of 42 becomes
                    // "scheduleContentId,42;"; without a non-empty id the model gets null.
                    scheduleContentId = "scheduleContentId," + scheduleCntId + ";";
                }
            }
            var model = new NotificationModel(e.Notification.Title, e.Notification.Body, DateTime.UtcNow, scheduleContentId);
            Notifications.Insert(0, model);
            IsHasNoty = Notifications.Any();
            IsHasNewNoty = true;
        }

        [RelayCommand]
        async Task LoadMore()
        {
            if (Notifications == null)
            {
                return;
            }

            if (Notifications.AllLoaded)
            {
                return;
            }
            IsBusy = true;
            await Notifications.FillMore();
            // Polls every 50 ms until the collection is no longer busy, then waits one more second
            // before the empty flag and busy indicator are updated.
            while (Notifications.IsBusy)
            {
                await Task.Delay(50);
            }
            await Task.Delay(1000);
            IsHasNoty = Notifications.Any();
            IsBusy = false;
        }

        bool AreNotificationsEnabled()
        {
            return NotificationManagerCompat.From(Platform.CurrentActivity).AreNotificationsEnabled();
        }

        [RelayCommand]
        async Task OpenSettings()
        {
            AppInfo.ShowSettingsUI();
            await Task.Delay(1000);
            // After opening settings it waits one second, then polls Statics.AppIsResume every 50
            // ms, so the permission is read again only once the app has resumed.
            while (!Statics.AppIsResume)
            {
                await Task.Delay(50);
            }
            NotificationEnabled = AreNotificationsEnabled();
        }

        [RelayCommand]
        async Task WrtieOldNotifications()
        {
            if (await App.CheckInternet(true))
            {
                // Marks this client's notifications as seen on the server; nothing is sent when
                // CheckInternet fails.
                await _api.Account.UpdateClientNotificationSeened(Statics.UserInfo.ClientID);
            }
        }
        [RelayCommand]
        async Task Close()
        {
            // Pops only when a modal is on the stack, so Close does nothing when none is open.
            if (Statics.CurrentPage.Navigation.ModalStack.Any())
            {
                await Statics.CurrentPage.Navigation.PopModalAsync();
            }
        }
    }
}
