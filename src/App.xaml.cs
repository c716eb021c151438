/*
 * Boots the application and runs the session around it: the constructor applies developer mode,
 * culture and per-package branding, then shows a start shell, and OnStart decides between the
 * login shell and an automatic login from saved credentials. Login authenticates, loads user and
 * gym data into the shared Statics state, swaps in the main shell, and then registers the push
 * token and loads the notification count in the background. Push notification handlers, resume and
 * sleep hooks, and Logout all read and reset the same Statics fields. Static helpers for
 * connectivity checks, error dialogs, culture, error logging and theme colours are shared by these
 * flows.
 */
using System.Globalization;
using System.Threading;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Resources.Language;
using ElroTor.Services;
using ElroTor.Shells;
using ElroTor.ViewModels;
using ElroTor.Views.PanViews;
using ElroTor.Views.PopUpViews;
using ElroTor.Views.WarningViews;
using Mopups.Services;
using Newtonsoft.Json;
using Plugin.Firebase.CloudMessaging;
using Plugin.Firebase.CloudMessaging.EventArgs;

namespace ElroTor;

public partial class App : Application
{
    /// <summary>
    /// Shared API client used by the static methods; it is null until the constructor resolves it,
    /// so Login and Logout depend on an App instance having been built first.
    /// </summary>
    private static Api _api;
    public App()
    {
        // Set before anything else so code reacting to start-up already sees the app as in the
        // foreground; OnSleep clears it and OnResume sets it again.
        Statics.AppIsResume = true;
        // Must run before SetAssets and SetColors, which write into the first merged resource
        // dictionary that loading this XAML provides.
        InitializeComponent();
        // Read early because WriteError logs only in developer mode, and the unhandled exception
        // handlers hooked up below rely on it.
        Statics.IsDeveloperMode = Preferences.Get("IsDeveloper", false);
        // The culture is fixed before any page is created, so pages are built with the chosen
        // language and number format.
        SetLocalCulture();
        // Branding is chosen by the installed package name, so each branded build gets its own
        // colours, logos, display name and API base address.
        SetAssets(AppInfo.Current.PackageName);
        MainPage = new StartShell();
        // The API client is resolved here rather than in a field initialiser; the static login and
        // logout helpers read it through _api.
        _api = ServiceProvider.GetService<Api>();
        Statics.Errors = new List<string>();
        // Both global exception hooks end up in WriteError, so exceptions are written to the log
        // file only when developer mode is on.
        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
    }

    private async void CurrentDomain_ProcessExit(object sender, EventArgs e)
    {
        await Task.Delay(5000);
    }

    /// <summary>
    /// Only the message is logged here, not the stack; an empty message is skipped.
    /// </summary>
    private void TaskScheduler_UnobservedTaskException(object sender,
        UnobservedTaskExceptionEventArgs e)
    {
        if (!string.IsNullOrEmpty(e.Exception.Message))
        {
            WriteError(e.Exception.Message);
        }

        // Marking the exception as observed stops it from being escalated further by the task
        // scheduler.
        e.SetObserved();
    }

    /// <summary>
    /// ExceptionObject.ToString() includes the type and stack, so this path logs more detail than
    /// the task handler does.
    /// </summary>
    private void CurrentDomain_UnhandledException(object sender,
        UnhandledExceptionEventArgs e)
    {
        WriteError(e.ExceptionObject.ToString());
    }

    /// <summary>
    /// Push handlers are attached on every start; a saved email is treated as a remembered session
    /// and triggers an automatic login with the stored password.
    /// </summary>
    protected override async void OnStart()
    {
        // The messaging client is checked before its events are subscribed, so the handlers are
        // attached to a client that has passed its own validity check.
        await CrossFirebaseCloudMessaging.Current.CheckIfValidAsync();
        CrossFirebaseCloudMessaging.Current.NotificationReceived +=
            Current_NotificationReceived;
        CrossFirebaseCloudMessaging.Current.NotificationTapped
            += Current_NotificationTapped;
        var email = Preferences.Get("email", "");
        if (string.IsNullOrEmpty(email))
        {
            MainPage = new LoginShell();
        }
        else
        {
            // Not awaited, because ProccesLogin is async void; OnStart returns while the login and
            // page swap carry on.
            ProccesLogin();
        }
    }

    /// <summary>
    /// Maps the status from Login onto a full-screen page. Code 0 has no case because Login has
    /// already set MainPage to the main shell. The retryable views receive ProccesLogin itself as a
    /// delegate. Session expiry does not, so the user has to sign in again.
    /// </summary>
    public async void ProccesLogin()
    {
        var email = Preferences.Get("email", "");
        // A missing password falls back to an empty string, so Login still runs and the server
        // decides the outcome, typically ending in -1.
        var password = await SecureStorage.Default.GetAsync("password") ?? "";
        var loginMode = await Login(new LoginModel(email, password));
        switch (loginMode)
        {
            case -1:
                MainPage = new SessionExpiredView();
                break;
            case -2:
                MainPage = new NoInternetView(ProccesLogin);
                break;
            case -3:
                MainPage = new SomethingWentWrongView(ProccesLogin);
                break;
            case -4:
                MainPage = new NoConfirmedEmailView(ProccesLogin);
                break;
        }
    }

