using ElroTor.ViewModels;

namespace ElroTor.Views.PanViews;

/// <summary>
/// The waiting lists of the member shown in "my reservations"; each entry can be left.
/// </summary>
public partial class WaitingListPan : ContentPage
{
	public WaitingListPan(UserScheduleViewModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
