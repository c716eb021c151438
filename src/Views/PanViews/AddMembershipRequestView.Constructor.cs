/*
 * Sets up a MAUI page whose XAML markup is compiled at build time.
 */
using ElroTor.Models;
using ElroTor.Resources.Language;
using ElroTor.Services;
using Microsoft.Maui.Controls;

namespace ElroTor.Views.PanViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AddMembershipRequestView : ContentPage
{
	public AddMembershipRequestView()
	{
		// Loads the XAML-declared controls; any code touching them must run after this call.
		InitializeComponent();
	}
}
