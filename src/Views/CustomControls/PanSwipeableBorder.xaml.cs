namespace ElroTor.Views.CustomControls;

/// <summary>
/// A custom <see cref="Border"/> control shown as a bottom panel with rounded top corners and a shadow.
/// </summary>
public partial class PanSwipeableBorder : Border
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PanSwipeableBorder"/> class.
    /// Sets up the border with rounded corners.
    /// </summary>
    public PanSwipeableBorder()
    {
        // Shape, shadow and negative bottom margin come from the markup, so they exist only after
        // this call.
        this.InitializeComponent();
    }
}
