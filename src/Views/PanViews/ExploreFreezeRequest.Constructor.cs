/*
 * Gives the ExploreFreezeRequest page a parameterless constructor that only builds the interface
 * declared in its markup.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Behaviors;
using ElroTor.Helpers;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Views.PopUpViews;
using Microsoft.Maui.Controls;
using Mopups.Services;
using System.Net.Http.Json;

namespace ElroTor.Views.PanViews;

public partial class ExploreFreezeRequest : ContentPage
{
	public ExploreFreezeRequest()
	{
		// Must run before other code uses the page's named controls, since it creates them from
		// the markup.
		InitializeComponent();

	}
}
