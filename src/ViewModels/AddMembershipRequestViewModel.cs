/*
 * Drives a form in which a signed-in customer asks to freeze, unfreeze, cancel or otherwise change
 * one of their memberships. Loading fetches current and future memberships, builds the membership
 * and request-type lists, and may select a membership automatically. Each selection command then
 * works out ServiceType, the allowed duration and the visible labels from shared state:
 * SelectedMemebership, SelectedType, SelectedDate, Duration and the cached future periods. A
 * freeze date comes either from a list of open monthly periods or from a modal period picker,
 * whose result is read when it unloads. SendRequest checks the choices and posts one request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Views.CustomControls;

namespace ElroTor.ViewModels;

public partial class AddMembershipRequestViewModel : ObservableObject
{
    [ObservableProperty]
    private string textMembership = LocalizationHelper.GetText("NotSelected");
    [ObservableProperty]
    private string textType = LocalizationHelper.GetText("NotSelected");
    [ObservableProperty]
    private string textDate = LocalizationHelper.GetText("NotSelected");

    [ObservableProperty]
    private ObservableCollection<MembershipModel> memberships;
    [ObservableProperty]
    private ObservableCollection<CustumFilterModel> membershipsList;
    [ObservableProperty]
    private MembershipModel selectedMemebership;

    [ObservableProperty]
    private ObservableCollection<CustumFilterModel> recurringDates;
    [ObservableProperty]
    private DateTime? selectedDate;

    [ObservableProperty]
    private ObservableCollection<CustumFilterModel> types;
    [ObservableProperty]
    private CustumFilterModel selectedType;

    [ObservableProperty]
    private int duration = 1;
    [ObservableProperty]
    private int maxDuration = 5;

    [ObservableProperty]
    private string reason = string.Empty;

    [ObservableProperty]
    private double fee = 10;

    [ObservableProperty]
    private string requestPolicy;

    [ObservableProperty]
    private bool isMembershipExpanded = false;

    [ObservableProperty]
    private bool isTypesExpanded = false;

    [ObservableProperty]
    private bool isRecurringDatesExpanded = false;

    [ObservableProperty]
    private bool showError = false;
    [ObservableProperty]
    private string errorText;

    [ObservableProperty]
    private int preselectedService;
    [ObservableProperty]
    private int serviceType;
    [ObservableProperty]
    private bool showDuration;

    [ObservableProperty]
    private bool isPolicyVisible;
    [ObservableProperty]
    private bool isPolicyShowed;
    [ObservableProperty]
    private string policyText;

    [ObservableProperty]
    private bool shaked;

    private Api _api;
    /// <summary>
    /// Future periods returned for the card, or null when that call returns null; in that case
    /// RecurringDates is not rebuilt and the gym-wide duration limit applies.
    /// </summary>
    private List<MembershipModel> _recuring;
    /// <summary>
    /// Gym-wide limit kept apart from MaxDuration; CalMaxDuration can lower MaxDuration for one
    /// membership and later restores it from this value.
    /// </summary>
    private int _maxDuration;
    
    public AddMembershipRequestViewModel(Api api, int preselectedService = -1)
    {
        _api = api;
        // The initial Fee value of 10 is replaced here by the gym's freeze fee.
        Fee = Statics.GymInfo.FreezeMembershipFee;
        _maxDuration = Statics.GymInfo.CustomersPortalMaxFreezeMonths;
        MaxDuration = _maxDuration;

        PolicyText = Statics.GymInfo.CustomersPortalFreezeRequestPolicy;
        IsPolicyVisible = !string.IsNullOrEmpty(PolicyText);
        PreselectedService = preselectedService;
    }

    partial void OnReasonChanged(string value)
    {
        // Any edit to the reason hides a validation message shown by SendRequest.
        ShowError = false;
    }

    private async Task GetMemberships()
    {
        if(await App.CheckInternet(true))
        {
            var memberships = await _api.Membership.GetMembership(Statics.UserInfo.CardID);
            _recuring = await _api.Membership.GetFutureMemberships(Statics.UserInfo.CardID);
            
            if(memberships is not null)
            {
                // Only memberships with CanFreeze can become selected, but the list built below
                // shows every membership. Picking one without CanFreeze finds no match in
                // SelectMembership and leaves the label at "not selected".
                Memberships = memberships.Where(x => x.CanFreeze).ToObservableCollection();

                MembershipsList = new ObservableCollection<CustumFilterModel>();
                memberships.ForEach(x => MembershipsList.Add(new CustumFilterModel(x.ServiceID, x.ServiceName, "\uea67", false)));

                // A lone membership is selected automatically. A matching preselected service ID
                // is applied afterwards, so the preselection wins when both apply.
                if (MembershipsList.Count == 1)
                {
                    await SelectMembership(MembershipsList.FirstOrDefault());
                }

                if(PreselectedService > 0)
                {
                    var pre = MembershipsList.FirstOrDefault(x => x.Id == PreselectedService);
                    if(pre is not null)
                    {
                        await SelectMembership(pre);
                    }
                }

                return;
            }
        }

        // Reached when the connectivity check fails or the membership call returns null; the form
        // is closed instead of being left empty.
        await Close();
    }

    private void FillTypes()
    {
        // SendRequest and ChangeFee test these ids. Id 0 is freeze, the only type that requires a
        // date and shows the duration.
        Types = new ObservableCollection<CustumFilterModel>()
        {
            new CustumFilterModel(0, LocalizationHelper.GetText("Freeze"), "\uF6B6", false),
            new CustumFilterModel(1, LocalizationHelper.GetText("Unfreeze"), "\uF6B5", false),
            new CustumFilterModel(2, LocalizationHelper.GetText("Cancel"), "\ue5c9", false),
            new CustumFilterModel(3, LocalizationHelper.GetText("Other"), "\ue94c", false)
        };
    }

    private void ChangeFee()
    {
        // Only the freeze entry's label changes. With a positive FreezeFeePerMonth such as 12.5,
        // it becomes the freeze text plus 12.50, with the currency symbol before or after the
        // amount as CurrencyLeft says, then a per-month suffix. Otherwise it goes back to the
        // plain freeze text.
        var freeze = Types?.FirstOrDefault(x => x.Id == 0);
        if (freeze is not null)
        {
            var text = string.Empty;
            if (SelectedMemebership is not null && SelectedMemebership?.FreezeFeePerMonth > 0)
            {
                var amount = Statics.CurrencyLeft ? $"{Statics.Currency}{SelectedMemebership.FreezeFeePerMonth:N2}" : $"{SelectedMemebership.FreezeFeePerMonth:N2}{Statics.Currency}";
                text = $"{LocalizationHelper.GetText("Freeze")} ({amount}/{LocalizationHelper.GetText("Month").ToLower()})";
                freeze.Text = text;
            }
            else
            {
                text = LocalizationHelper.GetText("Freeze");
                freeze.Text = text;
            }

            // The header text was copied from the item label when the type was chosen, so it is
            // refreshed too while freeze is the current type.
            if(SelectedType?.Id == 0)
            {
                TextType = text;
            }
        }
    }

    /// <summary>
    /// Returns 0 when a check fails and shows the message through ShowErrorText, 1 when the API
    /// accepts the request and 2 when it reports failure. Checks run in the order membership, type,
    /// reason, then date for a freeze, so only the first problem is reported.
    /// </summary>
    public async Task<int> SendRequest()
    {

        if(SelectedMemebership is null)
        {
            ShowErrorText(LocalizationHelper.GetText("SelectMembership"));
            return 0;
        }

        if(SelectedType is null)
        {
            ShowErrorText(LocalizationHelper.GetText("SelectTypeRequest"));
            return 0;
        }

        if(string.IsNullOrWhiteSpace(Reason))
        {
            ShowErrorText(LocalizationHelper.GetText("PleaseWrtieReason"));
            return 0;
        }

        if(SelectedType.Id == 0)
        {
            // ServiceType 0 expects a month picked from the recurring list, while 1 and 2 expect a
            // period from the date picker; both paths set SelectedDate.
            if (ServiceType == 0 && !SelectedDate.HasValue)
            {
                ShowErrorText(LocalizationHelper.GetText("PleaseSelectedStartDate"));
                return 0;
            }

            if((ServiceType == 1 || ServiceType == 2) && !SelectedDate.HasValue)
            {
                ShowErrorText(LocalizationHelper.GetText("PleaseSelectedDateRange"));
                return 0;
            }
        }

        // Request types other than freeze may have no date, so the start falls back to the current
        // UTC time. Duration holds months when set with the stepper and days when set by the
        // picker.
        var request = new CreateFreezeRequestModel()
        {
            ClientID = Statics.UserInfo.ClientID,
            CardId = Statics.UserInfo.CardID,
            ServiceId = SelectedMemebership.ServiceID,
            RecurringId = SelectedMemebership.RecurringId,
            Type = SelectedType.Id,
            Message = Reason,
            Duration = Duration,
            StartFreezeDate = SelectedDate.HasValue ? SelectedDate.GetValueOrDefault() : DateTime.UtcNow,
            PaymentServiceType = ServiceType,
            GymId = SelectedMemebership.GymId
        };

        if(await _api.Account.AddFreezeRequest(request))
        {
            return 1;
        }

        return 2;
    }

    private void ShowErrorText(string error)
    {
        ErrorText = error;
        ShowError = true;
    }

    /// <summary>
    /// Runs after every membership or type change and clears any chosen date and duration, so a
    /// date picked for one membership never carries over to another. The duration control shows
    /// only for a freeze with a membership selected.
    /// </summary>
    public void IsDurationShowed()
    {
        ShowDuration = SelectedType?.Id == 0 && SelectedMemebership is not null;
        SelectedDate = null;
        Duration = 1;
        TextDate = LocalizationHelper.GetText("NotSelected");
    }

    #region =========================== Commans ===========================
    [RelayCommand]
    private async Task Loaded()
    {
        // Order matters here. GetMemberships can select a membership before Types exists, and at
        // that point ChangeFee finds no freeze entry, so ChangeFee runs again once FillTypes has
        // built the list.
        await GetMemberships();
        FillTypes();
        ChangeFee();
    }

    [RelayCommand]
    private async Task SelectMembership(CustumFilterModel selectedMebership)
    {
        MembershipsList.ToList().ForEach(x => x.IsSelected = false);
        if (selectedMebership is not null)
        {
            SelectedMemebership = Memberships.FirstOrDefault(x => x.ServiceID == selectedMebership.Id);
            if (SelectedMemebership is not null)
            {
                selectedMebership.IsSelected = true;
                TextMembership = SelectedMemebership.ServiceName;

                // && binds tighter than ||, so any membership with RecurringId <= 0 gets type 2,
                // as does a non-recurring one with Payment 0. A recurring one with Payment 1 gets
                // 1. Anything else, such as recurring with Payment 0 and RecurringId 7, counts as
                // monthly recurring (0) and loads its open months.
                if(!SelectedMemebership.Recurring && SelectedMemebership.Payment == 0 || SelectedMemebership.RecurringId <= 0)
                {
                    ServiceType = 2;
                }
                else if (SelectedMemebership.Recurring && SelectedMemebership.Payment == 1)
                {
                    ServiceType = 1;
                }
                else
                {
                    //recurring monthly
                    ServiceType = 0;
                    GetRecurringDates(SelectedMemebership.RecurringId);
                }
            }
            else
            {
                TextMembership = LocalizationHelper.GetText("NotSelected");
            }

            // IsDurationShowed clears SelectedDate first, so CalMaxDuration counts open periods
            // from now. A null membership passes -1, which restores the gym limit.
            IsDurationShowed();
            CalMaxDuration(SelectedMemebership?.RecurringId ?? -1);
        }

        ChangeFee();
        // The list collapses 300 ms after the selection is marked.
        await Task.Delay(300);
        IsMembershipExpanded = false;
        ShowError = false;
    }

    public void GetRecurringDates(int recurringId)
    {
        if(_recuring is not null)
        {
            // Open months are future, unfrozen, unpaid periods of the same recurring membership,
            // earliest first. Each item's Id is the period's ServiceID, which SelectRecurringDate
            // uses to find the period again in _recuring.
            var dates = _recuring.Where(x => x.RecurringId == recurringId && x.Date_start > DateTime.UtcNow && !x.IsFrozen && !x.Paid)
                .OrderBy(x => x.Date_start).ToList();

            RecurringDates = new ObservableCollection<CustumFilterModel>();
            dates.ForEach(x => RecurringDates.Add(new CustumFilterModel(x.ServiceID, UtcToLocalTime.GetLocal(x.Date_start).ToString("MMMM yyyy"), "\ueBCC", false)));
        }
    }

    private void CalMaxDuration(int recurringId)
    {
        // Without the future memberships (their call returned null) the open periods are
        // unknown, so the gym-wide limit applies as for -1.
        if (recurringId == -1 || _recuring is null)
        {
            MaxDuration = _maxDuration;
        }
        else
        {
            // Counts open periods that start on or after the chosen date (or now when none is
            // chosen) and caps the count at the gym limit. With a limit of 5 and 3 open periods,
            // MaxDuration is 3 and a Duration of 4 drops to 3.
            var preiods = _recuring.Where(x => x.RecurringId == recurringId && x.Date_start >= (SelectedDate.HasValue ? SelectedDate.GetValueOrDefault() : DateTime.UtcNow) && !x.IsFrozen && !x.Paid);
            MaxDuration = Math.Min(_maxDuration, preiods.Count());
            if(Duration > MaxDuration)
            {
                Duration = MaxDuration;
                // Shaked is pulsed true for 500 ms on a pool thread that is not awaited.
                Task.Run(async () =>
                {
                    Shaked = true;
                    await Task.Delay(500);
                    Shaked = false;
                });
            }
        }
    }

    [RelayCommand]
    private async Task SelectType(CustumFilterModel selectedType)
    {
        Types.ToList().ForEach(x => x.IsSelected = false);
        SelectedType = selectedType;
        // A null selection clears the label and hides the duration; IsDurationShowed then resets
        // the date and duration in either case.
        if(selectedType is not null)
        {
            selectedType.IsSelected = true;
            TextType = selectedType.Text;
        }
        else
        {
            TextType = LocalizationHelper.GetText("NotSelected");
            ShowDuration = false;
        }

        IsDurationShowed();

        await Task.Delay(300);
        IsTypesExpanded = false;
        ShowError = false;
    }

    [RelayCommand]
    private async Task SelectRecurringDate(CustumFilterModel selectedDate)
    {
        RecurringDates.ToList().ForEach(x => x.IsSelected = false);
        var mem =_recuring.FirstOrDefault(x => x.ServiceID == selectedDate.Id);
        if (mem is not null)
        {
            selectedDate.IsSelected = true;
            // SelectedDate keeps the stored UTC value; only the label is converted to local time.
            // Recounting from this period means that choosing the second of four open months
            // allows at most three.
            SelectedDate = mem.Date_start;
            TextDate = UtcToLocalTime.GetLocal(mem.Date_start).ToString("MMMM yyyy");
            CalMaxDuration(mem.RecurringId);
        }
        else
        {
            SelectedDate = null;
            TextDate = LocalizationHelper.GetText("NotSelected");
        }

        await Task.Delay(300);
        IsRecurringDatesExpanded = false;
        ShowError = false;
    }

    [RelayCommand]
    private async Task IncreaseMonth()
    {
        // The stepper stops when Duration reaches MaxDuration here and 1 in DecreaseMonth.
        if(Duration == MaxDuration)
        { 
            return; 
        }

        Duration++;
        await Task.Delay(0);
    }

    [RelayCommand]
    private async Task DecreaseMonth()
    {
        if (Duration == 1)
        {
            return;
        }

        Duration--;
        await Task.Delay(0);
    }

    [RelayCommand]
    private async Task ShowDatePicker()
    {
        // The picker window covers as many days as the membership's own length, counted from now.
        // It opens at the membership's local start when that falls in the same month as tomorrow,
        // otherwise at tomorrow. A date chosen earlier in another month moves the opening point to
        // that date.
        var noFreezeDayes = SelectedMemebership.Date_end - SelectedMemebership.Date_start;

        var end = DateTime.Now.AddDays(noFreezeDayes.TotalDays);
        var start = UtcToLocalTime.GetLocal(SelectedMemebership.Date_start).Month == DateTime.Now.AddDays(1).Month ? UtcToLocalTime.GetLocal(SelectedMemebership.Date_start) : DateTime.Now.AddDays(1);

        if (SelectedDate.HasValue && UtcToLocalTime.GetLocal(SelectedDate.Value).Month != start.Month)
        {
            start = UtcToLocalTime.GetLocal(SelectedDate.Value);
        }

        var select = new SelectPeriod(start, end);

        select.Unloaded += Select_Unloaded;
        // A period chosen earlier is restored as its start plus Duration days.
        if (SelectedDate.HasValue)
        {
            select.DateStart = UtcToLocalTime.GetLocal(SelectedDate.Value);
            select.DateEnd = UtcToLocalTime.GetLocal(SelectedDate.Value).AddDays(Duration);
        }
        await Statics.CurrentPage.Navigation.PushModalAsync(select);
    }

    private void Select_Unloaded(object sender, EventArgs e)
    {
        var select = (SelectPeriod)sender;
        // Only a complete range is applied. The start is converted back to UTC for SelectedDate,
        // and Duration becomes the whole days between the two dates, so the 1st to the 15th gives
        // 14.
        if(select.DateStart.HasValue)
        {
            if (select.DateEnd.HasValue)
            {
                SelectedDate = UtcToLocalTime.GetUtc(select.DateStart.Value);
                Duration = (select.DateEnd.Value - select.DateStart.Value).Days;
                TextDate = select.DateStart.Value.ToShortDateString() + " - " + select.DateEnd.Value.ToShortDateString();
            }
        }
    }

    [RelayCommand]
    private async Task ShowPolicy()
    {
        IsPolicyShowed = !IsPolicyShowed;
        await Task.Delay(0);
    }

    [RelayCommand]
    public async Task Close()
    {
        // Pops only while a modal page is open, so Close does nothing when no modal is shown.
        if(Statics.CurrentPage.Navigation.ModalStack.Any())
        {
            await Statics.CurrentPage.Navigation.PopModalAsync();
        }
    }
    #endregion
}
