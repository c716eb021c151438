using ElroTor.Helpers;
using ElroTor.Helpers.ApiService;
using ElroTor.Models;
using ElroTor.ViewModels;
using ElroTor.ViewModels.Popups;
using ElroTor.Views.CustomControls;
using Mopups.Services;
using Microsoft.Maui.Controls;

namespace ElroTor.Views;

[QueryProperty(nameof(IsNeedRefresh), "IsNeedRefresh")]
public partial class HomeView : CaruselPage
{
    /// <summary>
    /// Set through Shell query parameter "IsNeedRefresh" so other screens can ask for a reload on
    /// return.
    /// </summary>
    public bool IsNeedRefresh
    {
        // Stored on HomeViewModel, not the page; the page only forwards it.
        get => HomeViewModel.IsNeedRefresh;
        set => HomeViewModel.IsNeedRefresh = value;
    }
}
