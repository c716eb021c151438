/*
 * Backs the user profile screen: it loads the signed-in client, other clients in the same group,
 * signed waivers, total deposit and freeze requests through the Api service and exposes them as
 * bindable properties. Show sets the currency and loading flags, runs Refresh, then slides the
 * name labels in. NavigateTo reloads data when Statics.UpdateUserProfile is set and, after a trip
 * to Settings, copies request figures back from Statics, which this class also writes. The hint
 * commands step through two hints and store the user's choice in Preferences.
 */
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Views;
using ElroTor.Views.PanViews;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Mopups.Services;
using System.Collections.ObjectModel;

namespace ElroTor.ViewModels
{
    public partial class UserProfileViewModel : ObservableObject
    {
        /// <summary>
        /// Clients sharing the current user's group, with the current user removed; replaced as a
        /// whole by FillConnectedUser.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<UserModel> conectedUser;

        [ObservableProperty]
        UserModel userModel;

        [ObservableProperty]
        string waiversText;

        [ObservableProperty]
        double deposit;

        [ObservableProperty]
        bool isRefreshig;

        [ObservableProperty]
        bool noInternet;

        [ObservableProperty]
        bool showed;

        /// <summary>
        /// Starts true so the first Refresh waits 300 ms before hiding the loading state.
        /// </summary>
        [ObservableProperty]
        bool loading = true;

        [ObservableProperty]
        bool showError;  

        [ObservableProperty]
        bool showWaivers;

        /// <summary>
        /// The first-name label starts 500 units to the left and the last-name label 500 to the
        /// right; Show animates both to 0.
        /// </summary>
        [ObservableProperty]
        double firstNameX = -500;

        [ObservableProperty]
        double lastNameX = 500;

        [ObservableProperty]
        ImageSource shodow;

        [ObservableProperty]
        ImageSource circleShodow;

        [ObservableProperty]
        string currency;

        [ObservableProperty]
        bool currencyLeft;

        [ObservableProperty]
        int requestsPendnigCount;
               
        [ObservableProperty]
        bool showPendingRequests;

        [ObservableProperty]
        string requestsAllCount;

        [ObservableProperty]
        bool showSettingsDescription;

        [ObservableProperty]
        bool showHints;

        [ObservableProperty]
        bool showFirstHint;

        [ObservableProperty]
        bool showSecondHint;

        [ObservableProperty]
        bool doNotShowHintAgain;

        /// <summary>
        /// Stays null until GetWaivers gets a response; OpenWaivers shows an error dialog while it
        /// is null.
        /// </summary>
        ObservableCollection<WaiversModel> _waivers;
        Api _api;
        /// <summary>
        /// Set by GoToSettings; while true, NavigateTo reloads request values from Statics on each
        /// return.
        /// </summary>
        bool _updateRequests;

        public UserProfileViewModel()
        {
            ShowError = Statics.IsDeveloperMode;

            _api = ServiceProvider.GetService<Api>();
            // The waiver section appears when the gym enables it or in developer mode.
            ShowWaivers = Statics.GymInfo.CustomersPortalShowWaiverInfo || Statics.IsDeveloperMode;
            // The theme is read only once, here; any theme other than Light, including
            // Unspecified, gets the dark images.
            if(Application.Current.UserAppTheme == AppTheme.Light)
            {
                Shodow = ImageSource.FromFile("shodow.png");
                CircleShodow = ImageSource.FromFile("shadow_circle.png");
            }
            else
            {
                Shodow = ImageSource.FromFile("shadow_dark.png");
                CircleShodow = ImageSource.FromFile("shodow_circle_dark.png");
            }
                
        }

        async Task FillConnectedUser()
        {
            // A null result is treated as no connection rather than as an empty group.
            var clients = await _api.Account.GetClientsByGroupId(Statics.UserInfo.GroupId);
            if (clients != null)
            {
                var me = clients.FirstOrDefault(x => x.ClientID == Statics.UserInfo.ClientID);
                if (me != null)
                {
                    // The current client is removed so the list holds only the other members.
                    clients.Remove(me);
                }
                ConectedUser = clients.ToObservableCollection();
            }
            else
            {
                NoInternet = true;
            }
        }

