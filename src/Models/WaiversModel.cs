/*
 * Observable waiver record that picks an icon code from its content type and uses "Waiver" when
 * the name is blank. It also downloads the waiver file and opens it. DownloadFile checks the
 * connection, gets a URI for Container and FileName from the Api account service, and hands it to
 * DownloadFileTaskAsync. That method saves the file in the app data directory and opens it in the
 * system viewer on the main thread. The shared Downloading flag blocks overlapping downloads.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Services;
using Microsoft.Maui.ApplicationModel;

namespace ElroTor.Models;

public partial class WaiversModel : ObservableObject
{
    [ObservableProperty] private string contentType;
    [ObservableProperty] private string fileName;
    [ObservableProperty] private string url;
    [ObservableProperty] private string waiverName;
    [ObservableProperty] private DateTime uploadDate;
    [ObservableProperty] private string icon;
    [ObservableProperty] private string container;
    [ObservableProperty] private bool downloading;

    partial void OnContentTypeChanged(string value)
    {
        // This is a substring match, so "application/pdf" takes the first branch. PDF is tested
        // before Word, and any other type gets the generic icon.
        if (value.Contains("pdf"))
        {
            Icon = "\uf1c1";
            return;
        }
        if (value.Contains("word"))
        {
            Icon = "\uf1c2";
            return;
        }

        Icon = "\uf15c";
    }

    partial void OnWaiverNameChanged(string value)
    {
        // Setting WaiverName runs this handler again with "Waiver". That value is not blank, so it
        // stops after one extra call.
        if(string.IsNullOrWhiteSpace(value))
            WaiverName = "Waiver";
    }

    [RelayCommand]
    public async Task DownloadFile()
    {
        if(await App.CheckInternet(true))
        {
            // Ignores taps while a download runs; the flag is cleared after the viewer opens,
            // when no URI comes back or when the download fails.
            if (Downloading)
                return;

            Downloading = true;

            var uri = await ServiceProvider.GetService<Infrastructure.Api>().Account.DownloadWaiver(Container, FileName);

            if (!string.IsNullOrWhiteSpace(uri))
            {
                try
                {
                    // An exception thrown inside DownloadFileTaskAsync comes back through the
                    // awaited Task.Run, and the catch below clears Downloading.
                    await DownloadFileTaskAsync(uri, Path.Combine(FileSystem.Current.AppDataDirectory, FileName));
                }
                catch
                {
                    App.SomethingWentWrong();
                    Downloading = false;
                }
            }
            else
            {
                App.SomethingWentWrong();
                Downloading = false;
            }
        }
    }

    /// <summary>
    /// The FileName parameter is the full local path and hides the property. Inside, this.FileName
    /// is the bare file name.
    /// </summary>
    public async Task DownloadFileTaskAsync(string uri, string FileName)
    {
        await Task.Run( async () =>
        {
            // The old copy is removed first because FileMode.CreateNew throws if the file already
            // exists.
            if (File.Exists(FileName))
                File.Delete(FileName);

            using var _httpClient = new HttpClient();

            using var streamToReadFrom = await _httpClient.GetStreamAsync(uri);
            using (var fileStreamToWrite = new FileStream(FileName, FileMode.CreateNew))
                await streamToReadFrom.CopyToAsync(fileStreamToWrite);

            await Task.Delay(1000);
            
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                // The bare file name becomes the request title, and the parameter gives the path
                // of the saved file.
                await Launcher.OpenAsync(new OpenFileRequest(this.FileName, new ReadOnlyFile(FileName)));
            });

            Downloading = false;
        });
    }
}
