/*
 * Backs one notification in the UI. Assigning Body, DateCreated or Data, including in the
 * constructor, runs generated change hooks that fill BodyFormated, Url and IsHasUrl, the relative
 * TextDate label, and the DataList key-value map. ExploreNotification reads DataList to decide
 * between opening an event pop-up and a detail view that fades in. CloseExploreNotification fades
 * the view out before popping it. The other commands open the URL, share the body, or copy it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Services;
using ElroTor.Views.PanViews;
using System.Text.RegularExpressions;
using ElroTor.Views.PopUpViews;
using Microsoft.Maui.ApplicationModel.DataTransfer;

namespace ElroTor.Models;

public partial class NotificationModel : ObservableObject
{
    [ObservableProperty] private int id = -1;

    [ObservableProperty] private string title;

    [ObservableProperty] private string body;

    [ObservableProperty] private string textDate;

    [ObservableProperty] private DateTime? dateCreated;

    [ObservableProperty] private bool? isSeen;

    [ObservableProperty] private bool isOld;

    [ObservableProperty] private bool isTitle;

    [ObservableProperty] private ImageSource logo;

    [ObservableProperty] private string gymName;

    [ObservableProperty] private string bodyFormated;

    /// <summary>
    /// Animated from 0 to 1 after the detail view opens and back to 0 before it closes.
    /// </summary>
    [ObservableProperty] private double notyOpticity;

    [ObservableProperty] private string url;

    [ObservableProperty] private bool isHasUrl;
    
    [ObservableProperty] private string data;

    /// <summary>
    /// Set only by OnDataChanged, so it stays null while Data is null or empty.
    /// </summary>
    [ObservableProperty] private Dictionary<string, string> dataList;

    /// <summary>
    /// Setting the properties runs their change hooks, so the preview text, URL, date label and
    /// data map are already computed when the constructor returns.
    /// </summary>
    public NotificationModel(string title, string body, DateTime dateNow, string? data = null)
    {
        Title = title;
        Body = body;
        DateCreated = dateNow;
        Logo = Statics.Logo;
        GymName = Statics.GymName;
        Data = data;
    }

    [RelayCommand]
    private async Task ExploreNotification()
    {
        IsOld = true;
        if (DataList is not null && DataList.ContainsKey("scheduleContentId"))
        {
            // Closes the topmost modal first, so the event pop-up replaces it instead of stacking
            // on top.
            if (Statics.CurrentPage.Navigation.ModalStack.Any())
            {
                await Statics.CurrentPage.Navigation.PopModalAsync();
            }

            string parm;
            DataList.TryGetValue("scheduleContentId", out parm);
            if (!String.IsNullOrEmpty(parm))
            {
                // Uses the main page on the UI thread and returns early, so the detail view below
                // is not opened.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushModalAsync(new JoinEventPopUp(parm));
                });
                return;
            }
        }

        // Any other data, or an empty id, opens the detail view bound to this model. It waits a
        // second and then fades NotyOpticity in over 250 ms.
        await Statics.CurrentPage.Navigation.PushModalAsync(new NotificationExploreView(this));
        await Task.Delay(1000);
        ElroTor.Services.Animations.CustomAnimation(Application.Current.MainPage,"NotyFade",x=>NotyOpticity=x,0,1,250);
    }

    [RelayCommand]
    public async Task CloseExploreNotification()
    {
        ElroTor.Services.Animations.CustomAnimation(Application.Current.MainPage,"NotyFade1",x=>NotyOpticity=x,1,0,250);
        // The delay matches the 250 ms fade, so the modal is popped only after it is fully
        // transparent.
        await Task.Delay(250);
        if (Statics.CurrentPage.Navigation.ModalStack.Any())
        {
            await Statics.CurrentPage.Navigation.PopModalAsync();
        }
    }

    private string ExtractUrl(string input)
    {
        // Define a regular expression pattern to match URLs
        string pattern = @"http(s)?://[^/\s]+(?:/[^/\s]+)*";

        // Create a regex object
        Regex regex = new Regex(pattern);

        // Match the pattern in the input string
        MatchCollection matches = regex.Matches(input);

        // Extract the URL from the matches
        if (matches.Any())
        {
            return matches.First().Value;
        }

        // An empty result makes OnBodyChanged set IsHasUrl to false.
        return string.Empty;
    }

    [RelayCommand]
    private async Task OpenUrl()
    {
        if(string.IsNullOrEmpty(Url))
            return;
        await Browser.Default.OpenAsync(Url);
    }

    [RelayCommand]
    private async Task ShareNoty()
    {
        // Shares the full Body text, not the truncated preview.
        await Share.Default.RequestAsync(new ShareTextRequest
        {
            Text = Body,
            Title = Title
        });
    }

    [RelayCommand]
    private async Task Copy()
    {
        await Clipboard.Default.SetTextAsync(Body);
    }
    
    partial void OnDataChanged(string? value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            DataList = new Dictionary<string, string>();
            // Expects "key,value;key,value". For "scheduleContentId,42;x" the map is
            // {scheduleContentId: 42}. Entries without a comma are skipped, text after a second
            // comma is ignored, and a repeated key makes Add throw.
            string[] datas = value.Split(';');
            foreach (var data in datas)
            {
                if (!string.IsNullOrEmpty(data))
                {
                    string[] values = data.Split(',');
                    if (values.Count() > 1)
                    {
                        DataList.Add(values[0],values[1]);
                    }
                }
           
            }
        }
     
    }
    
    partial void OnDateCreatedChanged(DateTime? value)
    {
        if (value != null)
        {
            // timeSpan is the exact elapsed time, while daySpan compares calendar dates only.
            // Created 23:30 yesterday and viewed at 00:10 gives 40 minutes. Created 20:00
            // yesterday and viewed at 09:00 gives 13 hours with daySpan 1, which shows Yesterday.
            TimeSpan timeSpan = UtcToLocalTime.GetLocal(DateTime.UtcNow) - UtcToLocalTime.GetLocal(value.Value);
            TimeSpan daySpan = (new DateTime(UtcToLocalTime.GetLocal(DateTime.UtcNow).Year, UtcToLocalTime.GetLocal(DateTime.UtcNow).Month, UtcToLocalTime.GetLocal(DateTime.UtcNow).Day)) - (new DateTime(UtcToLocalTime.GetLocal(value.Value).Year, UtcToLocalTime.GetLocal(value.Value).Month, UtcToLocalTime.GetLocal(value.Value).Day));
            // Anything under one minute shows RightNow.
            if (timeSpan.Hours == 0 && timeSpan.Minutes == 0 && timeSpan.Seconds < 60 && timeSpan.Days == 0)
            {
                TextDate = LocalizationHelper.GetText("RightNow");
            }
            else if (timeSpan.Hours == 0 && timeSpan.Minutes == 0 && timeSpan.Seconds > 0 && timeSpan.Days == 0)
            {
                TextDate = $"{LocalizationHelper.GetText("Before")} {timeSpan.Seconds} {LocalizationHelper.GetText("Sec")}";
            }
            else if (timeSpan.Hours == 0 && timeSpan.Minutes > 0 && timeSpan.Days == 0)
            {
                TextDate = $"{LocalizationHelper.GetText("Before")} {timeSpan.Minutes} {LocalizationHelper.GetText("Min")}";
            }
            else if (timeSpan.Hours < 5 && timeSpan.Days == 0)
            {
                TextDate = $"{LocalizationHelper.GetText("Before")} {timeSpan.Hours} {LocalizationHelper.GetText("H")}";
            }
            else if (daySpan.Days == 0)
            {
                TextDate = LocalizationHelper.GetText("Today")?? "";
            }
            else if (daySpan.Days == 1)
            {
                TextDate = LocalizationHelper.GetText("Yesterday");
            }
            else if (daySpan.Days < 7)
            {
                TextDate = $"{LocalizationHelper.GetText("Before")} {daySpan.Days.ToString("0")} {LocalizationHelper.GetText("days")}";
            }
            else
            {
                // Seven or more calendar days shows the local short date.
                TextDate = UtcToLocalTime.GetLocal(value.Value).ToShortDateString();
            }
        }
    }
    partial void OnBodyChanged(string? value)
    {
        if (!String.IsNullOrEmpty(value))
        {
            // The preview keeps the first 100 characters and appends "...".
            if (value.Length>100)
            {
                BodyFormated = value.Substring(0, 100) + "...";
            }
            else
            {
                BodyFormated = value;
            }

            // URL extraction runs only when the body contains "https". Otherwise Url and IsHasUrl
            // keep their earlier values.
            if (value.Contains("https"))
            {
                Url = ExtractUrl(value);
                IsHasUrl = !string.IsNullOrEmpty(Url);
            }
        }
    }
}
