using Entity_Models.Others;
using ElroTor.Models;
using ElroTor.ViewModels;
using ElroTor.ViewModels.GR_BS;
using Mopups.Pages;

namespace ElroTor.Views.PanViews;

public partial class ExploreFreezeRequest : ContentPage
{
	/// <summary>
	/// Builds the page from its XAML; no binding context is set here.
	/// </summary>
	public ExploreFreezeRequest()
	{
		InitializeComponent();
	}
}
