using AlohaKit.Animations;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Models;
using ElroTor.ViewModels;
using Microsoft.Maui.Layouts;

namespace ElroTor.Views.PanViews;

public partial class FilterShedulePan : ContentPage {
	public FilterShedulePan(IAsyncRelayCommand backCommand, bool isClosedBack = true) {
		this.InitializeComponent();
        // The view model keeps the caller's back command so that closing the panel can hand
        // control back.
        this.BindingContext = this.viewModel = new GymScheduleViewModel(backCommand, isClosedBack);

        this.viewModel?.InitFilters();
	}

	private async void OnCloseFilters(object sender, EventArgs e) {
		// Skips the slide-out while FilterClosedCommand is still running, so a second close tap
		// cannot start another animation over the one already in flight.
		if ((this.viewModel?.FilterClosedCommand != null) && (!this.viewModel.FilterClosedCommand.IsRunning)) {
			this.Filters.HorizontalLayout = LayoutAlignment.Start;
			await this.Filters.TranslateHorizontally(this.ContentPanel.MinX - this.ContentPanel.X, AnimationDuration, AnimationEasing);
		}
	}

	private async void OnViewFilters(object sender, EventArgs e) {
		this.Filters.HorizontalLayout = LayoutAlignment.Center;
		await this.Filters.TranslateHorizontally(this.ContentPanel.MinX - this.ContentPanel.X, 1, AnimationDuration, AnimationEasing);
		await Task.Delay(100);
	}

	/// <summary>
	/// A non-empty search text makes this button reload the filters instead of closing, so the
	/// panel only closes once the search is empty.
	/// </summary>
	private void OnCloseOrSearchFilter(object sender, EventArgs e) {
		if (!string.IsNullOrEmpty(this.viewModel?.FilterSearch)) {
			this.viewModel?.InitFilters();
			return;
		}
		this.OnCloseFilters(sender, e);
	}
    private void OnSearchFilterResult(object sender, EventArgs e) {
        this.viewModel?.InitFilters(this.viewModel.FilterSearch);
    }
}
