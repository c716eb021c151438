// Stand-in for CommunityToolkit.Maui.Behaviors: EventToCommandBehavior, TouchBehavior, EmailValidationBehavior, IconTintColorBehavior.
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace CommunityToolkit.Maui.Behaviors;

/// <summary>A behavior that takes the attached element's BindingContext (MAUI behaviors do not inherit it), as the toolkit's BaseBehavior does.</summary>
public abstract class BaseBehavior<TView> : Behavior<TView> where TView : VisualElement
{
	/// <summary>The element this behavior is attached to, or null.</summary>
	public TView View { get; private set; }

	protected override void OnAttachedTo(TView bindable)
	{
		base.OnAttachedTo(bindable);
		View = bindable;
		BindingContext = bindable.BindingContext;
		bindable.BindingContextChanged += OnViewBindingContextChanged;
	}

	protected override void OnDetachingFrom(TView bindable)
	{
		bindable.BindingContextChanged -= OnViewBindingContextChanged;
		BindingContext = null;
		View = null;
		base.OnDetachingFrom(bindable);
	}

	void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = ((BindableObject)sender).BindingContext;

	protected static void Run(ICommand command, object parameter)
	{
		if (command?.CanExecute(parameter) == true)
			command.Execute(parameter);
	}
}

/// <summary>Runs Command when the attached element raises the event named EventName.</summary>
public class EventToCommandBehavior : BaseBehavior<VisualElement>
{
	public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior),
		propertyChanged: (b, _, _) => ((EventToCommandBehavior)b).Register());
	public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
	public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));
	public static readonly BindableProperty EventArgsConverterProperty = BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

	static readonly MethodInfo handlerMethod = typeof(EventToCommandBehavior).GetMethod(nameof(OnTriggerHandled), BindingFlags.Instance | BindingFlags.NonPublic);
	EventInfo eventInfo;
	Delegate handler;

	public string EventName { get => (string)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
	public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
	public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
	public IValueConverter EventArgsConverter { get => (IValueConverter)GetValue(EventArgsConverterProperty); set => SetValue(EventArgsConverterProperty, value); }

	protected override void OnAttachedTo(VisualElement bindable)
	{
		base.OnAttachedTo(bindable);
		Register();
	}

	protected override void OnDetachingFrom(VisualElement bindable)
	{
		Unregister();
		base.OnDetachingFrom(bindable);
	}

	void Register()
	{
		Unregister();
		if (View is null || string.IsNullOrWhiteSpace(EventName))
			return;
		eventInfo = View.GetType().GetRuntimeEvent(EventName) ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: no event named '{EventName}' on {View.GetType().Name}");
		handler = handlerMethod.CreateDelegate(eventInfo.EventHandlerType, this);
		eventInfo.AddEventHandler(View, handler);
	}

	void Unregister()
	{
		if (eventInfo is not null && View is not null)
			eventInfo.RemoveEventHandler(View, handler);
		eventInfo = null;
		handler = null;
	}

	void OnTriggerHandled(object sender, object eventArgs) =>
		Run(Command, CommandParameter ?? EventArgsConverter?.Convert(eventArgs, typeof(object), null, null) ?? eventArgs);
}

/// <summary>Touch feedback and commands. The device performs a touch through SimulateTap / SimulateLongPress.</summary>
public class TouchBehavior : BaseBehavior<VisualElement>
{
	public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TouchBehavior));
	public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TouchBehavior));
	public static readonly BindableProperty LongPressCommandProperty = BindableProperty.Create(nameof(LongPressCommand), typeof(ICommand), typeof(TouchBehavior));
	public static readonly BindableProperty LongPressCommandParameterProperty = BindableProperty.Create(nameof(LongPressCommandParameter), typeof(object), typeof(TouchBehavior));
	/// <summary>
	/// No timer uses this value here, and SimulateLongPress runs LongPressCommand at once; the
	/// toolkit fires it only after a press has lasted this many milliseconds.
	/// </summary>
	public static readonly BindableProperty LongPressDurationProperty = BindableProperty.Create(nameof(LongPressDuration), typeof(int), typeof(TouchBehavior), 500);
	/// <summary>
	/// PressedScale and both colours are stored but never applied here, and no real touch is
	/// detected; the toolkit's TouchBehavior reacts to the user's touches and animates the element
	/// with these values.
	/// </summary>
	public static readonly BindableProperty PressedScaleProperty = BindableProperty.Create(nameof(PressedScale), typeof(double), typeof(TouchBehavior), 1.0);
	public static readonly BindableProperty PressedBackgroundColorProperty = BindableProperty.Create(nameof(PressedBackgroundColor), typeof(Color), typeof(TouchBehavior));
	public static readonly BindableProperty PointerOverBackgroundColorProperty = BindableProperty.Create(nameof(PointerOverBackgroundColor), typeof(Color), typeof(TouchBehavior));

	public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
	public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
	public ICommand LongPressCommand { get => (ICommand)GetValue(LongPressCommandProperty); set => SetValue(LongPressCommandProperty, value); }
	public object LongPressCommandParameter { get => GetValue(LongPressCommandParameterProperty); set => SetValue(LongPressCommandParameterProperty, value); }
	public int LongPressDuration { get => (int)GetValue(LongPressDurationProperty); set => SetValue(LongPressDurationProperty, value); }
	public double PressedScale { get => (double)GetValue(PressedScaleProperty); set => SetValue(PressedScaleProperty, value); }
	public Color PressedBackgroundColor { get => (Color)GetValue(PressedBackgroundColorProperty); set => SetValue(PressedBackgroundColorProperty, value); }
	public Color PointerOverBackgroundColor { get => (Color)GetValue(PointerOverBackgroundColorProperty); set => SetValue(PointerOverBackgroundColorProperty, value); }

	/// <summary>Device hook: a tap on the element; runs Command(CommandParameter). False when the element is disabled or there is no command.</summary>
	public bool SimulateTap() => Touch(Command, CommandParameter);

	/// <summary>Device hook: a press held for LongPressDuration ms; runs LongPressCommand(LongPressCommandParameter).</summary>
	public bool SimulateLongPress() => Touch(LongPressCommand, LongPressCommandParameter);

	bool Touch(ICommand command, object parameter)
	{
		if (View is null || !View.IsEnabled || command is null)
			return false;
		Run(command, parameter);
		return true;
	}
}

