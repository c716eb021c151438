/*
 * Holds one gym area for data binding; each field becomes a public property that raises change
 * notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ElroTor.Models
{
    public partial class AreaModel : ObservableObject
    {
        [ObservableProperty]
        private int areаId;

        [ObservableProperty]
        private string name = null!;

        [ObservableProperty]
        private int gymID;

        /// <summary>
        /// Setting this raises a change notification, so views bound to the selection update.
        /// </summary>
        [ObservableProperty]
        private bool isSelected;
    }
}
