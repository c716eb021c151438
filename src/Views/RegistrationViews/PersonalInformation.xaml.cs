/*
 * Content view whose constructor only builds the controls declared in its paired XAML.
 */
using System.Diagnostics.CodeAnalysis;
namespace ElroTor.Views.RegistrationViews;
public partial class PersonalInformation : ContentView
{
	public PersonalInformation()
	{
		InitializeComponent();
	}
}
