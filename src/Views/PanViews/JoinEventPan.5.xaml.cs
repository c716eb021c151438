using AlohaKit.Animations;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Views.ViewModels;
using ZXing.Net.Maui;

namespace ElroTor.Views.PanViews;

public partial class JoinEventPan : ContentPage
{
	public JoinEventPan()
	{
		InitializeComponent();

        // The command is assigned before the model becomes the binding context, so the filter
        // button binds to a working command from the first layout.
        JoinEventModel joinEventModel = new JoinEventModel();

        joinEventModel.AddFilterButtonCommand = new AsyncRelayCommand(ClickMe);
       
        this.BindingContext = joinEventModel;
    }
}
