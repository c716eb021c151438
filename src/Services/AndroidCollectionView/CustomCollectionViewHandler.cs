#if ANDROID
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ElroTor.Models;
using Microsoft.Maui.Controls.Handlers.Items;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Handlers;
using Microsoft.Maui.Handlers;
using System.Runtime;
using Debug = System.Diagnostics.Debug;

namespace ElroTor.Services.AndroidCollectionView;

/// <summary>
/// CollectionView handler that turns off Android over-scroll and keeps Statics.IsScreenTouched in
/// step with touches on the list.
/// </summary>
public class CustomCollectionViewHandler : CollectionViewHandler
{
    /// <summary>
    /// This event will be triggered when a user scrolls past the top or bottom end of list.
    /// <see cref="ExtendScrollEventArgs"/>
    /// </summary>
    public event EventHandler<ExtendScrollEventArgs> ExtendScroll;

    protected override RecyclerView CreatePlatformView()
    {
        var recyclerView = base.CreatePlatformView();

        
        recyclerView.Touch += RecyclerView_Touch;
        var scrollState =new ScrollStateListener();
        recyclerView.OverScrollMode= OverScrollMode.Never;

        return recyclerView;
    }

    private void RecyclerView_Touch(object sender, Android.Views.View.TouchEventArgs e)
    {
        // Leaving Handled false lets the RecyclerView still process the touch, so scrolling keeps
        // working and this handler only observes.
        e.Handled = false;
        // Down, Scroll and Move set the flag. Up, Cancel and Outside clear it, so a gesture taken
        // over by a parent view does not leave it set.
        switch (e.Event.Action)
        {
            case MotionEventActions.Down:
            case MotionEventActions.Scroll:
                Statics.IsScreenTouched = true;
                break;
            case MotionEventActions.Move:
                Statics.IsScreenTouched = true;
                break;
            case MotionEventActions.Up:
            case MotionEventActions.Cancel:
            case MotionEventActions.Outside:
                Statics.IsScreenTouched = false;
                break;
        }
    }


    protected virtual void OnExtednScroll(ExtendScrollEventArgs e)
    {
        ExtendScroll?.Invoke(this, e);
    }

    protected override void DisconnectHandler(RecyclerView platformView)
    {
        base.DisconnectHandler(platformView);
    }
}


public class ScrollStateListener : RecyclerView.OnScrollListener
{
    public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
    {
        base.OnScrollStateChanged(recyclerView, newState);
    }

    public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
    {
        base.OnScrolled(recyclerView, dx, dy);
    }
}

/// <summary>
/// Applies the same touch tracking and over-scroll setting to ScrollView, so scroll views and
/// collection views both update the one shared flag.
/// </summary>
public class CustomScrollView : ScrollViewHandler
{
    protected override MauiScrollView CreatePlatformView()
    {
        var scrollView = base.CreatePlatformView();

        scrollView.Touch += ScrollView_Touch;

        scrollView.OverScrollMode = OverScrollMode.Never;
        return scrollView;
    }

    private void ScrollView_Touch(object sender, Android.Views.View.TouchEventArgs e)
    {
        // As in the collection view handler, the touch is observed and not consumed, so the scroll
        // view still scrolls.
        e.Handled = false;
        switch (e.Event.Action)
        {
            case MotionEventActions.Down:
            case MotionEventActions.Scroll:
                Statics.IsScreenTouched = true;
                break;
            case MotionEventActions.Move:
                Statics.IsScreenTouched = true;
                break;
            case MotionEventActions.Up:
            case MotionEventActions.Cancel:
            case MotionEventActions.Outside:
                Statics.IsScreenTouched = false;
                break;
        }
    }
}

#region eventArgs

/// <summary>
/// A custom event arg class used to extend the scrolled event of CollectionView, used when customizing and
/// extending the default CollectionView <see cref="CustomCollectionViewHandler"/>
/// </summary>
public class ExtendScrollEventArgs : System.EventArgs
{
    /// <summary>
    /// Provided the current offset (the amount to change by) by which the scroll position has exceeded 
    /// the bottom/top of collection view`s physical view, i.e how much it has overscrolled.  
    /// </summary>
    public double ExdendeScrollY { get; }

    /// <summary>
    /// A constructor for an event arg class. 
    /// <param name="extendedScrollY">double to set overscroll amount.</param>
    /// </summary>
    public ExtendScrollEventArgs(double extendedScrollY)
    {
        ExdendeScrollY = extendedScrollY;
    }
}
#endregion

#endif
