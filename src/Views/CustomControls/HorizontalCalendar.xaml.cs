/*
 * Shows the days of one month as a scrolling list and keeps it in step with the bindable
 * SelectedDay, Reservations and ToggleScroll properties. When SelectedDay moves to another month
 * or year, FillDays rebuilds the day list, marks days that have reservations, binds the list,
 * animates the month caption and scrolls to the selected day. A change within the same month only
 * scrolls and selects. The previous/next buttons shift SelectedDay by a month, and a Today button
 * placed on the parent page is shown whenever today is out of view. The _isBusy and _loaded flags
 * hold off reloads and today checks until a load has finished.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Models;
using ElroTor.Services;

namespace ElroTor.Views.CustomControls;

public partial class HorizontalCalendar : ContentView
{
    public HorizontalCalendar()
    {
        InitializeComponent();
        bNextMonth.Action = new AsyncRelayCommand(NextMonth);
        bPrevMonth.Action = new AsyncRelayCommand(PrevMonth);
    }

    private ObservableCollection<DayModel> dayModels;

    private bool _loaded = false;
    /// <summary>
    /// Two-way, so a tapped day writes back to the bound source. The 1999 default differs in month
    /// or year from the current date, so the first assignment of the current date in Border_Loaded
    /// counts as a month change and starts the first FillDays.
    /// </summary>
    public static readonly BindableProperty SelectedDayProperty =
        BindableProperty.Create(
            propertyName: "SelectedDay",
            returnType: typeof(DateTime),
            declaringType: typeof(HorizontalCalendar),
            defaultValue: new DateTime(1999, 02, 02), defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnSelectedDayPropertyChanged);


    private static async void OnSelectedDayPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var control = (HorizontalCalendar)bindable;
        if (newvalue != null && control != null)
        {
            var _newDate = (DateTime)newvalue;
            var _oldDate = (DateTime)oldvalue;
            // Example: moving from 31 Jan to 1 Feb changes the month, so the list is rebuilt;
            // moving from 3 Jan to 20 Jan only scrolls and selects again.
            if (_oldDate.Month != _newDate.Month
                || _oldDate.Year != _newDate.Year)
            {
                await control.FillDays(_newDate.Month);
                if (_newDate.Month != DateTime.Now.Month)
                    control._Btoday.IsVisible = true;
            }
            else
            {
                await control.SelectDate();
            }
        }
    }
    private CustomButton? _Btoday;


    public DateTime SelectedDay
    {
        get => (DateTime)GetValue(SelectedDayProperty);
        set => SetValue(SelectedDayProperty, value);
    }

    private bool _isBusy = false;

    private bool _invert;

    /// <summary>
    /// The two ToggleVisibility calls must stay paired: the first shows the spinner and hides the
    /// list, and the second, on the main thread, swaps them back. While _isBusy is set, a further
    /// month change does not start another load.
    /// </summary>
    private async Task FillDays(int month)
    {
        if (_isBusy)
            return;
        _isBusy = true;
        ToggleVisibility();
        // A new list each load, so the one already bound as the list's items source is never
        // changed off the UI thread.
        dayModels = new();
        // The count of entries fixes the index rule used elsewhere: Feb 2024 gives 29 days at
        // indexes 0 to 28, so index = Day - 1.
        int days = DateTime.DaysInMonth(SelectedDay.Year, month);
        await Task.Run(async () =>
        {
            for (int i = 1; i <= days; i++)
            {
                var _date = new DateTime(SelectedDay.Year, SelectedDay.Month, i);
                dayModels.Add(new DayModel(_date, false, false));
            }
            await FillIsHasEvents();
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                ToggleVisibility();
                cvDays.ItemsSource = dayModels;
                await SetMonthYear(SelectedDay.Month, SelectedDay.Year);
                await SelectDate();
            });
            // The flags are cleared only after the main-thread step, including scrolling and
            // selection, has completed.
            _isBusy = false;
            _loaded = true;
        });
    }
    public static readonly BindableProperty ReservationsProperty =
       BindableProperty.Create(
           propertyName: "Reservations",
           returnType: typeof(List<ReservationModel>),
           declaringType: typeof(HorizontalCalendar),
           defaultValue: null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnReservationsPropertyChanged);


    private static async void OnReservationsPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var control = (HorizontalCalendar)bindable;
        if (newvalue != null && control != null)
        {
            await control.FillIsHasEvents();
        }
    }

    public List<ReservationModel>? Reservations
    {
        get => (List<ReservationModel>)GetValue(ReservationsProperty);
        set => SetValue(ReservationsProperty, value);
    }

    /// <summary>
    /// Clears every day's flag first, so null Reservations leaves all days unmarked. It then
    /// compares each day with the reservation dates on a worker thread and sets the flags back on
    /// the main thread. FillDays calls it before binding, and a change of Reservations calls it
    /// again.
    /// </summary>
    private async Task FillIsHasEvents()
    {
        if (dayModels == null)
            return;
        dayModels.ToList().ForEach(dayModel =>
        {
            dayModel.IsHasTasks = false;
        });
        if (Reservations == null)
            return;
        await Task.Run(() =>
        {
            dayModels.ToList().ForEach(dayModel =>
            {
                // Only the date part is compared, after each reservation date is converted with
                // UtcToLocalTime.GetLocal.
                if (Reservations.Where(x => UtcToLocalTime.GetLocal(x.Date).Date == dayModel.Date.Date).Any())
                    MainThread.BeginInvokeOnMainThread(() => dayModel.IsHasTasks = true);
            });
        });
    }

    public static readonly BindableProperty ToggleScrollProperty =
      BindableProperty.Create(
          propertyName: "ToggleScroll",
          returnType: typeof(bool),
          declaringType: typeof(HorizontalCalendar),
          defaultValue: false, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnToggleScrollPropertyChanged);


    /// <summary>
    /// Acts only after the first load and only on true. SelectDate resets ToggleScroll to false, so
    /// the property works as a trigger that can be set again.
    /// </summary>
    private static async void OnToggleScrollPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var control = (HorizontalCalendar)bindable;
        if (newvalue != null && control != null && (bool)newvalue && control._loaded)
        {
            // Setting SelectedDay fires its own handler, which reloads or selects; SelectDate then
            // runs again regardless.
            if (control.SelectedDay.Date != DateTime.Now.Date)
                control.SelectedDay = DateTime.Now;
            await control.SelectDate();
        }
    }


    public bool ToggleScroll
    {
        get => (bool)GetValue(ToggleScrollProperty);
        set => SetValue(ToggleScrollProperty, value);
    }

    private void ToggleVisibility()
    {
        aiLoad.IsVisible = !aiLoad.IsVisible;
        cvDays.IsVisible = !cvDays.IsVisible;
    }

    /// <summary>
    /// Polls every 50 ms until the control has a height, since scrolling needs a laid-out list. It
    /// then scrolls on the main thread. Example: the 15th maps to index 14; if the list is shorter,
    /// nothing is scrolled or selected.
    /// </summary>
    private async Task SelectDate()
    {
        await Task.Run(async () =>
        {
            while (Height <= 0)
                await Task.Delay(50);
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                if (dayModels != null)
                {
                    var _Index = SelectedDay.Day - 1;
                    if (dayModels.Count > _Index)
                    {
                        cvDays.ScrollTo(index: _Index, position: ScrollToPosition.MakeVisible, animate: true);
                        cvDays.SelectedItem = dayModels[_Index];
                        ToggleScroll = false;
                    }
                }
            });
        });
    }

    private async Task SetMonthYear(int month, int year)
    {
        DateTimeFormatInfo info = Thread.CurrentThread.CurrentUICulture.DateTimeFormat;
        // Wraps the neighbour months: January gives 12 on the previous button, and December gives
        // 1 on the next one.
        var _monthPrev = month - 1 == 0 ? 12 : month - 1;
        var _monthNext = month + 1 == 13 ? 1 : month + 1;
        bPrevMonth.Text = info.GetMonthName(_monthPrev);
        bNextMonth.Text = info.GetMonthName(_monthNext);
        lYear.Text = year.ToString();
        // The old month label is moved, faded and shrunk out. Its text is then replaced, it is
        // placed 50 units to the side chosen by _invert, and it is animated back in.
        await Animations.RunTogether(
            Animations.TranslateTo(lMonth, 50, 0, _invert, 250),
            Animations.FadeTo(lMonth, 0, 250),
            Animations.ScaleTo(lMonth, 0, 250));
        lMonth.Text = info.GetMonthName(month);
        lMonth.TranslationX = _invert ? 50 : -50;
        await Animations.RunTogether(
          Animations.TranslateTo(lMonth, 0, 0, _invert, 250),
          Animations.FadeTo(lMonth, 1, 250),
          Animations.ScaleTo(lMonth, 1, 250));
    }

    /// <summary>
    /// Runs its body only before the first load. Setting the current date starts the first
    /// FillDays, and the hidden Today button is added to the actions of the page two levels up.
    /// </summary>
    private void Border_Loaded(object sender, EventArgs e)
    {
        if (_loaded)
            return;
        SelectedDay = DateTime.Now;
        _Btoday = new CustomButton("\uE878", LocalizationHelper.GetText("Today")) { Orientation = StackOrientation.Vertical, Action = new AsyncRelayCommand(bToday_Clicked), IconSize = 20, FontSize = 15, IconType = "MaterialFill", ShowIndicator = true };
        _Btoday.IsVisible = false;
        ((CaruselPage)Parent.Parent).AddAction(_Btoday);
    }

    /// <summary>
    /// Acts only when App.CheckInternet(true) succeeds. It clears every IsSelcted flag before
    /// marking the tapped day. A day in the same month leads to SelectDate through the SelectedDay
    /// handler.
    /// </summary>
    private async void cvDays_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // An emptied selection picks no day.
        if (e.CurrentSelection.Count > 0 && await App.CheckInternet(true))
        {
            dayModels.ToList().ForEach(dayModel =>
            {
                dayModel.IsSelcted = false;
            });
            var _selection = ((DayModel)e.CurrentSelection[0]);
            SelectedDay = _selection.Date;
            _selection.IsSelcted = true;
        }
    }

    /// <summary>
    /// Moves to the last day of the previous month, e.g. 15 Mar 2024 becomes 29 Feb 2024. It is
    /// ignored while a load runs, and _invert picks the animation side.
    /// </summary>
    private async Task PrevMonth()
    {
        if (_isBusy)
            return;
        _invert = false;
        SelectedDay = new(
            SelectedDay
            .AddMonths(-1).Year,
            SelectedDay.AddMonths(-1).Month,
            DateTime.DaysInMonth(SelectedDay.AddMonths(-1).Year, SelectedDay.AddMonths(-1).Month));
        await Task.Delay(0);
    }
    /// <summary>
    /// Moves to the first day of the next month, e.g. 31 Jan becomes 1 Feb, so no day overflows.
    /// </summary>
    private async Task NextMonth()
    {
        if (_isBusy)
            return;
        _invert = true;
        SelectedDay = new(
            SelectedDay
            .AddMonths(1).Year,
            SelectedDay.AddMonths(1).Month,
            1);
        await Task.Delay(0);
    }

    private async Task bToday_Clicked()
    {
        SelectedDay = DateTime.Now;
        _Btoday.IsVisible = false;
    }

    private int _firstVisibleItemIndex;
    private int _lastVisibleItemIndex;

    /// <summary>
    /// Stores the visible index range, which CheckIsToday reads on each scroll.
    /// </summary>
    private void cvDays_Scrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        _firstVisibleItemIndex = e.FirstVisibleItemIndex;
        _lastVisibleItemIndex = e.LastVisibleItemIndex;
        CheckIsToday();
    }

    /// <summary>
    /// Hides the Today button only when the list shows the current month and year and today's index
    /// lies in the visible range. Example: with today the 10th, index 9 falls inside 5 to 12, so
    /// the button hides. The check is skipped until the first load.
    /// </summary>
    private void CheckIsToday()
    {
        if (!_loaded)
            return;
        if (_firstVisibleItemIndex <= DateTime.Now.Day - 1 &&
                _lastVisibleItemIndex >= DateTime.Now.Day - 1 &&
                SelectedDay.Month == DateTime.Now.Month && SelectedDay.Year == DateTime.Now.Year)
        {
            _Btoday.IsVisible = false;
        }
        else
        {
            _Btoday.IsVisible = true;
        }
    }
}
