// Stand-in for CommunityToolkit.Maui.Views.AvatarView: a Border showing ImageSource, rounded by CornerRadius.
using Microsoft.Maui.Controls.Shapes;

namespace CommunityToolkit.Maui.Views;

/// <summary>
/// Only ImageSource and CornerRadius exist here; the toolkit's AvatarView also shows Text and has
/// border colour and width properties.
/// </summary>
public class AvatarView : Border
{
	public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(AvatarView),
		propertyChanged: (b, _, n) => ((AvatarView)b).image.Source = (ImageSource)n);

	public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(AvatarView), new CornerRadius(24),
		propertyChanged: (b, _, n) => ((AvatarView)b).StrokeShape = new RoundRectangle { CornerRadius = (CornerRadius)n });

	readonly Image image = new() { Aspect = Aspect.AspectFill };

	public AvatarView()
	{
		StrokeShape = new RoundRectangle { CornerRadius = CornerRadius };
		Content = image;
	}

	public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
	public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
}
