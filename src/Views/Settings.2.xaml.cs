using ElroTor.Models;
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;
using System.Collections.ObjectModel;

namespace ElroTor.Views;

public partial class Settings : CustomPage
{
}
