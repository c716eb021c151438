/*
 * Provides a factory for a data template whose rows bind an image and a label to each item's Icon
 * and Name.
 */
using Mopups.Pages;
using Mopups.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElroTor.Models;
using Microsoft.Maui.Controls.Shapes;

namespace ElroTor.Views.PanViews
{
    public partial class FilterShedulePan : ContentPage
    {
        // Item template for a filter option: its icon beside its name.
        private static DataTemplate CreateFilterTemplate()
        {
            // The factory builds fresh views each time the template is instantiated, so rows never
            // share controls.
            return new DataTemplate(() =>
            {
                var icon = new Image();
                // The path is resolved against each row's BindingContext.
                icon.SetBinding(Image.SourceProperty, nameof(FilterModel.Icon));

                var name = new Label();
                name.SetBinding(Label.TextProperty, nameof(FilterModel.Name));

                // Icon is added first, so it appears before the name.
                return new HorizontalStackLayout
                {
                    Children = { icon, name }
                };
            });
        }
    }
}
