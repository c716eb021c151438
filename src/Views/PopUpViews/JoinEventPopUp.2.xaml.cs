using System.Linq.Expressions;
using System.Timers;
using AlohaKit.Animations;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.Messaging;
using ElroTor.DataClient.ApiClients;
using ElroTor.DataClient.DataManager;
using ElroTor.Interfaces;
using ElroTor.Models;
using ElroTor.Services;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Services;

namespace ElroTor.Views.PopUpViews;

public partial class JoinEventPopUp : ContentPage
{
    private readonly PayPaypalClient _payPalClient;
    private readonly OnboardClient _onboardClient;
    private readonly SocialClient _socialClient;
    private readonly DataManager _dataManager;
    
    public JoinEventPopUp()
    {
        // Builds the XAML-declared controls before any other setup.
        InitializeComponent();
        
        // Each pop-up instance creates its own clients rather than receiving them through
        // injection.
        _onboardClient = new OnboardClient();
        _socialClient = new SocialClient();
        _payPalClient = new PayPaypalClient();
        _dataManager = new DataManager();     
    }
}
