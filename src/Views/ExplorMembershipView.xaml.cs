/*
 * Loads the page's XAML, gives the visit list an item template built in code, then binds the page
 * to the supplied view model.
 */
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Maui.Views;
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;
using Microsoft.Maui.Controls;
using ZXing.Common;
using ZXing.Net.Maui;

namespace ElroTor.Views
{
    public partial class ExplorMembershipView : CustomPage
    {
        public ExplorMembershipView(ExplorMembershipViewModel vm)
        {
            InitializeComponent();
            // The visit list's item template is built in code (ExplorMembershipView.cs).
            cvVisits.ItemTemplate = LoadDataTemplate();
            // Set after the template, so the list already has its item template when it receives
            // data.
            BindingContext = vm;
        }
    }
}
