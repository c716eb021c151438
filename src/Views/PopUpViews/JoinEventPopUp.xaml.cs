using ElroTor.ViewModels;

namespace ElroTor.Views.PopUpViews;

public partial class JoinEventPopUp : ContentPage
{
	
	/// <summary>
	/// Null when BindingContext is unset or holds another type.
	/// </summary>
	private ExplorEventViewModel ViewModel => BindingContext as ExplorEventViewModel;
}
