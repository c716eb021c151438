/*
 * Shows either one failed API call or the app's stored error log. The five-argument constructor
 * builds an HTML error card from status, content and source, shows it in the source control and
 * fills labels for status, url and method. The parameterless constructor hides that panel and
 * shows the notification token with a share button. It then loads errosLog.txt from the app data
 * folder into Statics.Errors on a worker thread and binds the list.
 */
namespace ElroTor.Views;

public partial class ShowApiErrorView : ContentPage

{

    public ShowApiErrorView(string source, string content, string status, string url, string method)
    {
        InitializeComponent();
        // Null or empty source and content get default text before the HTML is built, so the card
        // has no blank paragraphs; status gets no default.
        if (string.IsNullOrEmpty(source))
        {
            source = @"We're sorry, but something went wrong on our end.";
        }
        if (string.IsNullOrEmpty(content))
        {
            content = "Try again.";
        }
        string init = @"<!DOCTYPE html>
<html>
<head>
    <title>Error Page</title>
    <style>
        body {
            font-family: Arial, sans-serif;
            text-align: center;
            padding: 50px;
        }
        .error-container {
            border: 2px solid #ff0000;
            padding: 20px;
            background-color: #ffeeee;
            border-radius: 10px;
            max-width: 400px;
            margin: 0 auto;
        }
        .error-heading {
            color: #ff0000;
            font-size: 24px;
            margin-bottom: 10px;
        }
        .error-message {
            font-size: 18px;
        }
    </style>
</head>
<body>
    <div class=""error-container"">
        <h1 class=""error-heading"">" + status + @"</h1>
        <p class=""error-message"">" + content + @"</p>
        <p class=""error-message"">" + source + @"</p>
    </div>
</body>
</html>";
        // If the response body is already a full page containing "<!DOCTYPE html>", it replaces
        // the built card. Contains is case-sensitive, so a lowercase doctype keeps the card.
        if (content.Contains("<!DOCTYPE html>"))
        {
            init = content;
        }

        // This is the page's source control, not the constructor parameter of the same name.
        this.source.Html = init;
        this.lStatus.Text = status;
        this.lurl.Text = url;
        this.lMethod.Text = method;
    }

    public ShowApiErrorView()
    {
        InitializeComponent();
        apiError.IsVisible = false;
        gError.IsVisible = true;
        lToken.Text = Statics.NotificationTokent;
        // The lambda reads the token when pressed, while the label holds the value from
        // construction.
        bToken.Action = new CommunityToolkit.Mvvm.Input.AsyncRelayCommand(() => ShareText(Statics.NotificationTokent));
        // ReadErros is async void, so the constructor returns before the log is loaded.
        ReadErros();
    }

    public ShowApiErrorView(bool trow)
    {
        apiError.IsVisible = false;
    }

    public async Task ShareText(string text)
    {
        await Share.Default.RequestAsync(new ShareTextRequest
        {
            Text = text,
            Title = "Notification Token"
        });
    }

    private async void ReadErros()
    {
        string folder = FileSystem.Current.AppDataDirectory;
        string fileName = "errosLog.txt";
        string filePath = Path.Combine(folder, fileName);
        // A fresh list each time, so opening the page again does not repeat the log's lines and
        // the worker below fills a list that no page shows yet.
        Statics.Errors = new List<string>();
        if (File.Exists(filePath))
        {
            await Task.Run(() =>
            {
                using (Stream stream = File.OpenRead(filePath))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        while (!reader.EndOfStream)
                        {
                            string line = reader.ReadLine();
                            // Blank lines are skipped, so a trailing newline adds no empty entry.
                            if (!string.IsNullOrWhiteSpace(line))
                            {
                                Statics.Errors.Add(line);
                            }
                        }
                    }
                }
            });

        }
        // Runs after the read finishes; with no file, the list is bound empty.
        cvErrors.ItemsSource = Statics.Errors;
    }

    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Each row's binding context is one log line, so ToString gives that text back for
        // sharing.
        await ShareText(((Grid)sender).BindingContext.ToString());
    }

    private void Button_Pressed(object sender, EventArgs e)
    {
        // Only Light goes to Dark; Dark or Unspecified becomes Light.
        if(Application.Current.UserAppTheme == AppTheme.Light)
        {
            Application.Current.UserAppTheme = AppTheme.Dark;
        }
        else
        {
            Application.Current.UserAppTheme = AppTheme.Light;
        }
        App.SetColors();
    }
}
