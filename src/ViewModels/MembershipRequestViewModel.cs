/*
 * Shows a client's membership freeze requests: pending ones, the latest approved or declined ones,
 * and whether any membership can still be frozen. Refresh fetches all three in turn from the Api,
 * and the page-load command, the pull-to-refresh command and every push notification all end up
 * there. The ShowOnlyService query value narrows both lists to one service. Pending and total
 * request counts are also written into Statics for other screens. A flag set when the add-request
 * modal opens makes the next NavigateTo call fetch only the newest pending request.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Views.PanViews;
using Plugin.Firebase.CloudMessaging;
using Plugin.Firebase.CloudMessaging.EventArgs;

namespace ElroTor.ViewModels;

[QueryProperty(nameof(ShowOnlyService), "ShowOnlyService")]
public partial class MembershipRequestViewModel : ObservableObject
{
    /// <summary>
    /// Set from the "ShowOnlyService" query value; only values above zero filter the lists, so the
    /// default -1 shows every service.
    /// </summary>
    [ObservableProperty]
    int showOnlyService = -1;

    [ObservableProperty]
    ObservableCollection<FreezRequestModel> unapproved;
    [ObservableProperty]
    bool isHasUnapproved;

    [ObservableProperty]
    ObservableCollection<FreezRequestModel> history;
    [ObservableProperty]
    bool isHasHistory;

    [ObservableProperty]
    bool isRefreshing;

    [ObservableProperty]
    bool loading;

    [ObservableProperty]
    bool showAddRequestButton;

    [ObservableProperty]
    bool showAll;

    [ObservableProperty]
    bool isHasActiveMemeberships;

    readonly Api _api;
    bool _refreshRequests;

    public MembershipRequestViewModel(Api api)
    {
        _api = api;

        // Each received notification reloads the lists in pull-to-refresh mode rather than with
        // the full loading indicator.
        CrossFirebaseCloudMessaging.Current.NotificationReceived += Current_NotificationReceived;
    }

    async void Current_NotificationReceived(object sender, FCMNotificationReceivedEventArgs e)
    {
        await Refresh(false);
    }



    async Task GetPending(bool getLast = false)
    {
        var pending = await _api.Account.GetUnapprovedFreezeRequestsByClientId(Statics.UserInfo.ClientID);
        if (pending != null)
        {
            var pendings = pending?.AsEnumerable();
            ShowAddRequestButton = true;

            if (ShowOnlyService > 0)
            {
                pendings = pending.Where(x => x.ServiceId == ShowOnlyService);
            }
            pendings = pendings.OrderByDescending(x => x.DateCreated);

            // With getLast, only the newest pending request is prepended, and only if the server
            // now has more than the local list. For example, with 2 shown and 3 fetched, the
            // newest of the 3 goes to index 0.
            if (getLast && pendings.Any() && Unapproved != null)
            {
                if (Unapproved.Count < pendings.Count())
                {
                    Unapproved.Insert(0, pendings.FirstOrDefault());
                    IsHasUnapproved = true;
                }
                // These counts come from the unfiltered result, so they ignore ShowOnlyService.
                Statics.ShowPendingRequests = pending.Any();
                Statics.RequestsPendnigCount = pending.Count();
            }
            else
            {
                Unapproved = pendings.ToObservableCollection();
                IsHasUnapproved = pendings.Any();
                Statics.ShowPendingRequests = pending.Any();
                Statics.RequestsPendnigCount = pending.Count();
            }
        }
    }

    async Task GetHistory()
    {
        var history = await _api.Account.GetFreezeRequestByClientId(Statics.UserInfo.ClientID);
        if (history != null)
        {
            var hs = history?.AsEnumerable();

            // Only decided requests count as history; pending ones are listed separately.
            hs = history.Where(x => x.IsApproved || x.IsDeclined);

            if (ShowOnlyService > 0)
            {
                hs = hs.Where(x => x.ServiceId == ShowOnlyService);
            }

            // More than five matches keeps the five newest and sets ShowAll so the full-history
            // link can appear.
            if (hs.Count() > 5)
            {
                History = hs.OrderByDescending(x => x.DateCreated).Take(5).ToObservableCollection();
                ShowAll = true;
            }
            else
            {
                History = hs.OrderByDescending(x => x.DateCreated).ToObservableCollection();
            }

            IsHasHistory = History.Any();

            // Counts every request fetched, pending ones included. One request gives "1" plus the
            // singular "RequestL" text; any other count uses "RequestsL".
            var reqCount = history.Count();
            if (reqCount == 1)
            {
                Statics.RequestsAllCount = reqCount.ToString() + " " + LocalizationHelper.GetText("RequestL");
            }
            else
            {
                Statics.RequestsAllCount = reqCount.ToString() + " " + LocalizationHelper.GetText("RequestsL");
            }

        }
    }

    async Task GetMemberships()
    {
        if (await App.CheckInternet(true))
        {
            var result = await _api.Membership.GetMembership(Statics.UserInfo.CardID);
            if (result != null)
            {
                // Left unchanged when the call returns null or there is no connection.
                IsHasActiveMemeberships = result.Where(x => x.CanFreeze).Any();
            }
        }
    }


    [RelayCommand]
    async Task Loaded()
    {
        // Refresh runs half a second after the page loads.
        await Task.Delay(500);
        await Refresh(null);
    }

    [RelayCommand]
    async Task Refresh(object goBack)
    {
        // A null argument means the first load, which uses the full loading indicator; any other
        // argument is a pull-to-refresh.
        Loading = goBack is null;
        IsRefreshing = goBack is not null;

        if (await App.CheckInternet(true))
        {
            await GetPending();
            await GetHistory();
            await GetMemberships();
        }
        else if(goBack is null)
        {
            IsRefreshing = false;
            await NavigationService.NavigateTo("..");
            return;
        }

        IsRefreshing = false;
        Loading = false;
    }

    [RelayCommand]
    async Task NavigateTo()
    {
        // The flag is cleared before fetching, so only the first NavigateTo after AddNewRequest
        // fetches again.
        if (_refreshRequests)
        {
            _refreshRequests = false;

            if (await App.CheckInternet(true))
            {
                await GetPending(true);
            }
        }
    }

    [RelayCommand]
    async Task AddNewRequest()
    {
        _refreshRequests = true;
        await Application.Current.MainPage.Navigation.PushModalAsync(new AddMembershipRequestView(new AddMembershipRequestViewModel(_api, ShowOnlyService)));
    }

    [RelayCommand]
    async Task GoToHistory()
    {
        // Passes the current service filter on so the history page shows the same service.
        var data = new Dictionary<string, object>
        {
            { "ShowOnlyService", ShowOnlyService },
        };

        await NavigationService.NavigateTo("MembershipRequestHistoryView", data);
    }
}
