using ElroTor.Models;
using ElroTor.ViewModels;
using Mopups.Pages;

namespace ElroTor.Views.PanViews;

public partial class ExploreFreezeRequest : ContentPage
{
}
