using ElroTor.Services;
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;

namespace ElroTor.Views;

/// <summary>
/// The main page (root of AppShell): the carousel of tabs with the shared header and tab bar, the
/// gym side bar, the QR button and the full-screen QR state that HomeViewModel drives.
/// </summary>
public partial class CaruselView : CustomPage
{
    private readonly CaruselViewModel _caruselViewModel;

    public CaruselView(CaruselViewModel vm)
    {
        InitializeComponent();
        // The countdown belongs to the home tab's QR state (the first tab is HomeView).
        gTimer.BindingContext = vm.CaruselViews[0].BindingContext;
        gQr.BindingContext = gTimer.BindingContext;
        _caruselViewModel = vm;
        BindingContext = vm;

        // The parts other screens reach through Statics.
        Statics.GeneralPage = this;
        Statics.GenaralCardView = cvPages;
        Statics.Box = bxQr;
        Statics.QRCode = gQr;
        Statics.Timer = gTimer;
        Statics.QrBack = bQrBack;
    }

    public async Task ShowSideBar()
    {
        gSideBar.IsVisible = true;
        await Animations.TranslateTo(bSideBar, 0, 0);
    }

    public async Task HideSideBar()
    {
        await Animations.TranslateTo(bSideBar, -400, 0);
        gSideBar.IsVisible = false;
    }

    public async Task ShowQr()
    {
        gQrButton.IsVisible = true;
        await Animations.ScaleTo(gQrButton, 1);
    }

    public async Task HideQr()
    {
        await Animations.ScaleTo(gQrButton, 0);
        gQrButton.IsVisible = false;
    }

    /// <summary>
    /// Removes the start-up cover; from here on the app counts as open (a tapped notification
    /// waits for this).
    /// </summary>
    public async void HideLoad()
    {
        Statics.AppIsOpen = true;
        // The unseen count fetched at login is shown once the app is open (and again on return below).
        caruselHeader.SetNoty();
        await Animations.FadeTo(gLoad, 0);
        gLoad.IsVisible = false;
    }

    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        caruselHeader.SetNoty();
        base.OnNavigatedTo(args);
    }

    public void ChangeSelectGym(int gymId)
    {
        _caruselViewModel.ChangeSelectGym(gymId);
    }
}
