/*
 * Backs a XAML-defined content view; the constructor only loads its markup.
 */
using ElroTor.Resources.Language;

namespace ElroTor.Views.RegistrationViews;

public partial class TermsAndConditionsView : ContentView
{
	public TermsAndConditionsView()
	{
		InitializeComponent();
	}


}