        async Task GetWaivers()
        {
            var signedWaivers = await _api.Account.GetBlobDocumentsByClientId(Statics.UserInfo.ClientID);
            if (signedWaivers != null)
            {
                _waivers = signedWaivers.ToObservableCollection();
                // Only a count of exactly 1 uses the singular key; 0 and 2 both use the plural
                // one.
                if(_waivers.Count == 1)
                {
                    WaiversText = $"{_waivers.Count} {LocalizationHelper.GetText("waiverS")}";
                }
                else
                {
                    WaiversText = $"{_waivers.Count} {LocalizationHelper.GetText("waiversS")}";
                }
            }
            else
            {
                NoInternet = true;
            }
        }

        async Task GetDeposit()
        {
            // The result is assigned without a null or failure check.
            Deposit = await _api.Membership.GetTotalDepositByClientId(Statics.UserInfo.ClientID);
        }
        async Task GetRequests()
        {
            // With freeze requests disabled, the request properties and the settings description
            // keep their previous values.
            if(!Statics.GymInfo.CustomersPortalFreezeRequest)
            {
                return;
            }
            ShowSettingsDescription = true;
            var requests = await _api.Account.GetFreezeRequestByClientId(Statics.UserInfo.ClientID);

            if (requests != null)
            {
                // penRequests is a deferred query, so Any and Count each enumerate it. For
                // example, 3 requests with 1 pending gives ShowPendingRequests true, a pending
                // count of 1, and "3" followed by the plural text.
                var penRequests = requests.Where(x => x.Pending == true);
                ShowPendingRequests = penRequests.Any();
                RequestsPendnigCount = penRequests.Count();
                var allRequests = requests.Count();
                if(allRequests == 1)
                {
                    RequestsAllCount = allRequests.ToString() + " " + LocalizationHelper.GetText("RequestL");
                }
                else
                {
                    RequestsAllCount = allRequests.ToString() + " " + LocalizationHelper.GetText("RequestsL");
                }
                // These are stored in Statics so that NavigateTo can read them back after Settings
                // has been visited.
                Statics.ShowPendingRequests = ShowPendingRequests;
                Statics.RequestsPendnigCount = RequestsPendnigCount;
                Statics.RequestsAllCount = RequestsAllCount;
            }
            
        }

        public async Task OpenUserQr()
        {
            await Statics.CurrentPage.Navigation.PushModalAsync(new UserCodePan());
        }

        [RelayCommand]
        async Task Show()
        {
            Loading = true;
            Showed = true;
            Currency = Statics.Currency;
            CurrencyLeft = Statics.CurrencyLeft;
            await Task.Delay(100);
            await Refresh();
            var pin = Preferences.Get("PinCode", "");
            
            // Both animations run for 250 ms on the main page, moving the names from -500 and 500
            // to 0 so they slide in from opposite sides.
            Animations.CustomAnimation(Application.Current.MainPage, "FirstX", x =>
            {
                FirstNameX = x;
            }, -500, 0, 250);
            Animations.CustomAnimation(Application.Current.MainPage, "LastX", x =>
            {
                LastNameX = x;
            }, 500, 0, 250);
        }

        [RelayCommand]
        async Task NavigateTo()
        {
            // The flag is cleared before the connection check, so if the device is offline this
            // update is not retried on the next navigation.
            if (Statics.UpdateUserProfile)
            {
                Statics.UpdateUserProfile = false;
                if(await App.CheckInternet(true))
                {
                    var user = await _api.Account.GetClientInfoByEmail(Statics.UserInfo.Email);
                    if (user != null)
                    {
                        Statics.UserInfo = user;
                        UserModel = user;
                    }
                    await GetWaivers();
                    await Task.Delay(1000);
                    await FillConnectedUser();
                }               
            }
            // This is true only after GoToSettings ran while freeze requests were enabled.
            if (_updateRequests)
            {
                ShowPendingRequests = Statics.ShowPendingRequests;
                RequestsPendnigCount = Statics.RequestsPendnigCount;
                RequestsAllCount = Statics.RequestsAllCount;
            }
        }

