using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Views;
using ElroTor.Views.PopUpViews;
using System.Collections.ObjectModel;

namespace ElroTor.ViewModels
{
    public partial class ManageMembershipViewModel : ObservableObject
    {
        /// <summary>
        /// List of the membership that client has.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<MembershipModel> memberships;

        /// <summary>
        /// Memberships flagged IsSharedMembership end up here; the rest of the data goes to
        /// Memberships.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<MembershipModel> sharedMemberships;

        [ObservableProperty]
        string upcomingText;

        [ObservableProperty]
        bool isRefreshing;

        /// <summary>
        /// Use for indect if we are geting data for memberships
        /// </summary>
        [ObservableProperty]
        bool isMembershipLoad = true;

        /// <summary>
        /// Use for localation auto indect if we have a membership that is for sale
        /// </summary>
        [ObservableProperty]
        bool isHasMembershipForSale;

        /// <summary>
        /// Repository to make request to the server
        /// </summary>
        Api _api;

        /// <summary>
        /// List of the gyms
        /// </summary>
        ObservableCollection<DivisionModel> _gyms;

        public ManageMembershipViewModel(Api api)
        {
            _api = api;
        }

        /// <summary>
        /// Method that call the repository layer to get Membership
        /// </summary>
        private async Task GetMembership(object goBack)
        {
            IsMembershipLoad = true;
            // IsMembershipLoad stays true if the request fails and the page is then left, so the
            // loading state is only cleared on the success path.
            var data = await _api.Membership.GetMembership(Statics.UserInfo.CardID);
            if (data != null)
            {
                Memberships = data.Where(x => !x.IsSharedMembership).ToObservableCollection();
                SharedMemberships = data.Where(x => x.IsSharedMembership).ToObservableCollection();
                // Upcoming memberships are fetched only when the main list succeeded; a null
                // result counts as zero, shown as "0" with the plural text.
                var future = await _api.Membership.GetFutureMemberships(Statics.UserInfo.CardID);
                if (future == null)
                    SetText(0);
                else
                {
                    SetText(future.Count);
                }
            } 
            // A null goBack marks a first load (from Loaded), so a failed first load leaves the
            // page. Refreshes passing a value keep the page and any earlier lists.
            if ((Memberships == null && goBack == null) || (SharedMemberships == null && goBack == null))
            {
                IsRefreshing = false;
                App.SomethingWentWrong();
                await NavigationService.NavigateTo(NavigationService.Back);
                return;
            }
            IsMembershipLoad = false;


        }

        /// <summary>
        /// Sets the text that indect to the uset how many membership in the future he has. The test is localization
        /// </summary>
        private void SetText(int count)
        {
            // Only exactly one takes the singular text; zero and counts above one take the plural.
            if (count == 1)
                UpcomingText = $"{count} {LocalizationHelper.GetText("MembershipSmall")}";
            else
                UpcomingText = $"{count} {LocalizationHelper.GetText("MembershipsSmall")}";
        }

        /// <summary>
        /// Command that call the method that set up the ViewModel
        /// </summary>
        [RelayCommand]
        async Task Loaded()
        {
            await Refresh(null);
        }

        /// <summary>
        /// Command that call the method that refresh the page
        /// </summary>
        [RelayCommand]
        async Task Refresh(object goBack)
        {
            // IsRefreshing is cleared on every path, including the early return, so the
            // pull-to-refresh spinner never stays on.
            IsRefreshing = true;
            if (await App.CheckInternet(true))
            {
                await GetMembership(goBack);
                // Gyms are loaded after memberships, so the buy button state waits for both
                // requests.
                await GetGyms();
            }
            else if (goBack == null)
            {
                IsRefreshing = false;
                await NavigationService.NavigateTo(NavigationService.Back);
                return;
            }
            IsRefreshing = false;

        }

        /// <summary>
        /// Command that navigate to the ExplorMembershipView
        /// </summary>
        [RelayCommand]
        async Task ExploreSubscription(MembershipModel membership)
        {
            // The key must match the query property name the ExplorMembershipView side reads.
            var nv = new Dictionary<string, object>()
            {
                { "ExporedMembership", membership }
            };
            await NavigationService.NavigateTo(nameof(ExplorMembershipView), nv);
        }

        /// <summary>
        /// Command that navigate to the UpcomingMembershipsView
        /// </summary>
        [RelayCommand]
        async Task UpcommingSubscriptions()
        {
            await NavigationService.NavigateTo(nameof(UpcomingMembershipsView), null);
        }

        /// <summary>
        /// Command that refresh the view
        /// </summary>
        [RelayCommand]
        async Task NavigateTo()
        {
            // The refresh runs only when the flag is set elsewhere, and the flag is cleared after
            // the refresh completes. Passing false keeps a failed refresh from navigating back.
            if (Statics.UpdateManageSubs)
            {
                await Refresh(false);
                Statics.UpdateManageSubs = false;
            }
        }

        /// <summary>
        /// Get the gyms and button that indect if we have a membership for sale from the gym
        /// </summary>
        private async Task GetGyms()
        {
            // Cleared first so the buy option stays hidden while gyms load and after a failed
            // request.
            IsHasMembershipForSale = false; 
            var result = await _api.Gym.GetGyms();
            if(result != null)
            {
                // ForEach with an async lambda does not await the calls, so the loop below polls
                // every 50 ms until each gym has set its nullable flag. If any gym never sets it,
                // this loop does not end.
                result.ForEach(async x => await x.GetHasMemebershipForSale());
                while (!result.All(x=> x.IsHasMembershipForSale != null))
                {
                    await Task.Delay(50);
                }
                _gyms = result.Where(x => x.IsHasMembershipForSale == true).ToObservableCollection();
                IsHasMembershipForSale = _gyms.Any();
            }
        }

        /// <summary>
        /// Let you open a webview to by new membership
        /// </summary>
        [RelayCommand]
        async Task BuyNew()
        {
            if (await App.CheckInternet(true))
            {
                // _gyms is null until GetGyms has succeeded at least once.
                if (_gyms is null)
                    return;
                DivisionModel gym;
                if (_gyms.Count > 1)
                {
                    SelectGymPopUp popup = new SelectGymPopUp(_gyms);
                    await Application.Current.MainPage.Navigation.PushAsync(popup);
                    // The popup is pushed as a page and its result is polled; IsSelected gets a
                    // value when the user picks or leaves, and SelectedGym may then be null.
                    while (!popup.IsSelected.HasValue)
                    {
                        await Task.Delay(50);
                    }
                    gym = popup.SelectedGym;
                }
                else
                {
                    // With zero sale gyms this gives null and the method returns below.
                    gym = _gyms.FirstOrDefault();
                }
                if (gym is null)
                    return;
                var generalInfo = await Statics.GetGeneralInfo();
                if (generalInfo != null)
                {
                    // The portal URL carries the namespace, the chosen gym and the client id as
                    // query values.
                    WebPortalView portal = new WebPortalView($"{generalInfo.BaseUrl}membership/PurchaseV2?&Namespace={generalInfo.Namespace}&gymId={gym.GymId}&clientId={Statics.UserInfo.ClientID}");
                    await Statics.CurrentPage.Navigation.PushModalAsync(portal);
                }
            }
        }
    }
}
