/*
 * Code-behind for a page that binds to a shared view model, slides its header into place 250 ms
 * after loading, and sends the hardware back button to the view model's join-closing call.
 */
using ElroTor.Services;
using ElroTor.ViewModels;

namespace ElroTor.Views.PanViews
{
    public partial class JoinEventPan : ContentPage
    {
        private ExplorEventViewModel _explorEventViewModel;

        public JoinEventPan(ExplorEventViewModel vm)
        {
            InitializeComponent();
            _explorEventViewModel = vm;
            BindingContext = _explorEventViewModel;
        }

        async void ContentPage_Loaded(object sender, EventArgs e)
        {
            await Task.Delay(250);
            await Animations.TranslateTo(gHeader, 0, 0, false, 250);
        }

        protected override bool OnBackButtonPressed()
        {
            Close();

            // Returning true marks the back press as handled, so the default navigation does not
            // run and only CloseJoin acts.
            return true;
        }

        async void Close()
        {
            await _explorEventViewModel.CloseJoin();
        }
    }
}
