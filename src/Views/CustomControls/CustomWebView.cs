/*
 * Declares a WebView subclass that adds nothing to the base WebView.
 */
namespace ElroTor.Views.CustomControls
{
    public class CustomWebView : WebView
    {
        public CustomWebView()
        {
        }
    }
}
