using ElroTor.ViewModels.PanViewModels;

namespace ElroTor.Views.PanViews;

public partial class FilterShedulePan : ContentPage
{
    public FilterShedulePan()
	{
        InitializeComponent();
        // Falls back to 1 when no "ApplyForClasses" value has been saved yet, so the view model
        // always gets a number.
        int appliesTo = Preferences.Get("ApplyForClasses", 1);
        BindingContext = new FilterSheduleVM(null, null, appliesTo);

        // Application.Current can be null, so the theme handler is attached only when an
        // application instance exists.
        if (Application.Current != null)
        {
            Application.Current.RequestedThemeChanged += Current_RequestedThemeChanged;
        }
    }

    /// <summary>
    /// Themeni niko o'zgartirganini qabul qilish uchun
    /// </summary>
    private void Current_RequestedThemeChanged(object? sender, AppThemeChangedEventArgs e)
    {
        switch (e.RequestedTheme)
        {
            case AppTheme.Light:
                break;
            case AppTheme.Dark:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Destructor
    /// </summary>
    ~FilterShedulePan()
    {
        if (Application.Current != null)
        {
            // Detaches the same handler the constructor attached, under the same null check.
            Application.Current.RequestedThemeChanged -= Current_RequestedThemeChanged;
        }
    }
}
