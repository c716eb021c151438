/*
 * Shows a reservation's public event as an image gallery. Each time the page loads, it clears the
 * gallery and fetches the public event definitions for the reservation's gym. It finds the event
 * matching the reservation and adds its cover photo, then every https image URL from its
 * description, as tappable thumbnails. The first image becomes the main picture, or a default
 * picture for the current theme is shown. Tapping a thumbnail opens ImageViewerView at that
 * image's position, which works because _images and stImages are filled in the same order.
 */
using ElroTor.Infrastructure;
using ElroTor.Services;
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Media;

namespace ElroTor.Views;

public partial class ExplorEventView : CustomPage
{
    /// <summary>
    /// Entry i is the source for the i-th thumbnail in stImages, so an index found in stImages also
    /// selects the right image here; only AddPicure appends to it.
    /// </summary>
    List<ImageSource> _images;

    public ExplorEventView(ExplorEventViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        _images = new List<ImageSource>();
    }

    private async Task ExtractImages(ExplorEventViewModel vm)
    {
        var api = ServiceProvider.GetService<Api>();

        // Lookups below need GymId and PublicEventID, so without a view model or reservation the
        // page navigates back instead.
        if (vm == null)
        {
            await Shell.Current.GoToAsync("..");
            return;
        }

        if (vm.Reservation == null)
        {
            await Shell.Current.GoToAsync("..");
            return;
        }

        // Returns the definitions for all public events of the gym; the reservation's own event is
        // picked by id below.
        var eventData = await api.Schedule.GetPublicEventsDefinition(vm.Reservation.GymId);

        if (eventData == null)
        {
            // With no event data, the gallery strip is hidden; Light theme gets
            // default_picture.png, any other theme value gets the dark variant.
            noImages.IsVisible = true;
            stImages.IsVisible = false;

            if (App.Current.UserAppTheme == AppTheme.Light)
            {
                generalImage.Source = ImageSource.FromFile("default_picture.png");
            }
            else
            {
                generalImage.Source = ImageSource.FromFile("default_picture_dark.png");
            }

            return;
        }

        var publicEvent = eventData.FirstOrDefault(x => x.Id == vm.Reservation.PublicEventID);
        if (publicEvent == null)
        {
            noImages.IsVisible = true;
            stImages.IsVisible = false;

            if (App.Current.UserAppTheme == AppTheme.Light)
            {
                generalImage.Source = ImageSource.FromFile("default_picture.png");
            }
            else
            {
                generalImage.Source = ImageSource.FromFile("default_picture_dark.png");
            }
            return;
        }

        // Parsing runs off the UI thread, while each AddPicure is marshalled to the main thread
        // because it creates controls; awaiting each call keeps the cover photo first.
        await Task.Run(async () =>
        {
            //  Cargo imagen de cabecera    
            if (!string.IsNullOrWhiteSpace(publicEvent.CoverPhotoURL))
            {
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    AddPicure(publicEvent.CoverPhotoURL);
                });
            }

            //  Cargo imagenes de contenido
            List<string> images = new List<string>();
            if (!string.IsNullOrEmpty(publicEvent.Description))
            {
                string text = publicEvent.Description;
                while (text.IndexOf("src=\"") >= 0)
                {
                    text = text.Substring(text.IndexOf("src=\"") + 5);
                    images.Add(text.Substring(0, text.IndexOf("\"")));
                }

                foreach (string imagePath in images)
                {
                    // Only URLs beginning with "https" become thumbnails; relative paths and http
                    // links are skipped.
                    if (imagePath.StartsWith("https"))
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            AddPicure(imagePath);
                        });

                    }
                }
            }

            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                if (stImages.Count > 0)
                {
                    // Index 0 is the cover photo when one exists, otherwise the first description
                    // image.
                    generalImage.Source = _images[0];
                }
                else
                {
                    noImages.IsVisible = true;
                    stImages.IsVisible = false;

                    if (App.Current.UserAppTheme == AppTheme.Light)
                    {
                        generalImage.Source = ImageSource.FromFile("default_picture.png");
                    }
                    else
                    {
                        generalImage.Source = ImageSource.FromFile("default_picture_dark.png");
                    }
                }
            });
        });
    }

    private void AddPicure(string url)
    {
        // new Uri needs an absolute URL, which the cover URL and the https filter are expected to
        // supply.
        Image img = new Image
        {
            Source = ImageSource.FromUri(new Uri(url)),
            HeightRequest = 150,
            WidthRequest = 150,
            Aspect = Aspect.AspectFill
        };
        // Appended together with the Border below so that the positions in both lists stay
        // aligned.
        _images.Add(ImageSource.FromUri(new Uri(url)));

        TapGestureRecognizer tgr = new TapGestureRecognizer();
        tgr.Tapped += Image_Tap;

        Border border = new()
        {
            StrokeThickness = 0,
            Content = new Grid
            {
                Children = { img }
            }
        };

        // The recognizer is attached to the Border, so Image_Tap receives the Border as sender.
        border.GestureRecognizers.Add(tgr);
        stImages.Add(border);
    }

    private async void Image_Tap(object sender, TappedEventArgs e)
    {
        // The Border's position in stImages equals the image's position in _images.
        var index = stImages.IndexOf((Border)sender);
        ImageViewerView popupPage = new ImageViewerView(_images, index);
        await Mopups.Services.MopupService.Instance.PushAsync(popupPage);
    }

    private async void CustomPage_Loaded(object sender, EventArgs e)
    {
        // Runs on every Loaded event, so _images and stImages are cleared first.
        _images.Clear();
        stImages.Clear();
        await ExtractImages((ExplorEventViewModel)BindingContext);
    }
}
