/*
 * Holds the display state of one month's cell in a bar chart: a three-letter month name, text and
 * border colors, and the bar's top margin and label. SetLable records whether the cell is the
 * current month. Select and Unselect use that flag to pick colors when IsSelcted changes. Set
 * Value before Max, because the Max setter computes the bar height from Value and starts the
 * animations.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using ElroTor.Services;


using Color = Microsoft.Maui.Graphics.Color;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace ElroTor.Models;
using Resources = ElroTor.Services.Resources;

public partial class MonthModel : ObservableObject
{
    [ObservableProperty]
    private int month;

    [ObservableProperty]
    private string monthText;

    [ObservableProperty]
    private Color textColor = Resources.Get<Color>("Gray600");

    [ObservableProperty]
    private Color borderColor = Colors.Transparent;

    [ObservableProperty]
    private Thickness barCharThiknes = new(0, 100, 0, 0);

    [ObservableProperty]
    private string barCharText = "0";

    [ObservableProperty]
    private bool isToday;

    [ObservableProperty]
    private bool isBarVisible;

    public bool IsSelcted
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            if (value)
            {
                Select();
            }
            else
                Unselect();
        }
    }

    public int Value
    {
        get => _value;
        set
        {
            _value = value;
            // This setter only ever shows the bar. For a zero value it is hidden later, in
            // FillChartBar.
            if (_value != 0)
            {
                IsBarVisible = true;
            }
        }
    }
    public double Max
    {
        get => _max;
        set
        {
            _max = value;
            if (value <= 0)
            {
                // A non-positive Max skips the division, and a margin of 100 leaves the bar empty.
                _topMargin = 100;
            }
            else
            {
                // For example, Value 30 and Max 60 give 100 - 30 * (100 / 60) = 50, so the bar
                // fills half its height.
                _topMargin = 100 - Value * (100 / _max);
            }

            FillChartBar();
        }
    }

    public MonthModel(int month)
    {
        Month = month;

        var culture = Thread.CurrentThread.CurrentUICulture.DateTimeFormat;

        var monthName = culture.GetMonthName(month);
        // Names of three characters or fewer are kept whole.
        MonthText = monthName.Length > 3 ? monthName[..3] : monthName;

        SetLable(month, DateTime.Now.Year);
    }

    public void SetLable(int month, int year)
    {
        // IsToday is updated even while the cell is selected, so a later Unselect restores the
        // right color.
        if (month == DateTime.Now.Date.Month && year == DateTime.Now.Year)
        {
            IsToday = true;
            if (IsSelcted)
            {
                return;
            }

            TextColor = Resources.Get<Color>("Primary");
            return;
        }

        IsToday = false;
        if (IsSelcted)
        {
            return;
        }

        TextColor = Resources.Get<Color>("Gray600");
    }

    private void Select()
    {
        TextColor = Resources.Get<Color>("AlwaysWhite");
        BorderColor = Resources.Get<Color>("Primary");
    }

    private void Unselect()
    {
        if (IsToday)
        {
            TextColor = Resources.Get<Color>("Primary");
        }
        else
        {
            TextColor = Resources.Get<Color>("Gray600");
        }
        BorderColor = Colors.Transparent;
    }
    int _value;
    double _topMargin;
    double _max;
    bool _isSelected;

    async void FillChartBar()
    {
        // Each animation name includes Month, so every month animates on its own. The margin runs
        // from 100 down to _topMargin.
        Animations.CustomAnimation(Application.Current.MainPage, $"{Month}barChar", x => { BarCharThiknes = new Thickness(0, x, 0, 0); }, 100, _topMargin, 250);
        Animations.CustomAnimation(Application.Current.MainPage, $"{Month}barChar1", x => { BarCharText = x.ToString("0"); }, 0, Value, 250);
        if (Value == 0)
        {
            // The bar is hidden 200 ms after the animations start.
            await Task.Delay(200);
            IsBarVisible = false;
        }
    }
}
