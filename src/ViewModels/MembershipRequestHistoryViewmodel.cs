using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Views.CustomControls;

namespace ElroTor.ViewModels
{
    [QueryProperty(nameof(ShowOnlyService), nameof(ShowOnlyService))]
    public partial class MembershipRequestHistoryViewModel : ObservableObject
    {
        /// <summary>
        /// Holds the full filtered list in AllList and exposes it to the view in chunks through
        /// FillMore.
        /// </summary>
        [ObservableProperty]
        ThresholdObservableCollection<FreezRequestModel> history;

        [ObservableProperty]
        bool isRefreshing;

        /// <summary>
        /// Set through navigation; values of zero or below mean no service filter.
        /// </summary>
        [ObservableProperty]
        int showOnlyService = -1;


        [ObservableProperty]
        bool loading;

        /// <summary>
        /// Repository to make requests to the server.
        /// </summary>
        Api _api;

        /// <summary>
        /// Initializes a new instance of the <see cref="MembershipRequestHistoryViewModel"/> class.
        /// </summary>
        public MembershipRequestHistoryViewModel(Api api)
        {
            _api = api;
            // The predicate accepts every item. The numbers are passed to
            // ThresholdObservableCollection as labelled.
            History = new ThresholdObservableCollection<FreezRequestModel>
                        (
                        x => true  /* Predicate */,
                        10 /* on filter */,
                        1000 /* on collection */
                        );
        }

        /// <summary>
        /// Loads the history of membership requests.
        /// </summary>
        private async Task GetHistory()
        {
            var result = await _api.Account.GetFreezeRequestByClientId(Statics.UserInfo.ClientID);
            if (result != null)
            {
                IEnumerable<FreezRequestModel> data = null;
                // Pending requests are left out; only approved or declined ones form the history.
                data = result.Where(x => x.IsApproved || x.IsDeclined);
                if (ShowOnlyService > 0)
                    data = data.Where(x => x.ServiceId == ShowOnlyService);
                // Newest first, so the first chunk shown holds the latest requests.
                History.AllList = data.OrderByDescending(x => x.DateCreated).ToObservableCollection();
                await FillMore();
            }
        }


        /// <summary>
        /// Command that calls the method to set up the ViewModel.
        /// </summary>
        [RelayCommand]
        async Task Loaded()
        {
            await Refresh(null);
        }

        [RelayCommand]
        async Task FillMore()
        {
            Loading = true;
            // Loading is raised before the fill and held at least 250 ms, then until the
            // collection stops being busy.
            if (History is not null)
            {
                await History.FillMore();
                await Task.Delay(250);
                while (History.IsBusy)
                {
                    await Task.Delay(50);
                }
            }

            Loading = false;
        }

        /// <summary>
        /// Command that refreshes the view or pops it when there is no internet.
        /// </summary>
        [RelayCommand]
        async Task Refresh(object goBack)
        {
            IsRefreshing = true;
            if (await App.CheckInternet(true))
            {
                await GetHistory();
            }
            else if (goBack == null)
            {
                IsRefreshing = false;
                await NavigationService.NavigateTo(NavigationService.Back);
                return;
            }
            IsRefreshing = false;

        }
    }
}
