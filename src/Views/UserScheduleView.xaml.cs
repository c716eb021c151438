using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;

namespace ElroTor.Views;

/// <summary>
/// The "my reservations" tab: upcoming bookings of the selected family member and the way into
/// their waiting list.
/// </summary>
public partial class UserScheduleView : CaruselPage
{
    public UserScheduleView()
    {
        InitializeComponent();
        BindingContext = new UserScheduleViewModel();
    }
}
