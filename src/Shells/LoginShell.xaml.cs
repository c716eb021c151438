/*
 * Shell for the signed-out flow. Its constructor registers routes for the registration and
 * password recovery pages so they can be reached by type name, and each appearance of its content
 * reapplies the white status bar style.
 */
using ElroTor.Services;
using ElroTor.Views;
using ElroTor.Views.RegistrationViews;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Platform;
using Color = Microsoft.Maui.Graphics.Color;

namespace ElroTor.Shells
{
    public partial class LoginShell : Shell
    {
        #region Ctors

        public LoginShell()
        {
            InitializeComponent();
			
            Routing.RegisterRoute(nameof(RegistrationView), typeof(RegistrationView));
            Routing.RegisterRoute(nameof(RecoverPasswordView), typeof(RecoverPasswordView));
        }

        #endregion

        #region Event Handlers

        private void ShellContent_Appearing(object sender, EventArgs e)
        {
            SetStatusBarStyle.Set(Services.Resources.Get<Color>("White"), Statics.StatusStyle);
        }

        #endregion
    }
}
