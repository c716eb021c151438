/*
 * Holds one client's profile as observable properties that raise change notifications for data
 * binding. Setting PictureLink to a new value drives ProfilPicture: a link containing "https"
 * becomes a remote image cached for ten hours, and anything else becomes an image of the client's
 * initials from CreateImage. The initials are read when the link changes, so names should be
 * assigned before PictureLink. Otherwise the image may show the "- -" placeholder, and later name
 * changes do not redraw it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ElroTor.Services.ImageRendering;
using System;
using System.Linq;
using Microsoft.Maui.Controls;

namespace ElroTor.Models
{
    public partial class UserModel: ObservableObject
    {
        [ObservableProperty]
        int clientID;

        [ObservableProperty]
        string firstName;

        [ObservableProperty]
        string lastName;

       
        [ObservableProperty]
        string email;
      



        [ObservableProperty]
        string pictureLink;

        [ObservableProperty]
        string emergencyName;

        [ObservableProperty]
        DateTime? birthdate;

        [ObservableProperty]
        string telephone;

        [ObservableProperty]
        int cardID=-99;

        [ObservableProperty]
        bool? forbidRecurringBilling;

        [ObservableProperty]
        bool hasWaiver;

        [ObservableProperty]
        bool banBooking;

        [ObservableProperty]
        int loyaltyPoints;

        [ObservableProperty]
        int groupId;


    
       



        //Profile Picture

        [ObservableProperty]
        ImageSource profilPicture;


     
        partial void OnPictureLinkChanged(string value)
        {
            // A null link skips the text checks and goes straight to the initials image.
            if (value == null)
            {
                CreateImage();
                return;
            }
            if (!string.IsNullOrWhiteSpace(value))
            {
                if (value.Contains("https"))
                {
                    ProfilPicture = new UriImageSource
                    {
                        Uri = new Uri(value),
                        CacheValidity = new TimeSpan(10, 0, 0)
                    };
                    return;
                }
            }




            CreateImage();
        }


        /// <summary>
        /// Builds the fallback picture from the current FirstName and LastName. It is public, so it
        /// can be called again to redraw after names change.
        /// </summary>
        public void  CreateImage()
        {
            TextToImagePage cTI = new TextToImagePage();
            string letters = "";
            if (!string.IsNullOrEmpty(FirstName))
            {
                // Takes one character from each name. For example, "Anna" and "Berg" give "AB",
                // and only "Berg" gives "B".
                letters += FirstName.Substring(0, 1);
            }
            if (!string.IsNullOrEmpty(LastName))
            {
                letters += LastName.Substring(0, 1);
            }

            // With both names null or empty, "- -" keeps the image from rendering blank text.
            if (string.IsNullOrEmpty(letters))
            {
                letters += "- -";
            }
            ProfilPicture = cTI.GetImage(letters);
        }

        [ObservableProperty]
        bool isSelected;

        [ObservableProperty]
        string qRcode;
        [ObservableProperty]
        int gymId;

     




    }
}
