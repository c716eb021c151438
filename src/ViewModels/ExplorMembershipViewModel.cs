/*
 * Shows one membership handed in through the navigation query and keeps its installments, visits
 * and freeze requests up to date. Setting the membership runs Refresh. When the internet check
 * passes, Refresh loads future installments, visits inside the membership's date range, and freeze
 * requests, each filtered down to this membership. When it fails, the installments text becomes a
 * no-internet message and requests are hidden. Opening the request list or the add-request modal
 * sets a flag, and NavigateTo then reloads requests once.
 */
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Views;
using ElroTor.Models;
using ElroTor.Infrastructure;
using ElroTor.Helpers;
using ElroTor.Services;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace ElroTor.ViewModels;

[QueryProperty(nameof(ExporedMembership), nameof(ExporedMembership))]
public partial class ExplorMembershipViewModel : ObservableObject
{
    /// <summary>
    /// Filled from the navigation query of the same name; each new value runs Refresh through
    /// OnExporedMembershipChanged.
    /// </summary>
    [ObservableProperty] MembershipModel exporedMembership;
    [ObservableProperty] ObservableCollection<VisitModel> visits;
    [ObservableProperty] string textNext;
    [ObservableProperty] bool isNextEnabled = true;
    [ObservableProperty] bool isRefreshing;
    [ObservableProperty] string currency;
    [ObservableProperty] bool currencyLeft;
    [ObservableProperty] bool showRequests;
    [ObservableProperty] int requestsPendnigCount;
    [ObservableProperty] bool showPendingRequests;
    [ObservableProperty] string requestsAllCount;
    [ObservableProperty] bool showAddRequestButton;
    [ObservableProperty] bool isStaticQr;
    Api _api;
    /// <summary>
    /// Set by the two request commands and cleared by NavigateTo, so requests reload only after the
    /// user has visited a request screen.
    /// </summary>
    bool _refreshRequests = false;

    public ExplorMembershipViewModel(Api api)
    {
        _api = api;
        Currency = Statics.Currency;
        CurrencyLeft = Statics.CurrencyLeft;
        IsStaticQr = !Statics.GymInfo.AccessControlCloudQR;
    }

    async partial void OnExporedMembershipChanged(MembershipModel oldValue, MembershipModel newValue)
    {
        await Refresh();
    }

    [RelayCommand]
    async Task UpcommingSubscriptions()
    {
        var navigationParameter = new Dictionary<string, object>
        {
            { "SelectedMembership", ExporedMembership.RecurringId },
            { "ShowFilter", false },
            { "PageName", LocalizationHelper.GetText("NextInstalments") }
        };
        await NavigationService.NavigateTo("UpcomingMembershipsView", navigationParameter);
    }

    [RelayCommand]
    async Task Refresh()
    {
        IsRefreshing = true;
        if (await App.CheckInternet(true))
        {
            // This has to be set before GetRequests runs, because GetRequests returns without
            // loading anything when it is false.
            ShowRequests = Statics.GymInfo.CustomersPortalFreezeRequest && ExporedMembership.CanFreeze;
            await GetNextMemberships();
            await GetVisits();
            await GetRequests();
        }
        else
        {
            TextNext = LocalizationHelper.GetText("NoInternetTitle");
            IsNextEnabled = false;
            ShowRequests = false;
        }
        IsRefreshing = false;
    }

    [RelayCommand]
    async Task NavigateTo()
    {
        if (_refreshRequests)
        {
            // The flag is cleared before the internet check, so an offline return drops that
            // reload rather than retrying it on the next navigation.
            _refreshRequests = false;
            if (await App.CheckInternet(true))
                await GetRequests();
        }
    }

    [RelayCommand]
    async Task GoToMemebershipRequest()
    {
        _refreshRequests = true;
        var navigationParameter = new Dictionary<string, object>
        {
            { nameof(MembershipRequestViewModel.ShowOnlyService), ExporedMembership.ServiceID }
        };
        await NavigationService.NavigateTo("MembershipRequestView", navigationParameter);
    }

    [RelayCommand]
    async Task AddNewRequest()
    {
        _refreshRequests = true;
        await Application.Current.MainPage.Navigation.PushModalAsync(new Views.PanViews.AddMembershipRequestView(new AddMembershipRequestViewModel(_api, ExporedMembership.ServiceID)));
    }

    async Task GetNextMemberships()
    {
        var nextMembership = await _api.Membership.GetFutureMemberships(Statics.UserInfo.CardID);
        if (nextMembership != null)
        {
            // Keeps only installments of this recurring membership, e.g. 5 future entries with 2
            // matching gives "2" plus the plural label and leaves the button enabled.
            nextMembership = nextMembership.Where(x => x.RecurringId == ExporedMembership.RecurringId).ToList();
            if (nextMembership.Count == 1)
                TextNext = $"{nextMembership.Count} {LocalizationHelper.GetText("Installment")}";
            else
                TextNext = $"{nextMembership.Count} {LocalizationHelper.GetText("Installments")}";
            
            IsNextEnabled = true;

            // With no matches the text still reads "0" with the plural label, but the installments
            // button is disabled.
            if (nextMembership.Count == 0) 
                IsNextEnabled = false;
        }
        else
        {
            // A null result from the API is shown with the same message as having no internet.
            TextNext = LocalizationHelper.GetText("NoInternetTitle");
            IsNextEnabled = false;
        }
    }

    async Task GetVisits()
    {
        var visits = await _api.Visit.GetVisitsByClientId(Statics.UserInfo.ClientID, ExporedMembership.Date_start, ExporedMembership.Date_end);
        // Visits are matched by service name rather than ID; a null result leaves the previous
        // list in place.
        if (visits != null)
            Visits = visits.Where(x => x.VisitName == ExporedMembership.ServiceName).ToObservableCollection();
    }

    async Task GetRequests()
    {
        if (!ShowRequests)
            return;

        var requests = await _api.Account.GetFreezeRequestByClientId(Statics.UserInfo.ClientID);
        if (requests != null)
        {
            // The add button appears whenever the call returns a list, even an empty one, and
            // stays hidden if the call returns null.
            ShowAddRequestButton = true;
            var serviceRequests = requests.Where(x => x.ServiceId == ExporedMembership.ServiceID);
            // This is a deferred query, so Any and Count each enumerate the filtered requests
            // again.
            var pendingRequests = serviceRequests.Where(x => x.Pending);
            ShowPendingRequests = pendingRequests.Any();
            RequestsPendnigCount = pendingRequests.Count();
            var totalRequests = serviceRequests.Count();
            // Only exactly one request uses the singular label; zero or several, e.g. "3", use the
            // plural.
            if (totalRequests == 1)
                RequestsAllCount = totalRequests.ToString() + " " + LocalizationHelper.GetText("RequestL");
            else
                RequestsAllCount = totalRequests.ToString() + " " + LocalizationHelper.GetText("RequestsL");
        }
    }
}
