/*
 * Constructs the XAML-compiled page; its constructor only loads the layout defined in markup.
 */
using AlohaKit.Animations;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Extensions;
using ElroTor.Models;
using ElroTor.ViewModels;

namespace ElroTor.Views.PanViews;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class JoinEventPan : ContentPage
{
	public JoinEventPan()
	{
		// Builds the controls declared in XAML; named elements stay null until this call runs.
		InitializeComponent();
	}
}
