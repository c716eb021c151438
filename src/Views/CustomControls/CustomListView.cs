/*
 * ListView subclass whose constructor just forwards the caching strategy to the base.
 */
using Microsoft.Maui.Controls;

namespace ElroTor.Views.CustomControls;

public class CustomListView : ListView {
	public CustomListView(ListViewCachingStrategy strategy) : base(strategy) { }
}
