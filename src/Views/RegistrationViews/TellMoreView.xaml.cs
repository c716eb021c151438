/*
 * Code-behind for a MAUI content view; its constructor only builds the XAML-declared layout.
 */
using ElroTor.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace ElroTor.Views.RegistrationViews
{
    public partial class TellMoreView : ContentView
    {
        public TellMoreView()
        {
            InitializeComponent();
        }
    }
}
