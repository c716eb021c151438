using AlohaKit.Animations;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Models;
using ElroTor.ViewModels;
using Microsoft.Maui.Layouts;

namespace ElroTor.Views.PanViews;

public partial class FilterShedulePan : ContentPage {
	public FilterShedulePan(GymScheduleViewModel vm) {
		this.InitializeComponent();
		this.BindingContext = vm;
	}

	/// <summary>
	/// The page is kept and pushed again, and closing slides the panel up out of view, so every
	/// showing slides it back in.
	/// </summary>
	private async void ContentPage_Appearing(object sender, EventArgs e) {
		await Services.Animations.TranslateTo(gHeader, 0, 0, false, 250);
	}
}
