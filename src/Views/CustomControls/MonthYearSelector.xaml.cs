/*
 * Provides a month-and-year picker: twelve month items in a collection view, previous and next
 * year buttons, an animated year label, and one chart value per month. Changes flow through
 * SelectedDay. The year buttons shift it by a year, and picking a month sets it to the 1st of that
 * month. Its change callback then syncs SelectedMonth and SelectedYear, relabels the month items,
 * reselects the month in the list, and animates the year label when the year changes. Assigning
 * ChartValues pushes each month's value and the shared maximum into the month items, one month
 * every 250 ms.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Models;
using ElroTor.Services;

namespace ElroTor.Views.CustomControls;

public partial class MonthYearSelector : ContentView
{
    /// <summary>
    /// Two-way, so month taps and year buttons write back to a bound source; the callback only
    /// reacts when the new value differs from the old one in month or year.
    /// </summary>
    public static readonly BindableProperty SelectedDayProperty =
        BindableProperty.Create(
            propertyName: nameof(SelectedDay),
            returnType: typeof(DateTime),
            declaringType: typeof(MonthYearSelector),
            defaultValue: new DateTime(1999, 2, 2),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnSelectedDayPropertyChanged);

    private static async void OnSelectedDayPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var control = (MonthYearSelector)bindable;
        if (newvalue != null && control != null)
        {
            var newDateTime = (DateTime)newvalue;
            var oldDateTime = (DateTime)oldvalue;
            // A change of day alone does nothing here, so 3 March to 20 March leaves the list
            // untouched; March 2023 to April 2023 reselects the month but skips the year
            // animation.
            if (oldDateTime.Month != newDateTime.Month
                || oldDateTime.Year != newDateTime.Year)
            {
                control.SelectedMonth = newDateTime.Month;
                control.SelectedYear = newDateTime.Year;
                control.SetMonths();
                await control.SelectDate();
                if (oldDateTime.Year != newDateTime.Year)
                {
                    await control.SetLable();
                }
            }
        }
    }

    public DateTime SelectedDay
    {
        get => (DateTime)GetValue(SelectedDayProperty);
        set => SetValue(SelectedDayProperty, value);
    }

    public static readonly BindableProperty ChartValuesProperty =
        BindableProperty.Create(
            propertyName: nameof(ChartValues),
            returnType: typeof(List<int>),
            declaringType: typeof(MonthYearSelector),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnChartValuesPropertyChanged);

    /// <summary>
    /// Null lists are ignored; each newly assigned list restarts the staggered fill.
    /// </summary>
    private static async void OnChartValuesPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var control = (MonthYearSelector)bindable;
        if (newvalue != null && control != null)
        {
            await control.FillCharts();
        }
    }

    public List<int> ChartValues
    {
        get => (List<int>)GetValue(ChartValuesProperty);
        set => SetValue(ChartValuesProperty, value);
    }

    private ObservableCollection<MonthModel> _months;
    /// <summary>
    /// Set by the year buttons (true for next, false for previous) and passed to the label
    /// animations, where it also decides whether the new year text starts at +50 or -50.
    /// </summary>
    private bool _invert = false;
    public int SelectedMonth { get; set; }
    public int SelectedYear { get; set; }

    public MonthYearSelector()
    {
        InitializeComponent();
        // SelectedYear starts at the current UTC year, while SelectedDay keeps its default until
        // something sets it.
        SelectedYear = DateTime.UtcNow.Year;
        nextYear.Action = new AsyncRelayCommand(NextYear);
        prevYear.Action = new AsyncRelayCommand(PrevYear);

        _months = new ObservableCollection<MonthModel>();
        FillMonths();
    }

    private void FillMonths()
    {
        var monthsNumber = Enumerable.Range(1, 12).ToList();
        foreach (var i in monthsNumber)
        {
            _months.Add(new MonthModel(i));
        }
        cvMonth.ItemsSource = _months;
    }

    private async Task NextYear()
    {
        _invert = true;
        // AddYears keeps month and day where it can, so 29 Feb 2024 becomes 28 Feb 2025.
        SelectedDay = SelectedDay.AddYears(1);
        SetMonths();
        await Task.Delay(0);
    }

    private async Task PrevYear()
    {
        _invert = false;
        SelectedDay = SelectedDay.AddYears(-1);
        SetMonths();
        await Task.Delay(0);
    }

    private void SetMonths()
    {
        _months.ToList().ForEach(x => x.SetLable(x.Month, SelectedDay.Year));
    }

    private async Task SetLable()
    {
        // Neighbour years on the buttons, e.g. 2024 shows 2023 and 2025.
        nextYear.Text = (SelectedYear + 1).ToString();
        prevYear.Text = (SelectedYear - 1).ToString();

        // Animates the old year out, swaps the text, offsets the label, then animates it back to
        // the centre.
        await Animations.RunTogether(
            Animations.TranslateTo(lYear, 50, 0, _invert),
            Animations.FadeTo(lYear, 0),
            Animations.ScaleTo(lYear, 0));

        lYear.Text = SelectedYear.ToString();
        lYear.TranslationX = _invert ? 50 : -50;

        await Animations.RunTogether(
            Animations.TranslateTo(lYear, 0, 0, _invert),
            Animations.FadeTo(lYear, 1),
            Animations.ScaleTo(lYear, 1));
    }

    private async Task SelectDate()
    {
        await Task.Run(async () =>
        {
            // Polls every 50 ms off the main thread until the view has a height, then scrolls and
            // selects on the main thread; setting SelectedItem raises cvMonth_SelectionChanged.
            while (this.Height <= 0)
            {
                await Task.Delay(50);
            }
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                cvMonth.ScrollTo(SelectedDay.Month - 1, -1, ScrollToPosition.MakeVisible, true);
                cvMonth.SelectedItem = _months[SelectedDay.Month - 1];
            });
        });
    }

    private void cvMonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Clears the highlight on every month before marking the newly chosen one.
        _months.ToList().ForEach(month => month.IsSelcted = false);
        var selcted = (MonthModel)e.CurrentSelection[0];
        SelectedMonth = selcted.Month;
        // Selecting another month resets the day to the 1st of that month in SelectedYear; the
        // month of the day already set, as SelectDate selects it, keeps that day.
        if (SelectedDay.Month != SelectedMonth || SelectedDay.Year != SelectedYear)
            SelectedDay = new DateTime(SelectedYear, SelectedMonth, 1);
        cvMonth.ScrollTo(selcted.Month - 1, -1, ScrollToPosition.MakeVisible, true);
        selcted.IsSelcted = true;
    }

    private async Task FillCharts()
    {
        // One maximum is shared by all twelve items, e.g. values peaking at 7 give every item Max
        // 7.
        var max = ChartValues.Max();
        lMax.Text = max.ToString();
        await Task.Run(async () =>
        {
            foreach (var item in _months)
            {
                // The bound month models change on the main thread; only the wait runs off it.
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    item.Value = ChartValues[item.Month - 1];
                    item.Max = max;
                });
                // Staggers the months, so a full year takes about three seconds to fill.
                await Task.Delay(250);
            }
        });
    }
}
