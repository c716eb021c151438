/*
 * Turns a Border into a tappable button whose look is whatever view ButtonContent holds.
 */
using System.Windows.Input;

namespace ElroTor.Views.CustomControls;

/// <summary>A Border showing any content (ButtonContent) that runs Action when tapped.</summary>
public class ContentButton : Border
{
	public static readonly BindableProperty ActionProperty = BindableProperty.Create(nameof(Action), typeof(ICommand), typeof(ContentButton));
	public ICommand Action
	{
		get => (ICommand)GetValue(ActionProperty);
		set => SetValue(ActionProperty, value);
	}

	public View ButtonContent
	{
		get => Content;
		set => Content = value;
	}

	public ContentButton()
	{
		var tap = new TapGestureRecognizer();
		tap.Tapped += async (s, e) =>
		{
			// The command runs before the press animation, so the animation does not delay it. The
			// animation awaits a scale to .95 and then a scale back to 1, and it plays even when
			// Action is null or cannot execute.
			if (Action?.CanExecute(null) == true)
				Action.Execute(null);
			await Services.Animations.ScaleTo(this, .95, 100);
			await Services.Animations.ScaleTo(this, 1, 100);
		};
		GestureRecognizers.Add(tap);
	}
}
