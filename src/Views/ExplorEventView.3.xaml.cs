using CommunityToolkit.Mvvm.ComponentModel;
using ElroTor.Services;
using ElroTor.ViewModels;
using ElroTor.Utility;
using ElroTor.Views.CustomControls;
using ElroTor.Models;
using AlohaKit.Animations;
using System.ComponentModel.DataAnnotations;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
namespace ElroTor.Views;

public partial class ExplorEventView : CustomPage
{
	

    /// <summary>
    /// The view model is injected and handed to the base page, which owns it; this page only builds
    /// its XAML.
    /// </summary>
    public ExplorEventView(ExplorEventViewModel viewModel) : base(viewModel)
    {
        // Builds the controls declared in the XAML; named elements are null until this runs.
        InitializeComponent();
    }
 
}
