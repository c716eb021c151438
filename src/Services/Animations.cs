using static AlohaKit.Animations.FlipAnimation;

namespace ElroTor.Services;

/// <summary>
/// The app's animations. All of them respect Statics.AnimationEnable: when it is off the end state
/// is set at once. A view that is not on a platform screen has no animation manager; it gets its
/// end state at once and the call still takes the animation's length.
/// </summary>
public static class Animations
{
    /// <summary>Calls callback with values from start to end over length ms (the end value when animations are off).</summary>
    public static void CustomAnimation(IAnimatable owner, string name, Action<double> callback, double start, double end, uint length = 250)
    {
        if (Statics.AnimationEnable && owner != null)
        {
            try
            {
                owner.Animate(name, callback, start, end, length: length);
                return;
            }
            catch (Exception) { }
        }
        callback(end);
    }

    public static Task<bool> FadeTo(VisualElement view, double opacity, uint length = 250)
    {
        double from = view.Opacity;
        return Run(view, nameof(FadeTo), t => view.Opacity = from + (opacity - from) * t, length);
    }

    public static Task<bool> ScaleTo(VisualElement view, double scale, uint length = 250)
    {
        double from = view.Scale;
        return Run(view, nameof(ScaleTo), t => view.Scale = from + (scale - from) * t, length);
    }

    public static Task<bool> RotateTo(VisualElement view, double rotation, uint length = 250)
    {
        double from = view.Rotation;
        return Run(view, nameof(RotateTo), t => view.Rotation = from + (rotation - from) * t, length);
    }

    /// <summary>Moves the view to (x, y); invert mirrors x, so the motion runs the other way.</summary>
    public static Task<bool> TranslateTo(this VisualElement view, double x, double y, bool invert = false, uint length = 250)
    {
        if (invert)
            x = -x;
        double fromX = view.TranslationX, fromY = view.TranslationY;
        return Run(view, nameof(TranslateTo), t =>
        {
            view.TranslationX = fromX + (x - fromX) * t;
            view.TranslationY = fromY + (y - fromY) * t;
        }, length);
    }

    /// <summary>Flips the view in: it turns from 90 degrees (the side given) to face the user while fading from half to full.</summary>
    public static Task Flip(VisualElement view, FlipDirection direction, string duration)
    {
        double from = direction == FlipDirection.Left ? 90 : -90;
        return Run(view, nameof(Flip), t =>
        {
            view.RotationY = from * (1 - t);
            view.Opacity = 0.5 + 0.5 * t;
        }, uint.TryParse(duration, out var length) ? length : 250);
    }

    public static Task RunTogether(params Task[] tasks) => Task.WhenAll(tasks);

    /// <summary>
    /// Runs step from 0 to 1 over length ms and returns true when the animation was cancelled.
    /// A ticker that never fires would leave the animation pending, so after its length and a
    /// second the end state is set and the call completes.
    /// </summary>
    static async Task<bool> Run(VisualElement view, string name, Action<double> step, uint length)
    {
        if (!Statics.AnimationEnable)
        {
            step(1);
            return false;
        }
        var done = new TaskCompletionSource<bool>();
        try
        {
            view.Animate(name, step, 0, 1, length: length, finished: (_, cancelled) => done.TrySetResult(cancelled));
        }
        catch (Exception)
        {
            step(1);
            await Task.Delay((int)length);
            return false;
        }
        if (await Task.WhenAny(done.Task, Task.Delay((int)length + 1000)) == done.Task)
            return done.Task.Result;
        step(1);
        return false;
    }
}
