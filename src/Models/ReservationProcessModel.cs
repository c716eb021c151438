/*
 * Holds the display state of one reservation step: title, message, icon and colour, a busy flag,
 * and an optional command with its button label. The toolkit's source generator turns each
 * annotated field into a public property that raises change notifications, so bound views update
 * when any of them is reassigned.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;

namespace ElroTor.Models
{
    public partial class ReservationProcessModel : ObservableObject
    {
        /// <summary>
        /// The generator needs the class to be partial, and it derives each property name from its
        /// field, so title becomes Title.
        /// </summary>
        [ObservableProperty]
        private string title;

        [ObservableProperty]
        private string text;

        [ObservableProperty]
        private bool isProcessing;

        [ObservableProperty]
        private string icon;

        [ObservableProperty]
        private Color iconColor;

        [ObservableProperty]
        private bool showText;

        /// <summary>
        /// The command is only stored here; whether its button appears depends on ShowAction, which
        /// is set on its own.
        /// </summary>
        [ObservableProperty]
        private AsyncRelayCommand action;

        [ObservableProperty]
        private bool showAction;
        
        [ObservableProperty]
        private string buttonText;

        public ReservationProcessModel(
            string title, string text, bool isProcessing, string icon, 
            Color iconColor, bool showText, AsyncRelayCommand action, bool showAction, string buttonText)
        {
            Title = title;
            Text = text;
            IsProcessing = isProcessing;
            Icon = icon;
            IconColor = iconColor;
            ShowText = showText;
            Action = action;
            ShowAction = showAction;
            ButtonText = buttonText;
        }
    }
}
