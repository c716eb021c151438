/*
 * Hosts a web portal in a WebView on a modal page and reacts to the URLs it reaches. After each
 * navigation it injects script that rewrites links, shows the WebView and, on the first successful
 * load, takes a baseline list of waiver documents when the URL mentions a waiver. Later
 * navigations whose URL carries a success, cancel or new-waiver marker set Complete and close the
 * modal, sometimes with a dialog. Links flagged with a marker are opened in the system browser
 * instead.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using System.Linq;

namespace ElroTor.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class WebPortalView : ContentPage
{
    /// <summary>
    /// False until the first successful navigation; URL markers on that first page are not acted
    /// on.
    /// </summary>
    bool _loaded;
    /// <summary>
    /// Last fetched waiver list; its count is the baseline for spotting a newly created waiver.
    /// </summary>
    List<WaiversModel> waivers;
    Api _api;
    /// <summary>
    /// Kept so the start page can be reloaded after a card result.
    /// </summary>
    string _url;

    public WebPortalView(string url)
    {
        InitializeComponent();

        _url = url;
        webView.Source = new Uri(url);

        webView.Navigated += this.WebView_Navigated;
        
        bClose.Action = new AsyncRelayCommand(Close);
    }

    async Task Close()
    {
        if (Navigation.ModalStack.Any())
            await Navigation.PopModalAsync();
    }

    void Back()
    {
        if (webView.CanGoBack)
            webView.GoBack();
    }

    /// <summary>
    /// The injected script appends the marker to target="_blank" links; here navigation is
    /// cancelled and the URL, with every marker occurrence removed, opens in the system browser.
    /// </summary>
    async void webView_Navigating(object sender, WebNavigatingEventArgs e)
    {
        if (e.Url.Contains("openinexternalbrowser"))
        {
            e.Cancel = true; // stop navigation in webview
            await Browser.Default.OpenAsync(e.Url.Replace("openinexternalbrowser", ""));
        }
    }

    async void WebView_Navigated(object sender, WebNavigatedEventArgs e)
    {
        // Runs before the result check, so the script is injected even after a failed navigation.
        await SetExternalLinks();

        if (e.Result != WebNavigationResult.Success)
            return;

        aiLoad.IsRunning = false;
        aiLoad.IsVisible = false;

        webView.IsVisible = true;

        if (!_loaded)
        {
            _api = ServiceProvider.GetService<Api>();

            // Without this fetch, waivers stays null and the baseline count is zero.
            if (e.Url.Contains("waiver"))
                waivers = await _api.Account.GetBlobDocumentsByClientId(Statics.UserInfo.ClientID);

            _loaded = true;
        }
        else
        {
            if (e.Url.Contains("RegisterViewSuccess=true"))
            {
                Complete = true;
                await Close();
                await Application.Current.MainPage.Navigation.PushModalAsync(new SuccessfulEmailView(false));
            }
            else if (e.Url.Contains("PurchaseViewSuccess=true") || e.Url.Contains("SuccessPurchasev2"))
            {
                await ShowDialog.Show(LocalizationHelper.GetText("SubscriptionSuccessfullyTitle"), LocalizationHelper.GetText("SubscriptionSuccessfullyText"), ShowDialog.Type.Info, "OK");
                Complete = true;
                Statics.UpdateHome = true;
                Statics.UpdateManageSubs = true;
                await Close();
            }
            else if (e.Url.Contains("CancelPurchasev2"))
            {
                Complete = true;
                await Close();
            }
            else if (e.Url.Contains("waiver"))
            {
                // Example: 2 waivers at baseline and 3 after refetching gives 2 < 3, so a new
                // waiver is assumed; the list is sorted newest first and the first entry is
                // offered for download.
                int oldCount = 0;
                if (waivers != null)
                    oldCount = waivers.Count;

                waivers = await _api.Account.GetBlobDocumentsByClientId(Statics.UserInfo.ClientID);

                if (waivers is not null && oldCount < waivers.Count)
                {
                    waivers = waivers.OrderByDescending(x => x.UploadDate)
                                     .ToList();

                    Complete = true;

                    // The modal is closed before the question dialog is shown.
                    await Close();

                    if (await ShowDialog.Show(LocalizationHelper.GetText("WaiverCreatedTitle"), LocalizationHelper.GetText("WaiverCreatedText"), ShowDialog.Type.Question, LocalizationHelper.GetText("Open")))
                    {
                        var waiver = waivers.FirstOrDefault();
                        if (waiver != null)
                            await waiver.DownloadFile();
                    }
                }
            }
            else if (e.Url.Contains("SuccessAddCard") || e.Url.Contains("ErrorAddCard"))
            {
                // A card result, success or error, reloads the start URL.
                webView.Source = new Uri(_url);
            }

            // If a marked URL still loaded, step back to the previous page.
            if (e.Url.Contains("openinexternalbrowser") && webView.CanGoBack)
                webView.GoBack();
        }
    }

    async Task SetExternalLinks()
    {
        // The target function runs first: it switches _blank links to _self and appends the
        // marker, then http links are rewritten to https.
        var script = @"function replaceHttpWithHttps() { 
    var links = document.querySelectorAll('a[href^=""http://""]'); 
    for (var i = 0; i < links.length; i++) 
    { 
        links[i].href = links[i].href.replace('http://', 'https://'); 
   } 
} 
function replaceTarger() { 
    var links = document.getElementsByTagName('a'); 
    for (var i = 0; i < links.length; i++) 
    { 
        if (links[i].getAttribute('target') === '_blank') 
        { 
            links[i].setAttribute('target', '_self');
            links[i].href = links[i].href + 'openinexternalbrowser'; 
        } 
    } 
} 
replaceTarger();replaceHttpWithHttps();";    
        
        await webView.EvaluateJavaScriptAsync(script);
    }

    /// <summary>
    /// Null while open, true once a result URL is handled, false if the page is left without one.
    /// </summary>
    public bool? Complete { get; set; }

    void ContentPage_NavigatedFrom(object sender, NavigatedFromEventArgs e)
    {
        if (Complete is null)
            Complete = false;
    }

        void webView_Loaded(object sender, EventArgs e)
    {
        // On Android the native WebView is sized to fill its parent both ways.
        if ((sender as WebView).Handler?.PlatformView is Android.Webkit.WebView webView)
        {
            webView.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(
                Android.Views.ViewGroup.LayoutParams.MatchParent,
                Android.Views.ViewGroup.LayoutParams.MatchParent
            );
        }
    }

    void ContentPage_NavigatedTo(object sender, NavigatedToEventArgs e)
    {
        // Resets the status bar to white whenever the page is shown.
        SetStatusBarStyle.Set(ElroTor.Services.Resources.Get<Color>("White"), Statics.StatusStyle);
    }
}