[Flags]
public enum ValidationFlags { None = 0, ValidateOnAttaching = 1, ValidateOnFocusing = 2, ValidateOnUnfocused = 4, ValidateOnValueChanged = 8, ForceMakeValidWhenFocused = 16 }

/// <summary>Validates the attached text input's Text as Flags say, sets IsValid/IsNotValid and applies ValidStyle/InvalidStyle.</summary>
public abstract class ValidationBehavior : BaseBehavior<VisualElement>
{
	public static readonly BindableProperty IsValidProperty = BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(ValidationBehavior), true, BindingMode.OneWayToSource,
		propertyChanged: (b, _, n) => ((ValidationBehavior)b).IsNotValid = !(bool)n);
	public static readonly BindableProperty IsNotValidProperty = BindableProperty.Create(nameof(IsNotValid), typeof(bool), typeof(ValidationBehavior), false, BindingMode.OneWayToSource);
	public static readonly BindableProperty ValidStyleProperty = BindableProperty.Create(nameof(ValidStyle), typeof(Style), typeof(ValidationBehavior));
	public static readonly BindableProperty InvalidStyleProperty = BindableProperty.Create(nameof(InvalidStyle), typeof(Style), typeof(ValidationBehavior));
	public static readonly BindableProperty FlagsProperty = BindableProperty.Create(nameof(Flags), typeof(ValidationFlags), typeof(ValidationBehavior),
		ValidationFlags.ValidateOnUnfocused | ValidationFlags.ForceMakeValidWhenFocused);

	public bool IsValid { get => (bool)GetValue(IsValidProperty); set => SetValue(IsValidProperty, value); }
	public bool IsNotValid { get => (bool)GetValue(IsNotValidProperty); set => SetValue(IsNotValidProperty, value); }
	public Style ValidStyle { get => (Style)GetValue(ValidStyleProperty); set => SetValue(ValidStyleProperty, value); }
	public Style InvalidStyle { get => (Style)GetValue(InvalidStyleProperty); set => SetValue(InvalidStyleProperty, value); }
	public ValidationFlags Flags { get => (ValidationFlags)GetValue(FlagsProperty); set => SetValue(FlagsProperty, value); }

	/// <summary>
	/// Validation is synchronous here; the toolkit's ValidationBehavior validates through an
	/// asynchronous method, and its ForceValidate returns a task.
	/// </summary>
	protected abstract bool Validate(string value);

	/// <summary>Validates the current text now and updates IsValid and the style.</summary>
	public void ForceValidate() => SetValid(Validate((View as InputView)?.Text));

	protected override void OnAttachedTo(VisualElement bindable)
	{
		base.OnAttachedTo(bindable);
		bindable.PropertyChanged += OnViewPropertyChanged;
		bindable.Focused += OnFocused;
		bindable.Unfocused += OnUnfocused;
		if (Flags.HasFlag(ValidationFlags.ValidateOnAttaching))
			ForceValidate();
	}

	protected override void OnDetachingFrom(VisualElement bindable)
	{
		bindable.PropertyChanged -= OnViewPropertyChanged;
		bindable.Focused -= OnFocused;
		bindable.Unfocused -= OnUnfocused;
		base.OnDetachingFrom(bindable);
	}

	void OnViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (e.PropertyName == InputView.TextProperty.PropertyName && Flags.HasFlag(ValidationFlags.ValidateOnValueChanged))
			ForceValidate();
	}

	void OnFocused(object sender, FocusEventArgs e)
	{
		if (Flags.HasFlag(ValidationFlags.ForceMakeValidWhenFocused))
			SetValid(true);
		else if (Flags.HasFlag(ValidationFlags.ValidateOnFocusing))
			ForceValidate();
	}

	void OnUnfocused(object sender, FocusEventArgs e)
	{
		if (Flags.HasFlag(ValidationFlags.ValidateOnUnfocused))
			ForceValidate();
	}

	void SetValid(bool valid)
	{
		IsValid = valid;
		if (View is not null && (ValidStyle ?? InvalidStyle) is not null)
			View.Style = valid ? ValidStyle : InvalidStyle;
	}
}

/// <summary>Valid when the text is an e-mail address (local@domain.tld).</summary>
public class EmailValidationBehavior : ValidationBehavior
{
	static readonly Regex email = new(@"^[^@\s]+@[^@\s.]+(\.[^@\s.]+)*\.[^@\s.]{2,}$", RegexOptions.CultureInvariant);

	protected override bool Validate(string value) => value is not null && email.IsMatch(value.Trim());
}

/// <summary>Tints the attached image with TintColor (pixels are not drawn here, so the value is kept for whoever draws).</summary>
public class IconTintColorBehavior : BaseBehavior<VisualElement>
{
	public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior));

	public Color TintColor { get => (Color)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
}
