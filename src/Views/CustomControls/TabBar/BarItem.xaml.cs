/*
 * Tab bar item whose Icon and Text pass straight through to child controls; setting IsSelcted
 * swaps the icon's font family and recolors icon and label from the Primary or Gray900 resource
 * color.
 */
using ElroTor.Services;

namespace ElroTor.Views.CustomControls.TabBar;

public partial class BarItem : Grid
{
    private bool _isSelected = false;
    public string Icon
    {
        get => iIcon.Text;
        set => iIcon.Text = value;
    }
    public string Text
    {
        get => lText.Text;
        set => lText.Text = value;
    }
    public bool IsSelcted
    {
        get => _isSelected;
        set
        {
            // The setter restyles on every assignment, even when the value is unchanged.
            _isSelected = value;

            Color color = null;

            if (_isSelected)
            {
                color = ElroTor.Services.Resources.Get<Color>("Primary");
                iIcon.FontFamily = "MaterialFill";
            }
            else
            {
                iIcon.FontFamily = "Material";
                color = ElroTor.Services.Resources.Get<Color>("Gray900");
            }

            // Icon and label get the same color, so they always match.
            iIcon.TextColor = color;
            lText.TextColor = color;
        }
    }
    public int GoToPage
    {
        get;
        set;
    }
    public BarItem()
    {
        InitializeComponent();
    }
}
