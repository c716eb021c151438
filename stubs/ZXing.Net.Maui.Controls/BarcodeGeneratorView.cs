// Stand-in for ZXing.Net.Maui(.Controls): BarcodeGeneratorView encodes Value with the real ZXing.Net; BarcodeFormat; UseBarcodeReader.
using ZXing.Common;

namespace ZXing.Net.Maui
{
	/// <summary>Same values as ZXing.Net's own BarcodeFormat, so one casts to the other.</summary>
	[Flags]
	public enum BarcodeFormat { Aztec = 1, Code128 = 16, DataMatrix = 32, Ean13 = 128, Pdf417 = 1024, QrCode = 2048 }
}

namespace ZXing.Net.Maui.Controls
{
	/// <summary>Shows Value as a barcode in ForegroundColor. The encoded modules are in <see cref="Matrix"/> (true = dark), for whoever draws it.</summary>
	public class BarcodeGeneratorView : View
	{
		static void Encode(BindableObject b, object o, object n) => ((BarcodeGeneratorView)b).Encode();

		public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(BarcodeGeneratorView), propertyChanged: Encode);
		public static readonly BindableProperty FormatProperty = BindableProperty.Create(nameof(Format), typeof(BarcodeFormat), typeof(BarcodeGeneratorView), BarcodeFormat.QrCode, propertyChanged: Encode);
		public static readonly BindableProperty ForegroundColorProperty = BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(BarcodeGeneratorView), Colors.Black);
		static readonly BindablePropertyKey MatrixPropertyKey = BindableProperty.CreateReadOnly(nameof(Matrix), typeof(BitMatrix), typeof(BarcodeGeneratorView), null);
		public static readonly BindableProperty MatrixProperty = MatrixPropertyKey.BindableProperty;

		public string Value { get => (string)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
		public BarcodeFormat Format { get => (BarcodeFormat)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }
		public Color ForegroundColor { get => (Color)GetValue(ForegroundColorProperty); set => SetValue(ForegroundColorProperty, value); }
		/// <summary>The barcode of Value at its natural size (one cell per module, with ZXing's quiet zone); null while Value is empty.</summary>
		public BitMatrix Matrix => (BitMatrix)GetValue(MatrixProperty);

		void Encode() => SetValue(MatrixPropertyKey, string.IsNullOrEmpty(Value) ? null
			: new MultiFormatWriter().encode(Value, (global::ZXing.BarcodeFormat)(int)Format, 0, 0));
	}

	public static class CameraViewExtensions
	{
		public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
	}
}
