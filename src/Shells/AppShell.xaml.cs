/*
 * Main Shell for the signed-in app. It registers routes for its detail pages and consumes the
 * hardware back button while a popup is flagged open. It also styles the Android system bars when
 * its content appears. The status bar is restyled on every appearance, while the window flag,
 * navigation bar colour and server culture are set only on the first appearance, guarded by
 * _loaded.
 */
using Android.Views;
using ElroTor.Services;
using ElroTor.Views;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Platform;
using Application = Microsoft.Maui.Controls.Application;
using Color = Microsoft.Maui.Graphics.Color;

namespace ElroTor.Shells
{
    public partial class AppShell : Shell
    {
        #region Fields

        /// <summary>
        /// Set on the first ShellContent_Appearing so the one-time window and culture setup runs
        /// once per shell instance.
        /// </summary>
        private bool _loaded;

        #endregion

        #region Ctors

        public AppShell()
        {
            InitializeComponent();
           

            RegistringRoute();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each route name is the view's type name, so callers navigate with nameof(View) and Shell
        /// builds that page type.
        /// </summary>
        private void RegistringRoute()
        {
            Routing.RegisterRoute(nameof(ManageMembershipView), typeof(ManageMembershipView));
            Routing.RegisterRoute(nameof(ExplorMembershipView), typeof(ExplorMembershipView));
            Routing.RegisterRoute(nameof(UpcomingMembershipsView), typeof(UpcomingMembershipsView));
            Routing.RegisterRoute(nameof(UserScheduleView), typeof(UserScheduleView));
            Routing.RegisterRoute(nameof(ExplorEventView), typeof(ExplorEventView));
            Routing.RegisterRoute(nameof(Views.Settings), typeof(Views.Settings));
            Routing.RegisterRoute(nameof(DeactivateAccountView), typeof(DeactivateAccountView));
            Routing.RegisterRoute(nameof(MembershipRequestView), typeof(MembershipRequestView));
            Routing.RegisterRoute(nameof(MembershipRequestHistoryView), typeof(MembershipRequestHistoryView));
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so while a popup is up the shell neither
            // pops a page nor exits.
            if (Statics.IsPopUp)
            {
                return true;
            }
            
            return base.OnBackButtonPressed();
        }

        #endregion

        #region Event Handlers

        private void ShellContent_Appearing(object sender, EventArgs e)
        {
            
            SetStatusBarStyle.Set(Services.Resources.Get<Color>("White"), Statics.StatusStyle);

            if (_loaded)
            {
                return;
            }
            _loaded = true;
            Platform.CurrentActivity.Window.ClearFlags(WindowManagerFlags.LayoutNoLimits);
            // Any theme other than Light, including Unspecified, gets the dark grey navigation
            // bar.
            if (Application.Current.UserAppTheme == AppTheme.Light)
            {
                Platform.CurrentActivity.Window.SetNavigationBarColor(Color.FromRgb(255,255,255).ToAndroid());
            }
            else
            {
                Platform.CurrentActivity.Window.SetNavigationBarColor(Color.FromRgb(42, 42, 42).ToAndroid());
            }

            // The culture is changed only when gym info carries a currency; otherwise it is left
            // as it is.
            if (Statics.GymInfo != null && !string.IsNullOrEmpty(Statics.GymInfo.Currency))
            {
                 App.SetServerCulture(Statics.GymInfo.Currency);
            }
        }

        #endregion
    }
}
