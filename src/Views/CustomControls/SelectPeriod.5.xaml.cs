using System.Linq;
using CommunityToolkit.Maui.Core.Extensions;
using ElroTor.Models;
using ElroTor.ViewModels;
using ElroTor.Resources.Language;
using Mopups.Services;
using CommunityToolkit.Maui.Views;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace ElroTor.Views.CustomControls;

public partial class SelectPeriod : ContentPage
{
}
