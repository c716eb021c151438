using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using ElroTor.Models;
using Mopups.Pages;
using Mopups.Services;
using Newtonsoft.Json;
using Mopups.Interfaces;
using Microsoft.Maui.Controls;
namespace ElroTor.Views.PanViews;

#nullable disable

public partial class AddMembershipRequestView : ContentPage
{
}
