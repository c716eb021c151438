/*
 * Supplies the page's parameterless constructor, which only calls InitializeComponent.
 */
namespace ElroTor.Views;

using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;

public partial class ExplorEventView : CustomPage
{
	public ExplorEventView()
	{
		InitializeComponent();
	}
}
