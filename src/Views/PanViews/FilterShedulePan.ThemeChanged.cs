namespace ElroTor.Views.PanViews;

public partial class FilterShedulePan : ContentPage
{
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
            // Detaches the theme handler, should anything have attached it.
            Application.Current.RequestedThemeChanged -= Current_RequestedThemeChanged;
        }
    }
}
