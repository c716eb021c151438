// Stand-in for Xe.AcrylicView (AcrylicView.Maui): a frosted panel, drawn here as a rounded, tinted, bordered content container.
using Microsoft.Maui.Controls.Shapes;
using Xe.AcrylicView.Controls;

namespace Xe.AcrylicView
{
	/// <summary>A Border holding Content: background TintColor at TintOpacity, stroke BorderColor, rounded by CornerRadius.</summary>
	public class AcrylicView : Border
	{
		static void Refresh(BindableObject b, object o, object n) => ((AcrylicView)b).Refresh();

		public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(AcrylicView), Colors.White, propertyChanged: Refresh);
		public static readonly BindableProperty TintOpacityProperty = BindableProperty.Create(nameof(TintOpacity), typeof(double), typeof(AcrylicView), 0.5, propertyChanged: Refresh);
		public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(AcrylicView), Colors.Transparent, propertyChanged: Refresh);
		public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(AcrylicView), default(Thickness), propertyChanged: Refresh);
		public static readonly BindableProperty EffectStyleProperty = BindableProperty.Create(nameof(EffectStyle), typeof(EffectStyle), typeof(AcrylicView), EffectStyle.Custom);

		public AcrylicView() => Refresh();

		public Color TintColor { get => (Color)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
		public double TintOpacity { get => (double)GetValue(TintOpacityProperty); set => SetValue(TintOpacityProperty, value); }
		public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
		/// <summary>Top-left, top-right, bottom-right, bottom-left radii, as in the real control.</summary>
		public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
		public EffectStyle EffectStyle { get => (EffectStyle)GetValue(EffectStyleProperty); set => SetValue(EffectStyleProperty, value); }

		void Refresh()
		{
			BackgroundColor = TintColor?.WithAlpha((float)TintOpacity);
			Stroke = BorderColor;
			var r = CornerRadius;
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(r.Left, r.Top, r.Right, r.Bottom) };
		}
	}

	public static class Initializer
	{
		/// <summary>
		/// This stub returns the builder unchanged, while the library's UseAcrylicView registers
		/// its control handlers.
		/// </summary>
		public static MauiAppBuilder UseAcrylicView(this MauiAppBuilder builder) => builder;
	}
}

namespace Xe.AcrylicView.Controls
{
	public enum EffectStyle { Custom, ExtraLight, Light, Dark, ExtraDark }
}
