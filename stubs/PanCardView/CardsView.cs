// Stand-in for PanCardView (CardsView.Maui): CardsView/CarouselView/CoverFlowView, a pager that shows one item at a time.
using System.Collections;
using System.Collections.Specialized;

namespace PanCardView
{
	/// <summary>Shows the item at SelectedIndex. Each item gets a child view (the item itself when it is a View and there is no
	/// ItemTemplate, else one made from ItemTemplate with BindingContext = item), wrapped in a ContentView host;
	/// only the selected host is visible. SelectedIndex and SelectedItem are kept consistent (both TwoWay).</summary>
	public class CardsView : Grid
	{
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CardsView),
			propertyChanged: (b, o, n) => ((CardsView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView),
			propertyChanged: (b, _, _) => ((CardsView)b).Rebuild(true));
		public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), -1, BindingMode.TwoWay,
			propertyChanged: (b, _, n) => ((CardsView)b).OnSelectedIndexChanged((int)n));
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(CardsView), null, BindingMode.TwoWay,
			propertyChanged: (b, _, n) => ((CardsView)b).OnSelectedItemChanged(n));
		public static readonly BindableProperty IsUserInteractionEnabledProperty = BindableProperty.Create(nameof(IsUserInteractionEnabled), typeof(bool), typeof(CardsView), true);

		readonly List<(object Item, ContentView Host)> cards = new();
		INotifyCollectionChanged observed;

		public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
		public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
		/// <summary>While false, <see cref="Swipe"/> (a user's swipe) does nothing.</summary>
		public bool IsUserInteractionEnabled { get => (bool)GetValue(IsUserInteractionEnabledProperty); set => SetValue(IsUserInteractionEnabledProperty, value); }

		/// <summary>The view shown for the selected item, or null.</summary>
		public View CurrentView => SelectedIndex >= 0 && SelectedIndex < cards.Count ? cards[SelectedIndex].Host.Content : null;

		/// <summary>A user's swipe to the next (forward) or previous card; ignored while interaction is off or at either end.</summary>
		public bool Swipe(bool forward)
		{
			int target = SelectedIndex + (forward ? 1 : -1);
			if (!IsUserInteractionEnabled || InputTransparent || !IsEnabled || target < 0 || target >= cards.Count)
				return false;
			SelectedIndex = target;
			return true;
		}

		void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			if (observed is not null)
				observed.CollectionChanged -= OnCollectionChanged;
			observed = newValue as INotifyCollectionChanged;
			if (observed is not null)
				observed.CollectionChanged += OnCollectionChanged;
			Rebuild(false);
		}

		void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild(false);

		void Rebuild(bool templateChanged)
		{
			var items = ItemsSource?.Cast<object>().ToList() ?? new();
			var old = cards.ToList();
			cards.Clear();
			Children.Clear();
			foreach (var item in items)
			{
				int reuse = templateChanged ? -1 : old.FindIndex(c => ReferenceEquals(c.Item, item));
				ContentView host;
				if (reuse >= 0)
				{
					host = old[reuse].Host;
					old.RemoveAt(reuse);
				}
				else
					host = new ContentView { Content = CreateView(item) };
				cards.Add((item, host));
				Children.Add(host);
			}
			foreach (var (_, host) in old)
				host.Content = null;
			if (items.Count == 0)
				return;
			int index = items.IndexOf(SelectedItem);
			if (index < 0)
				index = SelectedIndex >= 0 && SelectedIndex < items.Count ? SelectedIndex : 0;
			SelectedIndex = index;
			OnSelectedIndexChanged(index);
		}

		View CreateView(object item)
		{
			var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
			if (template is null)
				return item as View ?? new Label { Text = item?.ToString() };
			var view = (View)template.CreateContent();
			view.BindingContext = item;
			return view;
		}

		void OnSelectedIndexChanged(int index)
		{
			for (int i = 0; i < cards.Count; i++)
				cards[i].Host.IsVisible = i == index;
			if (cards.Count > 0)
				SelectedItem = index >= 0 && index < cards.Count ? cards[index].Item : null;
		}

		void OnSelectedItemChanged(object item)
		{
			int index = cards.FindIndex(c => Equals(c.Item, item));
			if (index >= 0 || cards.Count > 0)
				SelectedIndex = index;
		}
	}

	public class CarouselView : CardsView { }

	public class CoverFlowView : CarouselView { }

	public static class AppBuilderExtensions
	{
		public static MauiAppBuilder UseCardsView(this MauiAppBuilder builder) => builder;
	}
}

namespace PanCardView.Processors
{
	/// <summary>Anchors the namespace, which the app imports without using anything from it.</summary>
	public static class ProcessorsNamespace { }
}

namespace PanCardView.Extensions
{
	/// <summary>Anchors the namespace, which the app imports without using anything from it.</summary>
	public static class ExtensionsNamespace { }
}

namespace PanCardView.EventArgs
{
	/// <summary>Anchors the namespace, which the app imports without using anything from it.</summary>
	public static class EventArgsNamespace { }
}
