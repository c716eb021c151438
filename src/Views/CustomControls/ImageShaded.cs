namespace ElroTor.Views.CustomControls;

/// <summary>
/// An image drawn with a soft shade: the blur radius and the fill and stroke colours of the shade.
/// </summary>
public class ImageShaded : Image
{
    public static readonly BindableProperty BlurRadiusProperty = BindableProperty.Create(nameof(BlurRadius), typeof(double), typeof(ImageShaded), 0d);
    public double BlurRadius
    {
        get { return (double)GetValue(BlurRadiusProperty); }
        set { SetValue(BlurRadiusProperty, value); }
    }

    public static readonly BindableProperty FillColorsProperty = BindableProperty.Create(nameof(FillColors), typeof(Color), typeof(ImageShaded), null);
    public Color FillColors
    {
        get { return (Color)GetValue(FillColorsProperty); }
        set { SetValue(FillColorsProperty, value); }
    }

    public static readonly BindableProperty StrokeColorsProperty = BindableProperty.Create(nameof(StrokeColors), typeof(Color), typeof(ImageShaded), null);
    public Color StrokeColors
    {
        get { return (Color)GetValue(StrokeColorsProperty); }
        set { SetValue(StrokeColorsProperty, value); }
    }
}
