/*
 * Loads the home screen's data (memberships, this year's visit counts, the last visit and today's
 * reservations) and publishes it as observable properties, most counters counting up from zero
 * with short animations. Refresh, Show and NavigateTo all go through Get, which checks
 * connectivity and then runs the loaders one after another; the gym schedule and the weekly visit
 * chart load only when the "NewHome" preference is on. OpenQr toggles the shared Statics.IsQr flag
 * and then calls helpers that each read that flag to choose a direction, so the flag must change
 * before they run. When Statics.GymInfo.AccessControlCloudQR is set, a dynamic code is fetched
 * from the server and shown with a timer; otherwise the static QR simply swaps places with the
 * avatar.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Services.BrightnessService;
using ElroTor.Views;
using ElroTor.Views.CustomControls;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Media;
using Mopups.Services;
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Extensions;
using G = Microsoft.Maui.Controls.Grid;
namespace ElroTor.ViewModels;
using Resources = ElroTor.Services.Resources;

public partial class HomeViewModel : ObservableObject
{
    /// <summary>
    /// Resolved from ServiceProvider in the constructor; each loader below checks what it returns
    /// for null before using it.
    /// </summary>
    private readonly Api _api;

    [ObservableProperty]
    ObservableCollection<MembershipModel> memberships = null!;

    [ObservableProperty]
    MembershipModel selectedMembership = null!;

    [ObservableProperty]
    VisitModel lastVisit = null!;

    [ObservableProperty]
    bool isHasMemberships = true;

    [ObservableProperty]
    bool isHasVisit;

    [ObservableProperty]
    bool isRefreshing;

    [ObservableProperty]
    bool isHasDefaultMembership;

    [ObservableProperty]
    ObservableCollection<ReservationModel> todaySchedule = null!;

    [ObservableProperty]
    bool noInternet;

    [ObservableProperty]
    int visitsMonth;

    [ObservableProperty]
    int visitsYear;

    [ObservableProperty]
    string membershipText = null!;

    [ObservableProperty]
    int membershipCount;

    [ObservableProperty]
    string reservationText = null!;

    [ObservableProperty]
    int reservationCount;

    [ObservableProperty]
    bool showed;

    [ObservableProperty]
    double qrScale;

    [ObservableProperty]
    double avatarScale;

    [ObservableProperty]
    string zoomText = null!;

    [ObservableProperty]
    string zoomIcon = null!;

    [ObservableProperty]
    double gridY;

    [ObservableProperty]
    bool showInfoRefresh;

    /// <summary>
    /// Animated from 0 to 15 when the QR view opens and from 15 back to 0 when it closes
    /// (ChangeCardTextColor).
    /// </summary>
    [ObservableProperty]
    double whiteScale = 0;

    /// <summary>
    /// ChangeCardTextColor switches this and GrayColor between the "Black"/"Gray600" and
    /// "AlwaysBlack"/"AlwaysGray" resource keys.
    /// </summary>
    [ObservableProperty]
    Color blackColor = Resources.Get<Color>("Black");

    [ObservableProperty]
    Color grayColor = Resources.Get<Color>("Gray600");

    [ObservableProperty]
    bool showCardGlow;

    /// <summary>
    /// Turned off while a cloud QR is open (PrepareForTimer), and for about a second after a
    /// refresh when animations are disabled.
    /// </summary>
    [ObservableProperty]
    bool isCardPanEnable = true;

    [ObservableProperty]
    bool isCaruselVisible = true;

    [ObservableProperty]
    bool showLoad = false;

    /// <summary>
    /// Stays 0 until GenerateQRCode returns a code, then animates 0 to 1; it animates back to 0 on
    /// close.
    /// </summary>
    [ObservableProperty]
    double bigQrScale;

    [ObservableProperty]
    bool postStartTimer;

    [ObservableProperty]
    bool startTimer;

    /// <summary>
    /// Assigned only in cloud QR mode by SetQr; in static mode it stays null.
    /// </summary>
    [ObservableProperty]
    Action<double, bool> timerEndAction = null!;

    [ObservableProperty]
    bool staticQr;

    [ObservableProperty]
    ImageSource whiteLogo = null!;

    [ObservableProperty]
    ObservableCollection<ReservationModel> gymSchedule;

    [ObservableProperty]
    bool isGymSelected;

    /// <summary>
    /// Top margin of each weekday bar on a 0–100 scale: 100 is an empty bar, and lower values give
    /// taller bars.
    /// </summary>
    [ObservableProperty]
    Thickness mon = new(0, 100, 0, 0);

    [ObservableProperty]
    Thickness tue = new(0, 100, 0, 0);

    [ObservableProperty]
    Thickness wen = new(0, 100, 0, 0);

    [ObservableProperty]
    Thickness thu = new(0, 100, 0, 0);

    [ObservableProperty]
    Thickness fri = new(0, 100, 0, 0);

    [ObservableProperty]
    Thickness sat = new(0, 100, 0, 0);

    [ObservableProperty]
    Thickness sun = new(0, 100, 0, 0);

    [ObservableProperty]
    bool isNewHomeScreen;

    [ObservableProperty]
    DiagonalLinesDrawable diagonalLinesDrawable = new DiagonalLinesDrawable();

    private readonly BrightnessService _brightnessService;
    public HomeViewModel()
    {
        _api = ServiceProvider.GetService<Api>();
        _brightnessService = new BrightnessService();
        WhiteLogo = Statics.WhiteLogo;
        ShowCardGlow = Statics.ShowCardGlow;
        // Read once at construction, default false, and mirrored into Statics.NewHome; Get uses it
        // to decide whether the extra loaders run.
        IsNewHomeScreen = Preferences.Get("NewHome", false);
        Statics.NewHome = IsNewHomeScreen;

        // SetQr reads Statics.GymInfo, so gym info must already be loaded when this view model is
        // created.
        SetQr();
    }

    partial void OnSelectedMembershipChanged(MembershipModel oldValue, MembershipModel newValue)
    {
        // Only the selected card has InputTransperant false; the card that loses selection gets it
        // set back to true.
        if (oldValue != null) oldValue.InputTransperant = true;
        if (newValue != null) newValue.InputTransperant = false;

        HapticFeedback.Default.Perform(HapticFeedbackType.Click);
    }

    private void SetQr()
    {
        // Cloud mode shows no zoom hint, keeps the small QR at full scale and hides the big
        // dynamic QR until a code arrives.
        if (Statics.GymInfo.AccessControlCloudQR)
        {
            ZoomText = "";
            ZoomIcon = "";

            AvatarScale = 0;
            QrScale = 1;
            BigQrScale = 0;

            // When the timer ends while the QR view is open, OpenQr is called again and takes its
            // closing branch.
            TimerEndAction = async (x, y) =>
            {
                if (Statics.IsQr)
                {
                    await OpenQr();
                }
            };
        }
        else
        {
            // Static mode starts with the zoom-in hint and marks the QR as static.
            ZoomText = LocalizationHelper.GetText("ZoomIn");
            ZoomIcon = "\uE56B";

            AvatarScale = 0;
            QrScale = 1;

            StaticQr = true;
        }
    }

    private async Task GetMembership()
    {
        // A null list means the request failed; an empty list means the user has no memberships.
        List<MembershipModel> memberships = await _api.Membership.GetMembership(Statics.UserInfo.CardID);

        // On failure the method returns before the QR entry is shown or hidden and before the
        // loader is hidden.
        if(memberships == null) 
        {
            NoInternet = true;
            IsHasMemberships = false;
            Statics.NoMemberships = !IsHasMemberships;
            return;
        }

        Memberships = memberships.ToObservableCollection();
        IsHasMemberships = Memberships.Any();
        Statics.NoMemberships = !IsHasMemberships;

        // The general page hides its QR entry when there are no memberships and shows it
        // otherwise.
        if (Statics.NoMemberships) await Statics.GeneralPage.HideQr();
        else await Statics.GeneralPage.ShowQr();

        // The singular label is used only for exactly one membership, so zero also gets the plural
        // text.
        if (Memberships.Count == 1)
        {
            MembershipText = LocalizationHelper.GetText("Membership");
        }
        else
        {
            MembershipText = LocalizationHelper.GetText("Memberships");
        }

        // Counts up from 0 to the total in 250 ms; the int cast truncates intermediate values, so
        // 3 memberships step through 0, 1, 2 and 3.
        ElroTor.Services.Animations.CustomAnimation(Shell.Current, "membershipCount",
        (x) =>
        {
            MembershipCount = (int)x;
        }, 0, Memberships.Count, 250);

        // The page's loader is hidden here only while Statics.AppIsOpen is false.
        if (!Statics.AppIsOpen)
        {
            Statics.GeneralPage.HideLoad();
        }
    }

    private async Task GetVisits()
    {
        // Asks for per-month visit rows for the current UTC year.
        List<VisitCountModel> visits = await _api.Visit.GetMonthlyVisitsByClientId(Statics.UserInfo.ClientID, DateTime.UtcNow.Year);

        if (visits != null)
        {
            // The monthly figure is animated only when the server has a row for the current month.
            // Otherwise VisitsMonth keeps its previous value.
            VisitCountModel visitCountModel = visits.FirstOrDefault(x => x.MonthNumber == DateTime.UtcNow.Month);
            // The yearly figure is the sum of every returned row, whichever months are present.
            int visitsYears = visits.Sum(x => x.VisitsCount);
            
            if (visitCountModel != null)
            {
                ElroTor.Services.Animations.CustomAnimation(Shell.Current, "visitsMonth", 
                    (x) =>
                    {
                        VisitsMonth = (int)x;
                    }, 0, visitCountModel.VisitsCount, 1000);
            }

            ElroTor.Services.Animations.CustomAnimation(Shell.Current, "visitsYear", 
                (x) => 
                {
                    VisitsYear = (int)x;
                }, 0, visitsYears, 1000);

        }

        // The last visit is fetched even when the monthly call returned null.
        LastVisit = await _api.Visit.GetLastVisitByClientId(Statics.UserInfo.ClientID);

        if (LastVisit == null) IsHasVisit = false;
        else IsHasVisit = true;
    }

    private async Task GetSchedule()
    {
        // The window starts at the current UTC hour with minutes dropped (14:37 becomes 14:00), so
        // reservations that began earlier in this hour are still returned. It ends one minute
        // before the day after UtcToLocalTime.GetUtc of today's date.
        List<ReservationModel> reservations = await _api.Schedule.GetScheduleByClientId(Statics.UserInfo.ClientID, new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, DateTime.UtcNow.Hour, 0, 0), UtcToLocalTime.GetUtc(DateTime.UtcNow.Date).AddDays(1).AddMinutes(-1));


        // A failed call leaves TodaySchedule, the label and the counter unchanged.
        if (reservations == null)
        {
            NoInternet = true;
            return;
        }

        TodaySchedule = reservations.ToObservableCollection();

        // The first entry later than now, in the order the server returned them, is flagged as the
        // next reservation.
        var nextReservation = TodaySchedule.FirstOrDefault(x => x.Date > DateTime.UtcNow);

        if (nextReservation != null) nextReservation.IsNext = true;

        // As with memberships, only a count of exactly one uses the singular label.
        if (TodaySchedule.Count == 1)
        {
            ReservationText = LocalizationHelper.GetText("Reservation");
        }
        else
        {
            ReservationText = LocalizationHelper.GetText("ReservationsL");
        }

        ElroTor.Services.Animations.CustomAnimation(Shell.Current, "reservationCount", 
            (x) => 
            {
                ReservationCount = (int)x;
            }, 0, TodaySchedule.Count, 250);
    }

    private async Task GetGymShedule()
    {
        // With no gym selected, IsGymSelected keeps its previous value and nothing is requested.
        if (Statics.SelectedGym == null) return;
        IsGymSelected = true;

        // Covers the next 24 hours for the selected gym, starting now.
        List<ReservationModel> reservations = await _api.Schedule.GetSchedules(DateTime.UtcNow, DateTime.UtcNow.AddHours(24), Statics.SelectedGym.GymId);

        if (reservations != null)
        {
            reservations.ForEach(x => 
            {
                // Every returned reservation is marked for public display before filtering.
                x.IsPublicView = true;
            });

            // Entries with IsPass set are dropped, the rest are sorted by date, and at most five
            // are kept.
            GymSchedule = reservations.Where(x => !x.IsPass).OrderBy(x => x.Date).Take(5).ToObservableCollection();
        }
    }

    private async Task GetVisitsByHour()
    {
        // The week starts on the current culture's first day of the week; only the date part of
        // the result is used below.
        var startDate = GetFirstDateOfWeek(DateTime.UtcNow);

        // The query spans eight days minus one minute from the week start, but only the first
        // seven days are charted.
        var data = await _api.Visit.GetVisitsByClientId(Statics.UserInfo.ClientID, UtcToLocalTime.GetUtc(startDate.Date), UtcToLocalTime.GetUtc(startDate.Date).AddDays(8).AddMinutes(-1));

        if(data != null)
        {
            var days = Enumerable.Range(0, 7)
                                .Select(i => startDate.Date.AddDays(i))
                                .ToList();

            if (days == null) return;
            
            // Visits are grouped by the calendar date of TimeEnter, so a visit crossing midnight
            // counts toward the day it began.
            var groupedData = data.GroupBy(x => x.TimeEnter.Date).OrderBy(x => x.Key);

            var hours = new List<double>();
            foreach (var day in days)
            {
                var res = groupedData.FirstOrDefault(g => g.Key == day);

                if (res != null)
                {
                    // A visit without TimeLeft counts as one hour. For example, 18:00–19:30 plus
                    // an open visit from 10:00 gives 1.5 + 1.0 = 2.5 hours.
                    hours.Add(res.Sum(x => ((x.TimeLeft ?? x.TimeEnter.AddHours(1)) - x.TimeEnter).TotalHours));
                }
                else
                {
                    hours.Add(0);
                }
            }

            var margins = new List<double>();
            // When every day is 0, max is 0, but each day then takes the x <= 0 branch, so no
            // division by zero happens.
            var max = hours.Max();
            hours.ForEach(x => 
            {
                if (x <= 0)
                {
                    margins.Add(100);
                    return;
                }

                // The bar height is scaled to the busiest day and the margin is capped at 60, so
                // any day with visits shows at least 40% of a bar. With max 2.5, a 2.5 h day gives
                // 0, a 2.0 h day gives 20 and a 0.5 h day gives min(80, 60) = 60.
                margins.Add(Math.Min(100 - (x * (100 / max)), 60));
            });

            // Guards the fixed indexes below; seven days always produce seven margins here.
            if (margins.Count < 7) return;

            // Each bar animates its top margin from 100 (empty) to its computed value over 250 ms,
            // anchored on the main page.
            ElroTor.Services.Animations.CustomAnimation(Application.Current.MainPage, "ChartMon",
            (x) => 
            {
                Mon = new Thickness(0, x, 0, 0);
            }, 100, margins[0], 250);

            ElroTor.Services.Animations.CustomAnimation(Application.Current.MainPage, "ChartTue",
            (x) => 
            {
                Tue = new Thickness(0, x, 0, 0);
            }, 100, margins[1], 250);

            ElroTor.Services.Animations.CustomAnimation(Application.Current.MainPage, "ChartWed",
            (x) => 
            {
                Wen = new Thickness(0, x, 0, 0);
            }, 100, margins[2], 250);

            ElroTor.Services.Animations.CustomAnimation(Application.Current.MainPage, "ChartThu",
            (x) => 
            {
                Thu = new Thickness(0, x, 0, 0);
            }, 100, margins[3], 250);

            ElroTor.Services.Animations.CustomAnimation(Application.Current.MainPage, "ChartFri",
            (x) => 
            {
                Fri = new Thickness(0, x, 0, 0);
            }, 100, margins[4], 250);

            ElroTor.Services.Animations.CustomAnimation(Application.Current.MainPage, "ChartSat",
            (x) => 
            {
                Sat = new Thickness(0, x, 0, 0);
            }, 100, margins[5], 250);

            ElroTor.Services.Animations.CustomAnimation(Application.Current.MainPage, "ChartSun",
            (x) => 
            {
                Sun = new Thickness(0, x, 0, 0);
            }, 100, margins[6], 250);
        }
    }

    public static DateTime GetFirstDateOfWeek(DateTime date)
    {
        // Adding 7 keeps the value non-negative before the modulo. Wednesday (3) with a Monday (1)
        // week start gives 9 % 7 = 2 days back; Sunday (0) gives 6 days back to Monday.
        int daysToSubtract = 7 + (int)date.DayOfWeek - (int)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
        daysToSubtract %= 7;

        return date.AddDays(-daysToSubtract);
    }

    [RelayCommand]
    async Task Refresh()
    {
        // With animations disabled, card panning stays off while loading and is turned back on one
        // second after the refresh ends.
        IsCardPanEnable = Statics.AnimationEnable;

        NoInternet = false;

        IsRefreshing = true;

        await Get();

        IsRefreshing = false;

        if (!IsCardPanEnable)
        {
            await Task.Delay(1000);
            IsCardPanEnable = true;
        }
    }

    [RelayCommand]
    async Task Show()
    {
        // ShowInfoRefresh is set only after the first load completes.
        Showed = true;
        await Get();
        ShowInfoRefresh = true;
    }

    [RelayCommand]
    async Task NavigateTo()
    {
        // Reloads only when another part of the app has set UpdateHome, then clears the flag so
        // later navigations skip the reload.
        if (Statics.UpdateHome)
        {
            await Get();
            Statics.UpdateHome = false;
        }
    }

    async Task Get()
    {
        // When offline, only NoInternet is set and the existing data stays on screen.
        if (await App.CheckInternet(true))
        {
            // The loaders run one after another; a failed membership call still lets visits and
            // the schedule load.
            await GetMembership();
            await GetVisits();
            await GetSchedule();

            // With the older home layout, the gym schedule and weekly chart are never requested.
            if (!IsNewHomeScreen) return;
            await GetGymShedule();
            await GetVisitsByHour();
        }
        else
        {
            NoInternet = true;
        }
    }

    [RelayCommand]
    async Task GoToHistory()
    {
        Statics.GoToHomePage(4);
        await Task.Delay(0);
    }

    [RelayCommand]
    async Task GoToUserSchedule()
    {
        Statics.GoToHomePage(3);
        await Task.Delay(0);
    }

    [RelayCommand]
    async Task GoToGymSchedule()
    {
        Statics.GoToHomePage(1);
        await Task.Delay(0);
    }

    [RelayCommand]
    async Task ManageSubscriptions()
    {
        await NavigationService.NavigateTo(nameof(ManageMembershipView));
    }

    [RelayCommand]
    public async Task OpenQr()
    {
        if (!Statics.IsQr)
        {
            // Switches to the first home tab before the checks, so the user lands there even when
            // a dialog stops the opening.
            Statics.GoToHomePage(0);

            // Unpaid and frozen memberships block opening only in cloud QR mode.
            if (!SelectedMembership.Paid && Statics.GymInfo.AccessControlCloudQR)
            {
                await ShowDialog.Show(LocalizationHelper.GetText("NotPaidTitle"), LocalizationHelper.GetText("NotPaidText"), ShowDialog.Type.Info, "OK");
                return;
            }

            if (SelectedMembership.IsFrozen && Statics.GymInfo.AccessControlCloudQR)
            {
                await ShowDialog.Show(LocalizationHelper.GetText("MembershipIsFrozeТitle"), LocalizationHelper.GetText("MembershipIsFrozeText"), ShowDialog.Type.Info, "OK");
                return;
            }

            // The flag is set before the helpers because each of them reads Statics.IsQr to decide
            // whether to open or close.
            Statics.IsQr = true;
            // Card input is blocked during the transition; InputTransparent is restored at the
            // end, but IsUserInteractionEnabled stays false until the closing branch.
            Statics.GenaralCardView.IsUserInteractionEnabled = false;
            Statics.GenaralCardView.InputTransparent = true;
            await Statics.GeneralPage.HideQr();
            PrepareForTimer();
            ChangeCardTextColor("AlwaysBlack", "AlwaysGray");
            ToggleHint();
            ToggleAvatarQr();
            // ToggleUi and ToggleTimer are async void, so OpenQr does not wait for their
            // animations or the QR request; the following lines run right away.
            ToggleUi();
            ToggleTimer();
            // Full brightness is requested on open, and -1 is passed to the brightness service on
            // close.
            _brightnessService.SetBrightness(1);
            Statics.GoToHomePage(0);
            Statics.GenaralCardView.InputTransparent = false;
        }
        else
        {
            // Closing stops the timer first and calls the same helpers in roughly the reverse
            // order, with the flag already false.
            Statics.IsQr = false;
            ToggleTimer();
            ChangeCardTextColor("Black", "Gray600");
            ToggleUi();
            PrepareForTimer();
            ToggleAvatarQr();
            ToggleHint();
            await Statics.GeneralPage.ShowQr();
            Statics.GenaralCardView.IsUserInteractionEnabled = true;
            _brightnessService.SetBrightness(-1);
        }
    }

    void ChangeCardTextColor(string blackColor, string grayColor)
    {
        if (Statics.IsQr)
        {
            // The white overlay's scale grows from 0 to 15 over 250 ms on open and reverses on
            // close.
            Animations.CustomAnimation(Statics.CurrentPage, "whiteZoom",
                (x) =>
                {
                    WhiteScale = x;
                }, 0, 15, 250);
        }
        else
        {
            Animations.CustomAnimation(Statics.CurrentPage, "whiteUnZoom",
                (x) =>
                {
                    WhiteScale = x;
                }, 15, 0, 250);
        }

        BlackColor = Resources.Get<Color>(blackColor);
        GrayColor = Resources.Get<Color>(grayColor);
    }

    async void ToggleUi()
    {
        if (Statics.IsQr)
        {
            // Box and QRCode are made visible before animating in; when closing, they are hidden
            // only after their animations finish.
            Statics.Box.IsVisible = true;
            Statics.QRCode.IsVisible = true;
            // In cloud mode the grid slides up 500 units over 500 ms; in static mode it moves only
            // 50 over 250 ms.
            if (Statics.GymInfo.AccessControlCloudQR)
            {
                Animations.CustomAnimation(Statics.CurrentPage, "moveUp", 
                (x) => 
                {
                    GridY = x;
                }, 0, -500, 500);
            }
            else
            {
                Animations.CustomAnimation(Statics.CurrentPage, "moveUp", 
                (x) => 
                {
                    GridY = x;
                }, 0, -50, 250);
            }
            SetStatusBarStyle.Set(Resources.Get<Color>("Primary"), StatusBarStyle.LightContent);

            // With animations disabled, this waits 250 ms before running the combined animation.
            if (!Statics.AnimationEnable) await Task.Delay(250);

            await Animations.RunTogether(
                Statics.GeneralPage.caruselHeader.Hide(),
                Statics.GeneralPage.bTabBar.Hide(),
                Animations.ScaleTo(Statics.Box, 50, 500),
                Animations.TranslateTo(Statics.QRCode, 0, 0, false, 250),
                Animations.ScaleTo(Statics.QRCode, 1, 250)
            );

            // The timer and back control appear only in cloud mode, and only after the opening
            // animations finish.
            Statics.Timer.IsVisible = Statics.GymInfo.AccessControlCloudQR? true: false;
            Statics.QrBack.IsVisible = Statics.GymInfo.AccessControlCloudQR? true: false;
        }
        else
        {

            if (Statics.GymInfo.AccessControlCloudQR)
            {
                Animations.CustomAnimation(Statics.CurrentPage, "moveDown", 
                (x) => 
                {
                    GridY = x;
                }, -500, 0, 500);
            }
            else
            {
                Animations.CustomAnimation(Statics.CurrentPage, "moveDown", 
                (x) => 
                {
                    GridY = x;
                }, -50, 0, 250);
            }


            // When closing, the timer and back control are hidden immediately, before the
            // animations start.
            Statics.QrBack.IsVisible = false;
            Statics.Timer.IsVisible = false;
            SetStatusBarStyle.Set(Resources.Get<Color>("White"), Statics.StatusStyle);

            await Animations.RunTogether(
                Animations.ScaleTo(Statics.Box, 0, 500),
                Animations.TranslateTo(Statics.QRCode, 0, -350, false, 250),
                Animations.ScaleTo(Statics.QRCode, 0, 250),
                Statics.GeneralPage.caruselHeader.Show(),
                Statics.GeneralPage.bTabBar.Show()
                );

            Statics.Box.IsVisible = false;
            Statics.QRCode.IsVisible = false;
        }
    }


    void ToggleAvatarQr()
    {
        // The avatar/QR swap happens only in static QR mode.
        if (Statics.GymInfo.AccessControlCloudQR) return;
        if (Statics.IsQr)
        {
            // Opening shrinks the small QR from 1 to 0 while the avatar grows from 0 to 1, both
            // over 250 ms.
            Animations.CustomAnimation(Statics.CurrentPage, "zoomOutQR", 
                (x) => 
               {
                    QrScale = x;
                }, 1, 0, 250);
            Animations.CustomAnimation(Statics.CurrentPage, "zoomInAvatar", 
                (x) => 
                {
                    AvatarScale = x;
                }, 0, 1, 250);
        }
        else
        {
            Animations.CustomAnimation(Statics.CurrentPage, "zoomInQR", 
                (x) => 
               {
                    QrScale = x;
                }, 0, 1, 250);
            Animations.CustomAnimation(Statics.CurrentPage, "zoomOutAvatar", 
                (x) => 
                {
                    AvatarScale = x;
                }, 1, 0, 250);
        }
    }

    void ToggleHint()
    {
        // Cloud mode shows a "Back" label while open and no hint while closed; static mode
        // alternates between zoom-out and zoom-in.
        if (Statics.IsQr)
        {
            if (Statics.GymInfo.AccessControlCloudQR)
            {
                ZoomText = LocalizationHelper.GetText("Back");
                ZoomIcon = "\uE5C4";
            }
            else
            {
                ZoomText = LocalizationHelper.GetText("ZoomOut");
                ZoomIcon = "\uEB2D";
            }
        }
        else
        {
            if (Statics.GymInfo.AccessControlCloudQR)
            {
                ZoomText = "";
                ZoomIcon = "";
            }
            else
            {
                ZoomText = LocalizationHelper.GetText("ZoomIn");
                ZoomIcon = "\uE56B";
            }
        }
    }

    void PrepareForTimer()
    {
        // Only cloud mode locks card panning, and only while the QR is open.
        if (!Statics.GymInfo.AccessControlCloudQR) return;
        if (Statics.IsQr) IsCardPanEnable = false;
        else IsCardPanEnable = true;
    }

    async void ToggleTimer()
    {
        // Static mode has no timer and no server request.
        if (!Statics.GymInfo.AccessControlCloudQR) return;

        if (Statics.IsQr)
        {
            // If the device is offline or the request returns null, control falls through to
            // OpenQr, which closes the QR view because IsQr is still true.
            if (await App.CheckInternet(true))
            {
                ShowLoad = true;
                // The loader is shown for at least 250 ms before the request starts.
                await Task.Delay(250);

                // The date sent is local midnight converted to UTC.
                var result = await _api.Membership.GenerateQRCode(Statics.UserInfo.ClientID, Statics.UserInfo.CardID, SelectedMembership.ServiceID, SelectedMembership.ServiceDefinitionID, DateTime.Now.Date.ToUniversalTime(), SelectedMembership.GymId);
                // The loader is hidden on every answer: a code, the visit limit or none.
                ShowLoad = false;

                if (result != null)
                {
                    // When the visit limit is reached, the dialog is shown and OpenQr then closes
                    // the QR view.
                    if (result.HasReachedMaxVisits)
                    {
                        await ShowDialog.Show(LocalizationHelper.GetText("ReachedVisitTitle"), LocalizationHelper.GetText("ReachedVisitText"), ShowDialog.Type.Info, "OK");
                        await OpenQr();
                        return;
                    }
                    // The generated code is stored on the selected membership for display.
                    SelectedMembership.DynamicCode = result.QRCode;

                    ElroTor.Services.Animations.CustomAnimation(Statics.CurrentPage, "scaleUpQR",
                    (x) =>
                    {
                        BigQrScale = x;
                    }, 0, 1, 250);

                    // Both timer flags are set only after a code has been received.
                    PostStartTimer = true;
                    StartTimer = true;
                    return;
                }
            }


            await OpenQr();
        }
        else
        {
            // Closing scales the big QR down from 1 to 0 and clears both timer flags.
            ElroTor.Services.Animations.CustomAnimation(Statics.CurrentPage, "scaleDownQR",
            (x) =>
            {
                BigQrScale = x;
            }, 1, 0, 250);

            StartTimer = false;
            PostStartTimer = false;
        }
    }
}
