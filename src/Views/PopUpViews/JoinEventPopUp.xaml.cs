using ElroTor.Infrastructure;
using ElroTor.ViewModels;

namespace ElroTor.Views.PopUpViews;

/// <summary>
/// Booking straight from a class notification: shown modally over the app, it loads the class by
/// its schedule content id and offers the class-details booking flow in panel mode
/// (ExplorEventViewModel with IsPan, so going back pops this page).
/// </summary>
public partial class JoinEventPopUp : ContentPage
{
	readonly string _scheduleContentId;
	readonly Api _api;

	public JoinEventPopUp(string scheduleContentId)
	{
		InitializeComponent();
		_scheduleContentId = scheduleContentId;
		_api = ServiceProvider.GetService<Api>();
		BindingContext = new ExplorEventViewModel(_api) { IsPan = true };
	}

	/// <summary>
	/// Null when BindingContext is unset or holds another type.
	/// </summary>
	private ExplorEventViewModel ViewModel => BindingContext as ExplorEventViewModel;

	/// <summary>
	/// Runs once: an unknown id goes back with the generic error. After loading, the signed-in
	/// member (or the first linked profile) is selected, since booking here needs a profile.
	/// </summary>
	private async void ContentPage_Loaded(object sender, EventArgs e)
	{
		var vm = ViewModel;
		if (vm == null || vm.Reservation != null || vm.IsRefreshing)
			return;

		vm.IsRefreshing = true;
		var reservation = int.TryParse(_scheduleContentId, out int id) ? await _api.Schedule.GetScheduleContentById(id) : null;
		if (reservation == null)
		{
			vm.IsRefreshing = false;
			App.SomethingWentWrong();
			await vm.GoBackCommand.ExecuteAsync(null);
			return;
		}

		// A class from a notification is a gym timetable entry, as on the gym schedule.
		reservation.IsPublicView = true;
		vm.Reservation = reservation;
		await vm.LoadedCommand.ExecuteAsync(false);

		var user = vm.ConectedUser?.FirstOrDefault(x => x.ClientID == Statics.UserInfo?.ClientID) ?? vm.ConectedUser?.FirstOrDefault();
		if (vm.SelectedUser == null && user != null)
			await vm.SelectUserCommand.ExecuteAsync(user);
	}
}
