using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;

namespace ElroTor.Views;

public partial class GymScheduleView : CaruselPage
{
    /// <summary>
    /// The schedule's view model; the main page hands it the gym the user selects.
    /// </summary>
    public GymScheduleViewModel _gymScheduleViewModel;

    public GymScheduleView()
    {
        InitializeComponent();
        BindingContext = _gymScheduleViewModel = new GymScheduleViewModel();
    }
}
