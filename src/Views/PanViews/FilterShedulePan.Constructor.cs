/*
 * Builds the FilterShedulePan page through its parameterless constructor.
 */
using AlohaKit.Animations;
using ElroTor.Models;
using ElroTor.ViewModels;
using PanCardView.Extensions;
using Mopups.Services;
using Microsoft.Maui.Controls;

namespace ElroTor.Views.PanViews;

public partial class FilterShedulePan : ContentPage
{
	public FilterShedulePan()
	{
		// Loads the page's markup controls, so named elements are set only after this call.
		InitializeComponent();
	}
}
