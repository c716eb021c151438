namespace ElroTor.Views.CustomControls;

using System.Windows.Input;

/// <summary>
/// Represents a custom notification control to display when no information is available. Can contain a button for actions.
/// </summary>
public partial class NoInformationMessage : Grid
{
    /// <summary>
    /// Icon of the Control
    /// </summary>
    public string Icon
    {
        // Icon holds a glyph of the Material font set on lIcon, so plain text will not render as
        // intended.
        get => this.lIcon.Text;
        set {
            this.lIcon.Text = value;
        }
    }

    /// <summary>
    /// Title of the Control
    /// </summary>
    public string Title
    {
        get => this.lTitel.Text;
        set {
            this.lTitel.Text = value;
        }
    }

    /// <summary>
    /// Message Text of the Control
    /// </summary>
    public string Text
    {
        get => this.lText.Text;
        set {
            this.lText.Text = value;
        }
    }

    /// <summary>
    /// Bindable property for setting the action to be performed when the user interacts with the control.
    /// </summary>
    public static readonly BindableProperty ActionProperty = BindableProperty.Create(
        nameof(Action), typeof(ICommand), typeof(NoInformationMessage),
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: OnActionPropertyChanged);

    /// <summary>
    /// Gets or sets the action to be performed when the user interacts with the control.
    /// </summary>
    public ICommand Action
    {
        get => (ICommand)this.GetValue(ActionProperty);
        set => this.SetValue(ActionProperty, value);
    }

    private static void OnActionPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        // The hard cast throws if this handler is ever attached to another bindable type.
        var message = (NoInformationMessage)bindable;

        // A null command is ignored, so clearing Action leaves the button bound to the previous
        // command; hide it with IsButtonVisible instead.
        if (newvalue != null && message is not null)
        {
            // The button's command is set only here, so a command given to bAction directly is
            // replaced the next time Action changes.
            message.bAction.Command = (ICommand)newvalue;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the Button is visible on the control.
    /// </summary>
    public bool IsButtonVisible
    {
        // The button is visible by default; callers with no action must set this to false.
        get => this.bAction.IsVisible;
        set => this.bAction.IsVisible = value;
    }

    /// <summary>
    /// Gets or sets the Text of the displayed Button.
    /// </summary>
    public string ButtonText
    {
        get => this.bAction.Text;
        set => this.bAction.Text = value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NoInformationMessage"/> class.
    /// </summary>
    public NoInformationMessage()
    {
        this.InitializeComponent();
    }
}
