using System.Linq.Expressions;
using System.Text.Json;
using ElroTor.Managers;
using ElroTor.Models;
using ElroTor.Other;
using ElroTor.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Services;


namespace ElroTor.Views;

public partial class HomeView : CustomControls.CaruselPage
{
    public HomeView()
    {
        InitializeComponent();
        // GetService returns null if HomeViewModel is unregistered, leaving every card binding
        // empty without an error.
        BindingContext = MauiProgram.ServiceProvider.GetService<HomeViewModel>();
    }
}
