using ElroTor.Views.PopUpViews;
using Mopups.Services;

namespace ElroTor.Services;

public static class ShowDialog
{
    /// <summary>The icon of the dialog; the order matches DialogPopUp's type codes 0 to 3.</summary>
    public enum Type { Info, Error, Question, NoInternet }

    /// <summary>
    /// Shows DialogPopUp and waits for it. True when the primary button (okText) was pressed;
    /// false for Cancel or when the popup left the screen without an answer. With okText "OK"
    /// the dialog has no Cancel button.
    /// </summary>
    public static async Task<bool> Show(string title, string text, Type type, string okText)
    {
        var popup = new DialogPopUp(title, text, (int)type, okText);
        var closed = new TaskCompletionSource();
        popup.Unloaded += (_, _) => closed.TrySetResult();
        await MopupService.Instance.PushAsync(popup, Statics.AnimationEnable);
        await closed.Task;
        return popup.Response == true;
    }
}
