using ElroTor.Models;
using ElroTor.Services;
using Mopups.Pages;

namespace ElroTor.Views.CustomControls;

public partial class SelectPeriod : ContentPage
{
	public SelectPeriod()
	{
		// Builds the XAML tree; named elements and tap handlers need it.
		InitializeComponent();
	}
}
