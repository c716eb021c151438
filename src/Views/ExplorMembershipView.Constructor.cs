/*
 * Creates the membership page and only loads its XAML-defined layout.
 */
using AlohaKit.Animations;
using Android.Views;
using ElroTor.Services;
using ElroTor.ViewModels;
using Newtonsoft.Json;
using ZXing;
using ZXing.Net.Maui;

namespace ElroTor.Views;

public partial class ExplorMembershipView : CustomControls.CustomPage
{
    public ExplorMembershipView()
    {
        // Controls named in the XAML stay null until this call returns.
        InitializeComponent();
    }
}
