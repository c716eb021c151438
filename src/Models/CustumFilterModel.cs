/*
 * Holds a selectable filter entry with display text, an optional icon and an optional numeric id.
 * Two constructors build it, and each value raises change notifications when set.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ElroTor.Models
{
    public partial class CustumFilterModel : ObservableObject
    {
        [ObservableProperty]
        private string text = null!;

        [ObservableProperty]
        private bool isSelected;

        [ObservableProperty]
        private string icon = null!;

        [ObservableProperty]
        private int id;
        /// <summary>
        /// Leaves Id at its default of zero, so every entry built this way shares that id.
        /// </summary>
        public CustumFilterModel(string text, string icon = "", bool isSelected = false)
        {
            Text = text;
            IsSelected = isSelected;
            Icon = icon;
        }
        public CustumFilterModel(int id, string text, string icon = "", bool isSelected = false)
        {
            Id = id;
            Text = text;
            IsSelected = isSelected;
            Icon = icon;
        }
    }
}
