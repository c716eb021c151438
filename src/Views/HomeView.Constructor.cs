/*
 * Constructs the home carousel tab: it builds the XAML content first, then sets a new
 * HomeViewModel as the binding context.
 */
using System.Linq.Expressions;
using System.Text.Json;
using ElroTor.Models;
using ElroTor.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Services;


namespace ElroTor.Views;

public partial class HomeView : CustomControls.CaruselPage
{
    public HomeView()
    {
        InitializeComponent();
        BindingContext = new HomeViewModel();
    }
}
