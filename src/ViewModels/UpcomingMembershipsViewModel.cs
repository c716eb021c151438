/*
 * Loads the user's future memberships from the API, optionally narrowed to one recurring id, and
 * pages them into a threshold collection for display. Loaded runs the first load and navigates
 * back when offline. GetMemberships rebuilds the collection and asks FillMore for the first page;
 * on a full refresh it also rebuilds the filter chips. FillMore waits for the page, updates
 * IsAllLoaded and schedules Flip. SelectMembership toggles a chip and reloads with that filter.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Views.CustomControls;

namespace ElroTor.ViewModels;

[QueryProperty(nameof(SelectedMembership), nameof(SelectedMembership))]
[QueryProperty(nameof(ShowFilter), nameof(ShowFilter))]
[QueryProperty(nameof(PageName), nameof(PageName))]
public partial class UpcomingMembershipsViewModel(Infrastructure.Api api) : ObservableObject
{
    /// <summary>
    /// -1 means no filter; the query at 58 keeps every item for any value of 0 or less.
    /// </summary>
    [ObservableProperty] private int selectedMembership = -1;
    [ObservableProperty] private ThresholdObservableCollection<ElroTor.Models.MembershipModel> subscriptions;
    [ObservableProperty] private ObservableCollection<CustumFilterModel> subscriptionsDistinct;
    [ObservableProperty] private bool showFilter = true;
    [ObservableProperty] private bool isRefreshing;
    [ObservableProperty] private bool isHasMemberships = true;
    [ObservableProperty] private bool isBusy;
    [ObservableProperty] private bool isAllLoaded;
    [ObservableProperty] private int scrolToCount;
    [ObservableProperty] private string currency = Statics.Currency;
    [ObservableProperty] private bool currencyLeft = Statics.CurrencyLeft;
    Infrastructure.Api _api = api;
    /// <summary>
    /// Keeps ShowFilter as it was at the first load, so hiding the filter at 72 does not change
    /// later checks.
    /// </summary>
    bool _showFilter;
    [ObservableProperty]
    private string pageName = LocalizationHelper.GetText("UpcomingMemberships");
    bool _loaded;

    [RelayCommand]
    async Task Loaded(object goBack)
    {
        // With the filter visible, a selection passed in by query is dropped on each load.
        if (ShowFilter)
            SelectedMembership = -1;
        if (!_loaded)
            _showFilter = ShowFilter;
        _loaded = true;
        IsRefreshing = true;
        if (await App.CheckInternet(true))
            await GetMemberships(true);
        else if (goBack is null)
            await NavigationService.NavigateTo("..");
        IsRefreshing = false;
    }
    async Task GetMemberships(bool refresh = false)
    {
        var memberships = await _api.Membership.GetFutureMemberships(Statics.UserInfo.CardID);
        if (memberships is not null)
        {
            ScrolToCount = 0;
            // A new collection replaces the old one, so earlier paging state is discarded.
            Subscriptions = new(x => true, 10, 1000);

            // For example, SelectedMembership 5 keeps only items with RecurringId 5, ordered by
            // start date and then end date.
            Subscriptions.AllList = memberships
                .Where(x => SelectedMembership > 0 ? x.RecurringId == SelectedMembership : true)
                .OrderBy(x => x.Date_start)
                .ThenBy(x => x.Date_end).ToObservableCollection();
            IsHasMemberships = Subscriptions.AllList.Any();
            await FillMore();
            // SelectMembership passes no refresh, so the chips and their IsSelected flags survive
            // a filtered reload.
            if (!refresh)
                return;
            SubscriptionsDistinct = [];
            // Chips come from the unfiltered list, one per RecurringId, named after its first
            // item.
            memberships.DistinctBy(x => x.RecurringId).ToList().ForEach(x =>
            {
                SubscriptionsDistinct.Add(new(x.RecurringId, x.ServiceName, "", false));
            });
            if (SubscriptionsDistinct.Count == 1 && _showFilter)
                ShowFilter = false;
        }
        else
            App.SomethingWentWrong();
    }
    async void Flip()
    {
        await Task.Delay(2000);
        // Works on a snapshot of the loaded items and sets each flag on the main thread.
        Subscriptions.ToList().ForEach(x => {
            if (!x.IsFlipped)
                MainThread.BeginInvokeOnMainThread(() => x.IsFlipped = true);
        });
    }
    [RelayCommand]
    async Task FillMore()
    {
        // During a refresh its own indicator shows, so IsBusy stays false.
        IsBusy = !IsRefreshing;
        if (Subscriptions is not null)
        {
            await Subscriptions.FillMore();
            await Task.Run(async () =>
            {
                // Polls every 50 ms until the page is in; with 10 of 25 loaded, IsAllLoaded is
                // false.
                while (Subscriptions.IsBusy)
                    await Task.Delay(50);
                IsBusy = false;
                if (Subscriptions.AllList is not null)
                    IsAllLoaded = Subscriptions.Count == Subscriptions.AllList.Count;
                MainThread.BeginInvokeOnMainThread(Flip);
            });
        }
        else
            IsBusy = false;
    }
    [RelayCommand]
    async Task SelectMembership(CustumFilterModel model)
    {
        if (IsBusy)
            return;

        var previous = SelectedMembership;
        // Only one chip stays selected, and tapping the selected chip again clears the filter.
        SubscriptionsDistinct.Where(x => x != model).ToList().ForEach(y => y.IsSelected = false);

        model.IsSelected = !model.IsSelected;
        if (model.IsSelected)
            SelectedMembership = model.Id;
        else
            SelectedMembership = -1;

        // With no internet the earlier choice comes back: its chip and SelectedMembership.
        if (await App.CheckInternet(true))
            await GetMemberships();
        else
        {
            SelectedMembership = previous;
            SubscriptionsDistinct.ToList().ForEach(y => y.IsSelected = y.Id == previous);
        }
    }
}