        [RelayCommand]
        async Task Refresh()
        {
            // The flag is cleared first so that either the connection check or a helper that gets
            // a null response can set it again.
            NoInternet = false;
            IsRefreshig = true;
            if (await App.CheckInternet(true))
            {
                var user = await _api.Account.GetClientInfoByEmail(Statics.UserInfo.Email);
                if (user != null)
                {
                    Statics.UserInfo = user;
                }
                // If the fetch returns null, the previously stored user info stays in use.
                UserModel = Statics.UserInfo;
                await FillConnectedUser();
                // The helpers run in sequence; each one sets NoInternet itself when its call
                // returns null.
                await GetWaivers();
                await GetDeposit();
                await GetRequests();
                Statics.GeneralPage.bTabBar.Update();
                // Show sets Loading, so only refreshes started through Show wait 300 ms; later
                // refreshes skip this delay.
                if (Loading)
                {
                    await Task.Delay(300);
                    Loading = false;
                }
            }
            else
            {
                NoInternet = true;
            }
            // These are reset whatever the outcome, so the refresh indicator stops even when
            // offline.
            IsRefreshig = false;
            Showed = true;
        }

        [RelayCommand]
        async Task SignWaiver()
        {
            await Statics.SignWaiver();
        }
        [RelayCommand]
        async Task OpenWaivers()
        {
            if (_waivers != null)
            {
                // The list model receives the same collection instance held in _waivers.
                await Application.Current.MainPage.Navigation.PushModalAsync(new WaiversListPan(new WaiversListPanModel(_waivers)));
            }
            else
            {
                await ShowDialog.Show(LocalizationHelper.GetText("SomethingWentWrong"), LocalizationHelper.GetText("PleaseRefreshPageTryAgain"), ShowDialog.Type.Error, "OK");
            }
        }

        [RelayCommand]
        async Task OpenErrors()
        {
            await Statics.CurrentPage.Navigation.PushAsync(new ShowApiErrorView());
        }

        [RelayCommand]
        async Task BreakIt()
        {
            await Statics.CurrentPage.Navigation.PushAsync(new ShowApiErrorView(true));
        }

        [RelayCommand]
        async Task GoToSettings()
        {
            // Records whether request values should be reloaded from Statics when the page is
            // shown again.
            _updateRequests = Statics.GymInfo.CustomersPortalFreezeRequest;
            // The current request values are passed to the Settings route under keys named after
            // these properties.
            var param = new Dictionary<string, object>() { { "ShowPendingRequests", ShowPendingRequests }, { "RequestsPendnigCount", RequestsPendnigCount }, { "RequestsAllCount", RequestsAllCount } };
            await NavigationService.NavigateTo("Settings", param);
        }

        [RelayCommand]
        async Task ShowNextHint()
        {
            // The first call moves from the first hint to the second. The next call hides the
            // hints and saves the "do not show again" choice.
            if(ShowFirstHint)
            {
                ShowFirstHint = false;
                ShowSecondHint = true;
            }
            else
            {
                ShowHints = false;
                Preferences.Set("DoNotShowPersonalQrHint", DoNotShowHintAgain);
            }
        }

        [RelayCommand]
        async Task ToggleShowHintAgain()
        {
            // Only the flag is flipped here; it is written to Preferences when the last hint is
            // dismissed.
            DoNotShowHintAgain = !DoNotShowHintAgain;
        }

        [RelayCommand]
        async Task Logout()
        {
            await App.Logout();
        }


    }
}
