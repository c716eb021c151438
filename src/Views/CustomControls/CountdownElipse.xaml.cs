/*
 * Shows a countdown ring driven by the Start bindable property. Setting Start to true runs a named
 * "CountDown" animation that feeds values into a ProgressArc drawable and redraws the graphics
 * view on each tick. Setting it to false aborts that animation and zeroes the arc. PostStart set
 * to true zeroes the progress without forcing a redraw.
 */
using CommunityToolkit.Maui.Behaviors;
using ElroTor.Services;

namespace ElroTor.Views.CustomControls;
public partial class CountdownElipse : ContentView
{
    public static readonly BindableProperty ActionProperty =
    BindableProperty.Create
        (
        propertyName: nameof(Action),
        returnType: typeof(Action<double, bool>),
        declaringType: typeof(CountdownElipse),
        defaultValue: null,
        defaultBindingMode: BindingMode.TwoWay
        );
    public Action<double, bool> Action
    {
        get => (Action<double, bool>)GetValue(ActionProperty);
        set => SetValue(ActionProperty, value);
    }



    public static readonly BindableProperty StartProperty =
    BindableProperty.Create
        (
        propertyName: nameof(Start),
        returnType: typeof(bool),
        declaringType: typeof(CountdownElipse),
        defaultValue: false,
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: OnStartPropertyChanged
        );

    static void OnStartPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var b = (CountdownElipse)bindable;
        if (newvalue is not null && b is not null)
        {
            if ((bool)newvalue)
            {
                b.UpdateArc();
            }
            else
            {
                b.ResetView();
            }
        }
    }

    public bool Start
    {
        get => (bool)GetValue(StartProperty);
        set => SetValue(StartProperty, value);
    }


    public static readonly BindableProperty PostStartProperty =
    BindableProperty.Create
        (
        propertyName: nameof(PostStart),
        returnType: typeof(bool),
        declaringType: typeof(CountdownElipse),
        defaultValue: false,
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: OnPostStartPropertyChanged
        );

    static void OnPostStartPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var b = (CountdownElipse)bindable;
        // Only a change to true acts; switching PostStart back to false leaves the arc untouched.
        if (newvalue is not null && b is not null && (bool)newvalue)
        {
            b.UpdatePostStart();
        }
    }

    public bool PostStart
    {
        get => (bool)GetValue(PostStartProperty);
        set => SetValue(PostStartProperty, value);
    }
    /// <summary>
    /// The animation callback, UpdatePostStart and ResetView all write to this object. It is the
    /// drawable assigned to ProgressView, so its Progress is what the view draws on the next
    /// invalidation.
    /// </summary>
    readonly ProgressArc _progressArc;
    public CountdownElipse()
    {
        InitializeComponent();
        _progressArc = new();
        gradient1.Behaviors.Add(new IconTintColorBehavior { TintColor = Services.Resources.Get<Color>("Primary") });
        gradient2.Behaviors.Add(new IconTintColorBehavior { TintColor = Services.Resources.Get<Color>("Primary") });
        gradient3.Behaviors.Add(new IconTintColorBehavior { TintColor = Services.Resources.Get<Color>("Primary") });
        gradient4.Behaviors.Add(new IconTintColorBehavior { TintColor = Services.Resources.Get<Color>("Primary") });
        ProgressView.Drawable = _progressArc;
    }

    void UpdateArc()
    {
        // When animations are disabled globally, setting Start to true leaves the arc at whatever
        // progress it already had.
        if (!Statics.AnimationEnable) return;

        // The name "CountDown" must match the one ResetView aborts. Each tick stores x and then
        // calls Invalidate, because changing Progress alone does not redraw the view.
        Services.Animations.CustomAnimation(this,"CountDown", (x) =>
        {
            _progressArc.Progress = x;
            ProgressView.Invalidate();
        }, 0, 100, 15000);

    }
    void UpdatePostStart()
    {
        // There is no Invalidate here, so the zeroed arc appears only when the view next redraws.
        _progressArc.Progress = 0;
    }
    void ResetView()
    {
        // Aborting before zeroing stops a pending tick from writing a nonzero progress back after
        // the reset.
        this.AbortAnimation("CountDown");
        _progressArc.Progress = 0;
        ProgressView.Invalidate();
    }
}
