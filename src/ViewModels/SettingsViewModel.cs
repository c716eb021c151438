/*
 * Backs a settings screen that shows the user, lets them pick a default gym from a fetched list,
 * loads their saved payment methods and shows membership request counts. Loaded runs first: it
 * fetches gyms only when gym selection is visible, then loads payments. PaymentMethods opens a web
 * portal and sets the shared _updateSettings flag, so the next NavigateTo reloads payments once.
 * The chosen gym id is saved in Preferences under "SelectedGymId", and GetGyms reads it back to
 * label DefaultGym. The network-dependent steps check connectivity first and skip their work when
 * offline.
 */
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

namespace ElroTor.ViewModels;

public partial class SettingsViewModel : ObservableObject
{
    [ObservableProperty]
    UserModel userModel;

    [ObservableProperty]
    string gymName;

    [ObservableProperty]
    string defaultGym;

    [ObservableProperty]
    bool showGymSelect;

    [ObservableProperty]
    ObservableCollection<PaymentMethodModel> payments;

    [ObservableProperty]
    bool isHasPayments;

    [ObservableProperty]
    bool isGymHasPaymentMethod;

    [ObservableProperty]
    int requestsPendnigCount;

    [ObservableProperty]
    bool showPendingRequests;

    [ObservableProperty]
    string requestsAllCount;

    [ObservableProperty]
    bool showRequests;

    /// <summary>
    /// Stays null until GetGyms succeeds online, and SelectedDefaultGym returns early in that case.
    /// </summary>
    ObservableCollection<DivisionModel> _gyms;
    Api _api;
    /// <summary>
    /// Set when the payment portal is opened so that NavigateTo reloads payments once and then
    /// clears it.
    /// </summary>
    bool _updateSettings;

    public SettingsViewModel(Api api)
    {
        _api = api;
        UserModel = Statics.UserInfo;
        GymName = "RalnoLix. ©" + DateTime.Now.Year + ".";
        ShowRequests=Statics.GymInfo.CustomersPortalFreezeRequest;
    }

    async Task GetGyms()
    {
        // -1 is the fallback when nothing is stored, and only ids above zero are looked up.
        var selectedGymId = Preferences.Get("SelectedGymId", -1);
        if (await App.CheckInternet(true)) {
            var gyms = await _api.Gym.GetGyms();
            if (gyms != null) {
                _gyms = gyms.ToObservableCollection();
                if (selectedGymId > 0)
                {
                    var gym = _gyms.FirstOrDefault(x => x.GymId == selectedGymId);
                    if (gym != null)
                    {
                        DefaultGym = gym.GymName;
                    }
                }
            }
        }
        // This covers being offline, a null fetch, no stored id, or a stored id missing from the
        // list, as long as DefaultGym is still empty.
        if (string.IsNullOrEmpty(DefaultGym)) {
            DefaultGym = LocalizationHelper.GetText("NotSelected");
        }
    }

    async Task GetPayments()
    {
        IsGymHasPaymentMethod = Statics.IsGymHasPayment(Statics.UserInfo.GymId);
        if (IsGymHasPaymentMethod)
        {
            if (await App.CheckInternet(true))
            {
                var generalInfo = await Statics.GetGeneralInfo();
                if (generalInfo != null)
                {
                    var tempPayments = await _api.Account.GetPaymentMethods(new(generalInfo.Namespace, Statics.UserInfo.GymId, Statics.UserInfo.ClientID));
                    if (tempPayments != null)
                    {
                        // Sorting DefaultPaymentMethod in descending order puts true before false,
                        // so when it is a true/false flag the default method comes first.
                        Payments = tempPayments.OrderByDescending(x => x.DefaultPaymentMethod).ToObservableCollection();
                        // If the fetch returns null, Payments and IsHasPayments keep their
                        // previous values.
                        IsHasPayments = Payments.Any();
                    }
                }
            }
        }

    }

    [RelayCommand]
    async Task Loaded()
    {
        ShowGymSelect = !Statics.HideSelectGymHamburger;
        if (ShowGymSelect) {
            await GetGyms();
        }
        await GetPayments();
    }

    [RelayCommand]
    async Task SelectedDefaultGym()
    {
        if (_gyms == null)
            return;

        DivisionModel selectedGym = null;

        // With two or more gyms the user picks one in a popup. With exactly one gym it is taken
        // directly. An empty list gives null and ends the command.
        if (_gyms.Count > 1)
        {
            var popup = new SelectGymPopUp(_gyms);
            await App.Current.MainPage.Navigation.PushAsync(popup);
            // Polls every 50 ms until the popup sets IsSelected. SelectedGym may still be null,
            // and that case returns below.
            while (!popup.IsSelected.HasValue)
            {
                await Task.Delay(50);
            }
            selectedGym = popup.SelectedGym;
        }
        else
        {
            selectedGym = _gyms.FirstOrDefault();
        }

        if (selectedGym == null)
            return;

        // Because names are compared, choosing a gym whose name matches the current label saves
        // nothing.
        if (DefaultGym != selectedGym.GymName)
        {
            Preferences.Set("SelectedGymId", selectedGym.GymId);

            DefaultGym = selectedGym.GymName;

            // The schedule is flagged for refresh only when the new gym has a non-empty name.
            if (string.IsNullOrEmpty(DefaultGym))
                DefaultGym = LocalizationHelper.GetText("NotSelected");
            else
                Statics.UpdateSchedule = true;
        }
    }

    [RelayCommand]
    async Task GoToDeactivateAccount()
    {
        await NavigationService.NavigateTo(nameof(Views.DeactivateAccountView));
    }

    [RelayCommand]
    async Task PaymentMethods()
    {
        if (await App.CheckInternet(true))
        {
            var generalInfo = await Statics.GetGeneralInfo();
            if (generalInfo != null)
            {
                _updateSettings = true;
                var page = new WebPortalView($@"{generalInfo.BaseUrl}membership/ChangePaymentMethodApp?&Namespace={generalInfo.Namespace}&gymId={Statics.UserInfo.GymId}&clientId={Statics.UserInfo.ClientID}");
                await Statics.CurrentPage.Navigation.PushModalAsync(page);
            }
        }
    }

    [RelayCommand]
    async Task NavigateTo()
    {
        if (_updateSettings)
        {
            await GetPayments();
            _updateSettings = false;
        }

        // Request counts are copied from Statics only when the gym allows freeze requests, the
        // same flag that set ShowRequests in the constructor.
        if (Statics.GymInfo.CustomersPortalFreezeRequest)
        {
            ShowPendingRequests = Statics.ShowPendingRequests;
            RequestsPendnigCount = Statics.RequestsPendnigCount;
            RequestsAllCount = Statics.RequestsAllCount;
        }
    }

    [RelayCommand]
    async Task GoToMemebershipRequest()
    {
        await NavigationService.NavigateTo(nameof(Views.MembershipRequestView));
    }

    [RelayCommand]
    async Task Logout()
    {
        await App.Logout();
    }
}