    /// <summary>
    /// Runs the wait on a pool thread so polling for an open app never blocks the UI thread. Every
    /// page push is sent back to the main thread.
    /// </summary>
    private async void Current_NotificationTapped(object sender,
        FCMNotificationTappedEventArgs e)
    {
        await Task.Run(async () =>
        {
            // Polls every 50 ms until Statics.AppIsOpen becomes true. If it never does, for
            // example after Logout sets it to false, this loop keeps running.
            while (!Statics.AppIsOpen)
            {
                await Task.Delay(50);
            }

            var data = e.Notification.Data;
            // A notification whose data carries a non-empty scheduleContentId opens the join-event
            // pop-up for that id. Anything else, including missing data, falls through to the
            // notifications panel.
            if (data is not null && data.ContainsKey("scheduleContentId"))
            {
                string parm;
                data.TryGetValue("scheduleContentId", out parm);
                if (!string.IsNullOrEmpty(parm))
                {
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        await Application.Current.MainPage.Navigation.PushModalAsync(
                            new JoinEventPopUp(parm));
                    });
                    // Returning here keeps the notifications panel from also being pushed on top
                    // of the join pop-up.
                    return;
                }
            }

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await Application.Current.MainPage.Navigation.PushModalAsync(
                    new NotificationsPan(new NotificationsPanModel()));
            });
        });
    }

    /// <summary>
    /// Only the counter changes here; the header badges are refreshed later by GetNoty when the app
    /// resumes.
    /// </summary>
    private void Current_NotificationReceived(object sender,
        FCMNotificationReceivedEventArgs e)
    {
        Statics.NotificationsCount++;
    }

    /// <summary>
    /// Base log in metode, autentication, saving model data for queri, tokents,
    /// navigate to main page
    /// </summary>
    /// <param name="loginModel"> Boundle with email and pass</param>
    /// <returns>int status code</returns>
    public static async Task<int> Login(LoginModel loginModel)
    {
        // Status codes: 0 success, -1 invalid credentials, -2 no internet, -3 any other failure,
        // -4 email not confirmed. The connectivity check passes false so no pop-up is shown here;
        // the caller presents NoInternetView for -2 instead.
        if (await CheckInternet(false))
        {
            var token =
                await ApiRequest.GetToken(loginModel, false);
            // On success, the login model, client info and gym info are stored in Statics before
            // the main shell is shown, so pages built inside it can read them.
            if (!token.Error)
            {
                var appShel = new AppShell();
                Statics.LoginModel = loginModel;
                Statics.UserInfo = await _api.Account.GetClientInfoByEmail(loginModel.UserName);
                Statics.GymInfo = await _api.Gym.GetGymInfo();
                // If either lookup returns null, the main shell is never shown and the method
                // falls through to -3, even though the token was issued.
                if (Statics.UserInfo is not null && Statics.GymInfo is not null)
                {
                    await Task.Delay(50);
                    Application.Current.MainPage = appShel;
                    // Push-token registration and the notification fetch are started without being
                    // awaited. Login reports 0 as soon as the shell is in place, and failures
                    // there surface only through SomethingWentWrong.
                    _ = Task.Run(async () =>
                    {
                        await ConfigToken();
                        await GetNoty();
                    });
                    return 0;
                }
            }

            else
            {
                // Errors are told apart by substring matches on the server's error text. A
                // different wording, or an empty text, ends in -3.
                if (token.Error && !string.IsNullOrEmpty(token.ErrorText))
                {
                    if (token.ErrorText.Contains("Invalid credentials."))
                    {
                        return -1;
                    }

                    if (token.ErrorText.Contains("Email confirmation requiered."))
                    {
                        return -4;
                    }
                }
            }

            return -3;
        }

        return -2;
    }

    /// <summary>
    /// Sends the device's push token to the server together with a fixed OS label and the app's
    /// major version. An empty token, including one caused by a GetToken failure, skips the whole
    /// step silently.
    /// </summary>
    private static async Task ConfigToken()
    {
        var token = await GetToken();
        if (!string.IsNullOrEmpty(token))
        {
            Statics.NotificationTokent = token;
            string response = "";
            // Here the connectivity check may show its pop-up and retries. If it still finds no
            // connection, response stays empty and the error dialog below is shown.
            if (await CheckInternet())
            {
                response = await _api.Account.UpdateClientTokenAndOSByClientId(
                    Statics.UserInfo.ClientID, token, "Android",
                    AppInfo.Current.Version.Major.ToString());
            }

            // Success is recognised only by the word "successfully" in the response, compared
            // case-insensitively; any other reply counts as failure.
            if (!string.IsNullOrEmpty(response)
                && response.ToLower().Contains("successfully"))
            {
                return;
            }

            SomethingWentWrong();
        }
    }

    /// <summary>
    /// Any exception from the messaging client becomes an empty string, which ConfigToken treats as
    /// no token.
    /// </summary>
    private static async Task<string> GetToken()
    {
        try
        {
            return await CrossFirebaseCloudMessaging.Current.GetTokenAsync();
        }
        catch
        {
            return "";
        }
    }

    /// <summary>
    /// Refreshes Statics.NotificationsCount from the server. Header badges are redrawn only when
    /// this is called from OnResume.
    /// </summary>
    private static async Task GetNoty(bool isFromResume = false)
    {
        if (Statics.UserInfo is null)
        {
            return;
        }

        if (await CheckInternet())
        {
            var notifications = await _api.Account.GetNotificationByClientId(
                Statics.UserInfo.ClientID, false);
            // A null or empty list leaves the existing count as it is rather than resetting it to
            // zero.
            if (notifications is not null && notifications.Any())
            {
                Statics.NotificationsCount = notifications.Count;
                if (Statics.NotificationsCount > 0 & isFromResume)
                {
                    // Badges are drawn only when the general page and its carousel header exist;
                    // the current page's header is updated only if a current page is set.
                    if (Statics.GeneralPage is null)
                    {
                        return;
                    }

                    if (Statics.GeneralPage.caruselHeader is null)
                    {
                        return;
                    }

                    Statics.GeneralPage.caruselHeader.SetNoty();
                    if (Statics.CurrentPage is not null)
                    {
                        Statics.CurrentPage.hHeader.SetNoty();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Notifications are fetched only when a login has completed, which is shown by
    /// Statics.LoginModel being non-null; before that, resume only sets the flag.
    /// </summary>
    protected override async void OnResume()
    {
        Statics.AppIsResume = true;
        if (Statics.LoginModel is not null)
        {
            await GetNoty(true);
        }

        base.OnResume();
    }

    /// <summary>
    /// Clearing the flag lets other code tell that the app has gone to the background.
    /// </summary>
    protected override void OnSleep()
    {
        Statics.AppIsResume = false;
        base.OnSleep();
    }

    /// <summary>
    /// Signs the user out. It shows a loading pop-up, switches to the login shell, clears the push
    /// token on the server, then wipes stored credentials and preferences. AppIsBusy stays true for
    /// the whole sequence.
    /// </summary>
    public static async Task Logout()
    {
        Statics.AppIsBusy = true;
        // The loading pop-up is pushed before the page swap, so it covers the transition and the
        // network call that follows.
        await MopupService.Instance.PushAsync(new LoadPopUp(), true);
        Application.Current.MainPage = new LoginShell();

        // The server-side token is cleared only for a session that actually logged in. This must
        // happen before UserInfo is nulled below, because the call needs its ClientID.
        if (Statics.LoginModel is not null)
        {
            if (await CheckInternet())
            {
                // The literal string "null" is sent as the token, and the response is not checked.
                // The one-second pause runs only when the call is made.
                await _api.Account.UpdateClientTokenAndOSByClientId(
                    Statics.UserInfo.ClientID, "null", "Android",
                    AppInfo.Current.Version.Major.ToString());
                await Task.Delay(1000);
            }
        }

        Statics.UserInfo = null;
        Preferences.Set("IsFingerprinSet", false);
        Preferences.Set("PinCode", "");
        Preferences.Set("email", "");
        // The password lives in secure storage rather than Preferences, so it is removed
        // separately. Without an email or a password, the next OnStart goes straight to the login
        // shell.
        SecureStorage.Default.Remove("password");
        // These preferences are reset to sentinel values (-99, -1, empty strings) rather than
        // removed, so readers elsewhere must treat those values as not set.
        Preferences.Set("SavedGym", -99);
        Preferences.Set("DefaultMembership", "");
        Preferences.Set("SelectedGymId", -1);
        Preferences.Set("DefaultCalendar", -1);
        Preferences.Set("DefaultCalendarName", "");
        Preferences.Set("NewHome", false);
        Preferences.Set("DoNotShowPersonalQrHint", false);
        Statics.LoginModel = null;
        Statics.NotificationTokent = null;
        Statics.AppIsOpen = false;
        Statics.AppIsBusy = false;
        // Closes every pop-up, including the loading pop-up pushed at the start, once all state
        // has been reset.
        await MopupService.Instance.PopAllAsync(Statics.AnimationEnable);
    }

    /// <summary>
    /// Applies the branding for a package name: primary and secondary colours, logo images, display
    /// name, API base address and light or dark theme. SetColors then derives the neutral palette
    /// from that theme.
    /// </summary>
    private static void SetAssets(string pacageName)
    {
        // Reset before the switch, so a brand without its own height gets 40. For example, the
        // first case keeps 40, while the second sets 60.
        Statics.CardLogoHeight = 40;
        // A name that matches no case changes only the card logo height and reruns SetColors.
        // Every other branding value keeps whatever it held before.
        switch (pacageName)
        {
            case "com.ralnolix.elrotor":
                Application.Current.Resources.MergedDictionaries.First()[
                        "Primary"] =
                    Color.FromArgb("#359AB2");
                Application.Current.Resources.MergedDictionaries.First()[
                        "Secondary"] =
                    Color.FromArgb("#FFFFFF");
                Statics.Logo = ImageSource.FromFile("ralnolix_demo.png");
                Statics.CardLogo = ImageSource.FromFile("ralnolix_demo.png");
                Statics.WhiteLogo =
                    ImageSource.FromFile("ralnolix_demo_white.png");
                Statics.GymName = "RalnoLix Demo";
                Statics.ApiAddress = "https://api-stage.example/api/";
                Application.Current.UserAppTheme = AppTheme.Light;
                break;
            case "com.ralnolix.nordarex":
                Application.Current.Resources.MergedDictionaries.First()[
                        "Primary"] =
                    Color.FromArgb("#2862AF");
                Application.Current.Resources.MergedDictionaries.First()[
                        "Secondary"] =
                    Color.FromArgb("#FFFFFF");
                Statics.Logo = ImageSource.FromFile("vc_logo.png");
                Statics.CardLogo = ImageSource.FromFile("vc_cardlogo.png");
                Statics.WhiteLogo = ImageSource.FromFile("vc_white.png");
                Statics.GymName = "Riverside Club";
                Statics.ApiAddress = "https://api-club1.example/api/";
                Application.Current.UserAppTheme = AppTheme.Light;
                Statics.CardLogoHeight = 60;
                break;
            // This brand also sets CardBackground and ShowCardGlow. Brands that do not set them
            // never clear them, so switching brand at runtime keeps earlier values.
            case "com.ralnolix.milevel":
                Application.Current.Resources.MergedDictionaries.First()[
                        "Primary"] =
                    Color.FromArgb("#BC537C");
                Application.Current.Resources.MergedDictionaries.First()[
                        "Secondary"] =
                    Color.FromArgb("#BC537C");
                Statics.Logo = ImageSource.FromFile("blcokten.png");
                Statics.CardLogo = ImageSource.FromFile("milevel_card.png");
                Statics.WhiteLogo =
                    ImageSource.FromFile("milevel_white.png");
                Statics.CardBackground =
                    ImageSource.FromFile("milevel_cardbackround.png");
                Statics.ShowCardGlow = true;
                Statics.GymName = "Granite Wall Gym";
                Statics.ApiAddress =
                    "https://api-club2.example/api/";
                Application.Current.UserAppTheme = AppTheme.Dark;
                break;
            case "com.ralnolix.solrator":
                Application.Current.Resources.MergedDictionaries.First()[
                        "Primary"] =
                    Color.FromArgb("#C9941E");
                Application.Current.Resources.MergedDictionaries.First()[
                        "Secondary"] =
                    Color.FromArgb("#FFFFFF");
                Statics.Logo = ImageSource.FromFile("solrator.png");
                Statics.CardLogo = ImageSource.FromFile("solrator_card.png");
                Statics.WhiteLogo =
                    ImageSource.FromFile("solrator_white.png");
                Statics.GymName = "Lakeview Arena";
                Statics.ApiAddress =
                    "https://api-club3.example/api/";
                Application.Current.UserAppTheme = AppTheme.Dark;
                Statics.CardLogoHeight = 45;
                break;
            case "com.ralnolix.athletic":
                Application.Current.Resources.MergedDictionaries.First()[
                        "Primary"] =
                    Color.FromArgb("#FF5B00");
                Application.Current.Resources.MergedDictionaries.First()[
                        "Secondary"] =
                    Color.FromArgb("#FFFFFF");
                Statics.Logo = ImageSource.FromFile("athletic.png");
                Statics.CardLogo = ImageSource.FromFile("athletic_card.png");
                Statics.WhiteLogo =
                    ImageSource.FromFile("athletic_white.png");
                Statics.GymName = "Northgate Gym";
                Statics.ApiAddress =
                    "https://api-club4.example/api/";
                Application.Current.UserAppTheme = AppTheme.Light;
                break;
            case "com.ralnolix.momentum":
                Application.Current.Resources.MergedDictionaries.First()[
                        "Primary"] =
                    Color.FromArgb("#F7941D");
                Application.Current.Resources.MergedDictionaries.First()[
                        "Secondary"] =
                    Color.FromArgb("#FFFFFF");
                Statics.Logo = ImageSource.FromFile("momentum.png");
                Statics.CardLogo = ImageSource.FromFile("momentum_card.png");
                Statics.WhiteLogo =
                    ImageSource.FromFile("momentum_white.png");
                Statics.CardBackground =
                    ImageSource.FromFile("momentum_cardbackground.png");
                Statics.GymName = "Crag House";
                Statics.ApiAddress =
                    "https://api-club5.example/api/";
                Application.Current.UserAppTheme = AppTheme.Light;
                break;
            case "com.ralnolix.balkan":
                Application.Current.Resources.MergedDictionaries.First()[
                        "Primary"] =
                    Color.FromArgb("#703B89");
                Application.Current.Resources.MergedDictionaries.First()[
                        "Secondary"] =
                    Color.FromArgb("#FFFFFF");
                Statics.Logo = ImageSource.FromFile("balkan.png");
                Statics.CardLogo = ImageSource.FromFile("balkan_card.png");
                Statics.WhiteLogo =
                    ImageSource.FromFile("balkan_white.png");
                Statics.GymName = "High Ledge";
                Statics.ApiAddress =
                    "https://api-club6.example/api/";
                Application.Current.UserAppTheme = AppTheme.Light;
                Statics.CardLogoHeight = 50;
                break;
            case "com.ralnolix.pellaren":
                Application.Current.Resources.MergedDictionaries.First()[
                        "Primary"] =
                    Color.FromArgb("#1E9DC6");
                Application.Current.Resources.MergedDictionaries.First()[
                        "Secondary"] =
                    Color.FromArgb("#1E9DC6");
                Statics.Logo = ImageSource.FromFile("pellaren.png");
                Statics.CardLogo =
                    ImageSource.FromFile("pellaren_card.png");
                Statics.WhiteLogo =
                    ImageSource.FromFile("pellaren.png");
                Statics.GymName = "Peak Hall";
                Statics.ApiAddress =
                    "https://api-club7.example/api/";
                Application.Current.UserAppTheme = AppTheme.Dark;
                break;
            case "com.ralnolix.perfecthealth":
                Application.Current.Resources.MergedDictionaries.First()[
                        "Primary"] =
                    Color.FromArgb("#F37215");
                Application.Current.Resources.MergedDictionaries.First()[
                        "Secondary"] =
                    Color.FromArgb("#1EABAD");
                Statics.Logo = ImageSource.FromFile("perfect_health.png");
                Statics.CardLogo =
                    ImageSource.FromFile("perfect_health_card.png");
                Statics.WhiteLogo =
                    ImageSource.FromFile("perfect_health_white.png");
                Statics.GymName = "Wellness Point";
                Statics.ApiAddress =
                    "https://api-club8.example/api/";
                Application.Current.UserAppTheme = AppTheme.Dark;
                Statics.CardLogoHeight = 60;
                break;

            case "com.ralnolix.calvebex":
                Application.Current.Resources.MergedDictionaries.First()[
                        "Primary"] =
                    Color.FromArgb("#1D96D3");
                Application.Current.Resources.MergedDictionaries.First()[
                        "Secondary"] =
                    Color.FromArgb("#FFFFFF");
                Statics.Logo = ImageSource.FromFile("calvebex.png");
                Statics.CardLogo = ImageSource.FromFile("calvebex.png");
                Statics.WhiteLogo = ImageSource.FromFile("calvebex_white.png");
                Statics.GymName = "Playground Hub";
                Statics.ApiAddress = "https://api-club9.example/api/";
                Application.Current.UserAppTheme = AppTheme.Light;
                Statics.CardLogoHeight = 30;
                break;
            case "com.ralnolix.dalvavik":
                Application.Current.Resources.MergedDictionaries.First()[
                        "Primary"] =
                    Color.FromArgb("#B69147");
                Application.Current.Resources.MergedDictionaries.First()[
                        "Secondary"] =
                    Color.FromArgb("#FFFFFF");
                Statics.Logo = ImageSource.FromFile("dalvavik.png");
                Statics.CardLogo = ImageSource.FromFile("dalvavik_card.png");
                Statics.WhiteLogo = ImageSource.FromFile("dalvavik_white.png");
                Statics.GymName = "Core Studio";
                Statics.ApiAddress =
                    "https://api-stage.example/api/";
                Application.Current.UserAppTheme = AppTheme.Dark;
                Statics.CardLogoHeight = 60;
                break;
            case "com.ralnolix.area52":
                Application.Current.Resources.MergedDictionaries.First()[
                        "Primary"] =
                    Color.FromArgb("#E78D25");
                Application.Current.Resources.MergedDictionaries.First()[
                        "Secondary"] =
                    Color.FromArgb("#FFFFFF");
                Statics.Logo = ImageSource.FromFile("area.png");
                Statics.CardLogo = ImageSource.FromFile("area_card.png");
                Statics.WhiteLogo = ImageSource.FromFile("area_white.png");
                Statics.CardBackground =
                    ImageSource.FromFile("area_cardbackground.png");
                Statics.GymName = "Sector Gym";
                Statics.ApiAddress =
                    "https://api-demo.example/api/";
                Application.Current.UserAppTheme = AppTheme.Light;
                Statics.CardLogoHeight = 60;
                break;
        }

        // Runs after the switch because SetColors chooses its palette from the UserAppTheme that
        // the matching case has just set.
        SetColors();
    }


    /// <summary>
    /// Returns true at once when the device reports internet access. Otherwise, if showPopUp is
    /// true, it may wait and retry, then shows the no-internet dialog, and returns false.
    /// </summary>
    public static async Task<bool> CheckInternet(bool showPopUp = true)
    {
        if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
        {
            return true;
        }

        if (showPopUp)
        {
            // The retry loop with a progress pop-up runs only when battery saver is off and
            // animations are enabled. Otherwise the dialog is shown straight away with no waiting.
            if (Battery.Default.EnergySaverStatus != EnergySaverStatus.On
                && Statics.AnimationEnable)
            {
                LoadPopUp load = null;
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    load = new LoadPopUp(
                        LocalizationHelper.GetText("CheckingInternetConnection"));
                    await MopupService.Instance.PushAsync(load, true);
                });
                // Trace: tryCount starts at 1. After the first 10 s wait it is 2; if the
                // connection is back, the loop ends and 2 < 3 returns true. After the second wait
                // it is 3, the loop stops, and the method falls through to the dialog. The longest
                // wait is about 20 seconds.
                int tryCount = 1;
                while (Connectivity.Current.NetworkAccess != NetworkAccess.Internet
                       && tryCount
                       < 3)
                {
                    await Task.Delay(10000);
                    tryCount++;
                    // The pop-up text is updated on the main thread, showing the current attempt
                    // number after the localized prefix.
                    await MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        load?.ChangeText(
                            $"{LocalizationHelper.GetText("CheckingInternetConnection")} {tryCount} {LocalizationHelper.GetText("Try")}");
                    });
                }

                // PopAllAsync closes every pop-up on the stack, not just the loading pop-up pushed
                // above.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await MopupService.Instance.PopAllAsync(Statics.AnimationEnable);
                });
                if (tryCount < 3)
                {
                    return true;
                }
            }

            // Reached when no pop-up retry was allowed, or when retries ran out; the method then
            // returns false.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await ShowDialog.Show(LocalizationHelper.GetText("NoInternetTitle"),
                    LocalizationHelper.GetText("TheReservationCancelledUnsuccsseText"),
                    ShowDialog.Type.NoInternet,
                    "OK");
            });
        }

        return false;
    }

    /// <summary>
    /// async void, so callers cannot await it. The dialog is sent to the main thread, so it is safe
    /// to call from background tasks such as ConfigToken.
    /// </summary>
    public static async void SomethingWentWrong()
    {
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            await ShowDialog.Show(LocalizationHelper.GetText("SomethingWentWrong"),
                LocalizationHelper.GetText("TryReset"),
                ShowDialog.Type.Error,
                "OK");
        });
    }

    /// <summary>
    /// Uses the device culture, with two overrides: any Bulgarian culture becomes bg-BG and any
    /// Spanish culture becomes es-MX. The decimal separator is then forced to "." for every
    /// language.
    /// </summary>
    private void SetLocalCulture()
    {
        // Cloned because the current culture object can be read-only; changing NumberFormat on it
        // would throw, while the clone can be changed.
        var culture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
        if (culture.TwoLetterISOLanguageName == "bg")
        {
            culture = new CultureInfo("bg-BG");
        }

        if (culture.TwoLetterISOLanguageName == "es")
        {
            culture = new CultureInfo("es-MX");
        }

        // The resource culture gets the same object, so the decimal separator set on the next line
        // also applies to it.
        Language.Culture = culture;
        culture.NumberFormat.NumberDecimalSeparator = ".";
        Thread.CurrentThread.CurrentCulture = culture;
        Thread.CurrentThread.CurrentUICulture = culture;
        // Setting the defaults as well makes thread-pool work, such as the tasks started in Login,
        // use this culture instead of the system one.
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
    }

    /// <summary>
    /// Takes a culture name and copies only its first day of week, short date pattern and short
    /// time pattern onto a clone of the current culture. Language and the "." decimal separator
    /// stay as they are. It also sets the currency symbol, and whether that symbol goes before the
    /// amount, from the named culture.
    /// </summary>
    public static void SetServerCulture(string culture)
    {
        var setCulture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
        var selectedCulture = new CultureInfo(culture);
        setCulture.DateTimeFormat.FirstDayOfWeek =
            selectedCulture.DateTimeFormat.FirstDayOfWeek;
        var numberFormat = (NumberFormatInfo)selectedCulture.NumberFormat.Clone();
        Statics.Currency = numberFormat.CurrencySymbol;
        // A currency symbol of "ZAR" is replaced by the shorter "R".
        if (Statics.Currency == "ZAR")
        {
            Statics.Currency = "R";
        }

        // In .NET, CurrencyPositivePattern 0 is "$n" and 2 is "$ n", so true means the symbol goes
        // first. For example, en-US (pattern 0) gives true, while a culture with pattern 3 ("n $")
        // gives false.
        Statics.CurrencyLeft = numberFormat.CurrencyPositivePattern == 0
                               || numberFormat.CurrencyPositivePattern == 2;
        setCulture.DateTimeFormat.ShortDatePattern =
            selectedCulture.DateTimeFormat.ShortDatePattern;
        setCulture.DateTimeFormat.ShortTimePattern =
            selectedCulture.DateTimeFormat.ShortTimePattern;
        // For bg-BG the short time pattern is forced to 24-hour "HH:mm", whatever the culture
        // itself supplies.
        if (culture == "bg-BG")
        {
            setCulture.DateTimeFormat.ShortTimePattern = "HH:mm";
        }

        Thread.CurrentThread.CurrentCulture = setCulture;
        Thread.CurrentThread.CurrentUICulture = setCulture;
        CultureInfo.DefaultThreadCurrentCulture = setCulture;
        CultureInfo.DefaultThreadCurrentUICulture = setCulture;
    }

    /// <summary>
    /// Appends one line per message to a log file in the app data directory, and does so only in
    /// developer mode. Each message is JSON-serialised, so it is written as a quoted string with
    /// line breaks escaped and stays on a single line.
    /// </summary>
    public static void WriteError(string Message)
    {
        if (!Statics.IsDeveloperMode)
        {
            return;
        }

        string appDataDirectoryPath = FileSystem.Current.AppDataDirectory;
        string fileName = "errosLog.txt";
        string path = Path.Combine(appDataDirectoryPath, fileName);
        // Created and closed at once so the handle is released before the append stream below
        // opens the file.
        if (!File.Exists(path))
        {
            File.Create(path).Dispose();
        }

        using var stream = new FileStream(path, FileMode.Append);
        using var sw = new StreamWriter(stream);
        sw.WriteLine(JsonConvert.SerializeObject(Message));
    }

    /// <summary>
    /// Rewrites the same set of neutral colour keys in the first merged dictionary for either
    /// theme, so anything reading these keys follows the theme. Eight-digit values use
    /// Color.FromArgb's alpha-first form.
    /// </summary>
    public static void SetColors()
    {
        // The light theme pairs with dark status-bar content. Any other theme value, including
        // Unspecified, takes the dark branch.
        if (Application.Current.UserAppTheme == AppTheme.Light)
        {
            Statics.StatusStyle = CommunityToolkit.Maui.Core.StatusBarStyle.DarkContent;
            Application.Current.Resources.MergedDictionaries.First()["White"] =
                Color.FromArgb("#FFFFFF");
            Application.Current.Resources.MergedDictionaries.First()["Black"] =
                Color.FromArgb("#000000");
            Application.Current.Resources.MergedDictionaries.First()["Gray100"] =
                Color.FromArgb("#F6F7F9");
            Application.Current.Resources.MergedDictionaries.First()["Gray200"] =
                Color.FromArgb("#E4E4E4");
            Application.Current.Resources.MergedDictionaries.First()["Gray300"] =
                Color.FromArgb("#EAEAEA");
            Application.Current.Resources.MergedDictionaries.First()["Gray350"] =
                Color.FromArgb("#EBEBEB");
            Application.Current.Resources.MergedDictionaries.First()["Gray400"] =
                Color.FromArgb("#919191");
            Application.Current.Resources.MergedDictionaries.First()["Gray450"] =
                Color.FromArgb("#939393");
            Application.Current.Resources.MergedDictionaries.First()["Gray500"] =
                Color.FromArgb("#767676");
            Application.Current.Resources.MergedDictionaries.First()["Gray600"] =
                Color.FromArgb("#696969");
            Application.Current.Resources.MergedDictionaries.First()["Gray900"] =
                Color.FromArgb("#797979");
            Application.Current.Resources.MergedDictionaries.First()["Gray950"] =
                Color.FromArgb("#141414");
            Application.Current.Resources.MergedDictionaries.First()["WhiteCC"] =
                Color.FromArgb("#CFFFFFFF");
            Application.Current.Resources.MergedDictionaries.First()["White90"] =
                Color.FromArgb("#90FFFFFF");
            Application.Current.Resources.MergedDictionaries.First()["White80"] =
                Color.FromArgb("#80FFFFFF");
            Application.Current.Resources.MergedDictionaries.First()["White20"] =
                Color.FromArgb("#20FFFFFF");
            Application.Current.Resources.MergedDictionaries.First()["Gray80"] =
                Color.FromArgb("#80DDDDDD");
            Application.Current.Resources.MergedDictionaries.First()["CardBorder"] =
                Color.FromArgb("#FFFFFF");
            Application.Current.Resources.MergedDictionaries.First()["CardColor"] =
                Color.FromArgb("#FFFFFF");
        }
        else
        {
            // For the dark theme, keys such as White and Black get different values from the light
            // branch, so the key names do not describe the colour actually shown.
            Statics.StatusStyle = CommunityToolkit.Maui.Core.StatusBarStyle.LightContent;
            Application.Current.Resources.MergedDictionaries.First()["White"] =
                Color.FromArgb("#2A2A2A");
            Application.Current.Resources.MergedDictionaries.First()["Black"] =
                Color.FromArgb("#DBDBDB");
            Application.Current.Resources.MergedDictionaries.First()["Gray100"] =
                Color.FromArgb("#212121");
            Application.Current.Resources.MergedDictionaries.First()["Gray200"] =
                Color.FromArgb("#424242");
            Application.Current.Resources.MergedDictionaries.First()["Gray300"] =
                Color.FromArgb("#616161");
            Application.Current.Resources.MergedDictionaries.First()["Gray350"] =
                Color.FromArgb("#757575");
            Application.Current.Resources.MergedDictionaries.First()["Gray400"] =
                Color.FromArgb("#9E9E9E");
            Application.Current.Resources.MergedDictionaries.First()["Gray450"] =
                Color.FromArgb("#BDBDBD");
            Application.Current.Resources.MergedDictionaries.First()["Gray500"] =
                Color.FromArgb("#E0E0E0");
            Application.Current.Resources.MergedDictionaries.First()["Gray600"] =
                Color.FromArgb("#EEEEEE");
            Application.Current.Resources.MergedDictionaries.First()["Gray900"] =
                Color.FromArgb("#F5F5F5");
            Application.Current.Resources.MergedDictionaries.First()["Gray950"] =
                Color.FromArgb("#FAFAFA");
            Application.Current.Resources.MergedDictionaries.First()["WhiteCC"] =
                Color.FromArgb("#CF2A2A2A");
            Application.Current.Resources.MergedDictionaries.First()["White90"] =
                Color.FromArgb("#902A2A2A");
            Application.Current.Resources.MergedDictionaries.First()["White80"] =
                Color.FromArgb("#802A2A2A");
            Application.Current.Resources.MergedDictionaries.First()["White20"] =
                Color.FromArgb("#202A2A2A");
            Application.Current.Resources.MergedDictionaries.First()["Gray80"] =
                Color.FromArgb("#802F2F2F");
            Application.Current.Resources.MergedDictionaries.First()["CardBorder"] =
                Color.FromArgb("#424242");
            Application.Current.Resources.MergedDictionaries.First()["CardColor"] =
                Color.FromArgb("#222222");
        }
    }

    /// <summary>
    /// Lets a developer preview another brand's styling, and only on the base package build. The
    /// chosen name goes straight into SetAssets, which also changes the API address to that
    /// brand's.
    /// </summary>
    public static async Task AskForStyle()
    {
        if (Statics.IsDeveloperMode
            && AppInfo.Current.PackageName == "com.ralnolix.elrotor")
        {
            var packagesNames = new[]
            {
                "com.ralnolix.elrotor", "com.ralnolix.nordarex",
                "com.ralnolix.milevel",
                "com.ralnolix.solrator", "com.ralnolix.athletic",
                "com.ralnolix.momentum", "com.ralnolix.balkan",
                "com.ralnolix.pellaren",
                "com.ralnolix.dalvavik"
            };
            var package = await Application.Current.MainPage.DisplayActionSheet(
                "Select app style", "Cancel",
                null, packagesNames);
            // The returned string is passed through unchecked. A value that matches no case in
            // SetAssets leaves the current branding as it is, apart from the card logo height.
            SetAssets(package);
        }
    }

    /// <summary>
    /// Lets a developer point the client at another API base address, under the same developer and
    /// package conditions as AskForStyle.
    /// </summary>
    public static async Task AskForApi()
    {
        if (Statics.IsDeveloperMode
            && AppInfo.Current.PackageName == "com.ralnolix.elrotor")
        {
            var currentApi = Statics.ApiAddress;
            var apiUrls = new[]
            {
                "https://api-stage.example/api/",
                "https://api-demo.example/api/",
                "https://api-club1.example/api/",
                "https://api-club2.example/api/",
                "https://api-club4.example/api/",
                "https://api-club5.example/api/",
                "https://api-club6.example/api/",
            };
            var selectedApi = await Application.Current.MainPage.DisplayActionSheet(
                "Select Api", "Cancel",
                null, apiUrls);
            // A dismissed sheet (null or empty) or the Cancel button keeps the address that was
            // current before the sheet opened.
            Statics.ApiAddress = string.IsNullOrEmpty(selectedApi) || selectedApi == "Cancel"
                ? currentApi
                : selectedApi;
        }
    }
}
