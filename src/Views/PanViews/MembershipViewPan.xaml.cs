/*
 * Shows one membership by binding the page to the model it receives, then flips Card to the right
 * once the page has loaded.
 */
using AlohaKit.Animations;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.ViewModels;

namespace ElroTor.Views.PanViews;

public partial class MembershipViewPan : ContentPage
{
    public MembershipViewPan(MembershipModel membership)
    {
        InitializeComponent();
        this.BindingContext = membership;
    }

    private async void ContentPage_Loaded(object sender, EventArgs e)
    {
        // The handler is async void to match the Loaded event signature, so the flip is awaited
        // here.
        await Animations.Flip(Card, FlipAnimation.FlipDirection.Right,"500");
    }
}
