/*
 * Sets the screen brightness of the current activity's window by copying its layout attributes,
 * changing only the brightness and assigning them back.
 */
using Android.Views;
using Application = Android.App.Application;
using Window = Android.Views.Window;
using ElroTor.Interfaces;
using Microsoft.Maui.Platform;
using Android.Views.Animations;
using Android.App;

namespace ElroTor.Services.BrightnessService
{
    class BrightnessService : IBrightnessService
    {
        public void SetBrightness(float brightness)
        {
            Window window = Platform.CurrentActivity.Window;
            WindowManagerLayoutParams layoutParams = new WindowManagerLayoutParams();
            // Copying the current attributes first keeps the window's other layout settings when
            // the new object is assigned.
            layoutParams.CopyFrom(window.Attributes);
            layoutParams.ScreenBrightness = brightness;
            window.Attributes = layoutParams;
        }
    }
}
