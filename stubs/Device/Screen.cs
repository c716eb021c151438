// Stands in for the phone (an Android device and its host): its display and touch screen. The top page is drawn
// as indented text, each element a user can tap or type into numbered; input commands act on those numbers.
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls.Shapes;

namespace ElroTor.Device;

public sealed partial class Phone
{
	sealed class Target
	{
		public string Text;
		public Action Tap, LongPress;
		public Action<string> Type;
		public Element Element;
	}

	List<Target> targets = new();
	readonly List<WebView> webViews = new();
	readonly List<View> swipeables = new();
	readonly List<ItemsView> lists = new();
	StringBuilder sb;
	bool inert;
	readonly ConditionalWeakTable<BindableObject, Dictionary<object, (DataTemplate Template, View View)>> itemViews = new();

	/// <summary>The screen as text: the top page, its alert, recent toasts. Numbers in brackets are what tap/type take.</summary>
	public string Screen()
	{
		Sync();
		var screen = ui.Run(Render);
		if (loading > 0) { Sync(); screen = ui.Run(Render); }
		return screen;
	}

	string Render()
	{
		sb = new StringBuilder();
		targets = new();
		webViews.Clear();
		swipeables.Clear();
		lists.Clear();
		var page = TopPage();
		inert = alerts.Count > 0;
		var name = page?.GetType().Name ?? "(nothing on the screen)";
		sb.AppendLine($"== {name}{(page?.Title is { Length: > 0 } t && t != name ? $" \"{t}\"" : "")} ==");
		if (page != null) Children(page, 1);
		inert = false;
		if (alerts.Count > 0)
		{
			var a = alerts[0];
			sb.AppendLine("-- alert: " + string.Join(" / ", new[] { a.Title, a.Message }.Where(s => !string.IsNullOrEmpty(s))));
			if (a.Prompt) Line(1, $"entry {Quote(a.Text, a.Placeholder)}", new Target { Type = s => a.Text = s });
			for (int i = 0; i < a.Buttons.Length; i++) { int n = i; Line(1, $"button \"{a.Buttons[i]}\"", new Target { Text = a.Buttons[i], Tap = () => Answer(a, n) }); }
		}
		lock (events) foreach (var e in events.Where(e => e.At > DateTime.Now.AddSeconds(-3.5))) sb.AppendLine("-- " + e.Text);
		return sb.ToString();
	}

	Target Find(string what)
	{
		Render();
		if (int.TryParse(what, out var n)) return n >= 1 && n <= targets.Count ? targets[n - 1] : throw new ArgumentException($"no element [{what}] on the screen");
		return targets.FirstOrDefault(t => string.Equals(t.Text?.Trim(), what, StringComparison.OrdinalIgnoreCase))
			?? targets.FirstOrDefault(t => t.Text?.Contains(what, StringComparison.OrdinalIgnoreCase) == true)
			?? throw new ArgumentException($"nothing tappable shows \"{what}\"");
	}

	/// <summary>Writes one line; a target gets the next number, and as text its line and the lines under it.</summary>
	void Line(int depth, string text, Target target = null)
	{
		if (target != null && !inert) { target.Text ??= numbers.Replace(text, ""); targets.Add(target); text = $"[{targets.Count}] {text}"; }
		sb.Append(' ', depth * 2).AppendLine(text);
	}

	static readonly Regex numbers = new(@"\[\d+\] |[""\r]");
	void Nest(Target target, int start, Action children)
	{
		children();
		var text = Regex.Replace(numbers.Replace(sb.ToString(start, sb.Length - start), ""), @"\s+", " ").Trim();
		if (target != null && !inert && text.Length > 0) target.Text = text;
	}

	// Icon fonts draw private-use characters: a user sees a symbol, not text.
	static string Clean(string s) => s == null ? null : Regex.Replace(s, @"[\uE000-\uF8FF]", "").Trim();
	static string Quote(string text, string placeholder) => !string.IsNullOrEmpty(text) ? $"\"{text}\"" : string.IsNullOrEmpty(placeholder) ? "\"\"" : $"({placeholder})";

	void Children(Element e, int depth)
	{
		if (e is IVisualTreeElement v) foreach (var c in v.GetVisualChildren()) if (c is Element child) Walk(child, depth);
	}

	void Walk(Element e, int depth)
	{
		var web = e is WebView wv ? Load(wv) : null;
		// Hidden, transparent, shrunk to nothing, or moved off the screen (a phone is about 390 x 850): a user does not see it.
		if (e is VisualElement ve && (!ve.IsVisible || ve.Opacity <= 0.01 || ve.Scale <= 0.01 || Math.Abs(ve.TranslationX) >= 300 || Math.Abs(ve.TranslationY) >= 300)) return;
		// The phone lays out what it draws, with no measuring here: a view not laid out yet gets its requested size, else the screen's width and a line's height.
		if (e is VisualElement { Height: <= 0 } lv) lv.Layout(new Rect(0, 0, lv.WidthRequest > 0 ? lv.WidthRequest : 390, lv.HeightRequest > 0 ? lv.HeightRequest : 40));
		string text = null;
		Target target = null;
		bool leaf = true;
		switch (e)
		{
			case Label l:
				text = Clean(l.FormattedText is { } f ? string.Concat(f.Spans.Select(s => s.Text)) : l.Text);
				break;
			case Button b:
				text = $"button \"{Clean(b.Text)}\"";
				target = Press(b, Clean(b.Text));
				break;
			case ImageButton ib:
				text = "image button " + File(ib.Source);
				target = Press(ib, File(ib.Source));
				break;
			case InputView iv when iv is Entry or Editor or SearchBar:
				var shown = iv is Entry { IsPassword: true } && !string.IsNullOrEmpty(iv.Text) ? new string('•', iv.Text.Length) : iv.Text;
				text = $"{iv.GetType().Name.ToLowerInvariant()} {Quote(shown, iv.Placeholder)}";
				target = new Target { Text = iv.Text is { Length: > 0 } ? iv.Text : iv.Placeholder, Type = s => Enter(iv, s), Tap = () => ((IView)iv).IsFocused = true };
				break;
			case Switch sw:
				text = "switch " + (sw.IsToggled ? "on" : "off");
				target = new Target { Tap = () => sw.IsToggled = !sw.IsToggled };
				break;
			case CheckBox cb:
				text = "checkbox " + (cb.IsChecked ? "[x]" : "[ ]");
				target = new Target { Tap = () => cb.IsChecked = !cb.IsChecked };
				break;
			case DatePicker dp:
				text = $"date {dp.Date:yyyy-MM-dd}";
				target = new Target { Type = s => dp.Date = DateTime.Parse(s) };
				break;
			case ActivityIndicator ai:
				text = ai.IsRunning ? "(loading...)" : null;
				break;
			case WebView w:
				webViews.Add(w);
				Web(w, web, depth);
				return;
			case ItemsView items:
				lists.Add(items);
				Items(items, depth);
				return;
			case BoxView or Shape or ProgressBar:
				break;
			default:
				leaf = false;
				if (e.GetType().Name == "BarcodeGeneratorView") { text = "QR code: " + e.GetType().GetProperty("Value")?.GetValue(e); leaf = true; }
				break;
		}
		if (target == null && e is View view && Gesture(view) is { } g) target = g;
		// A tappable with no text of its own (an icon, a card) is named as a screen reader would: its description, else its id.
		if (target != null && string.IsNullOrEmpty(text))
		{
			var id = SemanticProperties.GetDescription(e) ?? e.AutomationId ?? e.StyleId;
			text = (e is Image im && File(im.Source) is { } file ? "image " + file : e.GetType().Name) + (id != null ? $" ({id})" : "");
		}
		if (e is View sv && (sv is RefreshView || sv.GestureRecognizers.OfType<SwipeGestureRecognizer>().Any() || sv.GetType().GetMethod("Swipe", new[] { typeof(bool) }) != null)) swipeables.Add(sv);
		if (target != null && e is VisualElement { IsEnabled: false }) { target = null; text += " (disabled)"; }
		if (target != null) target.Element = e;
		if (!string.IsNullOrEmpty(text)) Line(depth, text, target);
		int start = sb.Length;
		if (!leaf) Nest(target, start, () => Children(e, text == null ? depth : depth + 1));
	}

	static string File(ImageSource source) => source is FileImageSource f ? System.IO.Path.GetFileName(f.File) : null;

	static Target Press(IButton b, string text) => new() { Text = text, Tap = () => { b.Pressed(); b.Released(); b.Clicked(); } };

	static void Enter(InputView iv, string s)
	{
		((IView)iv).IsFocused = true;
		iv.Text = s;
		if (iv is IEntry entry) entry.Completed();
		if (iv is ISearchBar search) search.SearchButtonPressed();
		((IView)iv).IsFocused = false;
	}

	/// <summary>Tap gestures and the toolkit's touch behaviour: a tap runs them as Android's touch would.</summary>
	static Target Gesture(View v)
	{
		if (v.InputTransparent) return null;
		var taps = v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
		var touch = v.Behaviors.Where(b => b.GetType().GetMethod("SimulateTap") != null).ToList();
		if (taps.Count == 0 && touch.Count == 0) return null;
		return new Target
		{
			Tap = () =>
			{
				foreach (var t in taps) typeof(TapGestureRecognizer).GetMethod("SendTapped", Any).Invoke(t, new object[] { v, null });
				foreach (var b in touch) b.GetType().GetMethod("SimulateTap").Invoke(b, null);
			},
			LongPress = touch.Count == 0 ? null : () => { foreach (var b in touch) b.GetType().GetMethod("SimulateLongPress")?.Invoke(b, null); }
		};
	}

	/// <summary>`swipe [N] left|right|up|down`: the first element on the screen (else the innermost around element N) that takes that
	/// swipe (a card view, a swipe gesture; a pull down on a refresh view refreshes it, as a finger does).</summary>
	void Swipe(string args)
	{
		var words = args.Split(' ', 2);
		var at = words.Length > 1 ? Find(words[0]).Element : null;
		var way = words[^1];
		if (words.Length == 1) Render();
		var dir = Enum.Parse<SwipeDirection>(way, true);
		var around = at == null ? swipeables : new List<View>();
		for (var p = at; p != null; p = p.Parent) if (p is View v && swipeables.Contains(v)) around.Add(v);
		foreach (var v in around)
		{
			if (v is RefreshView refresh) { if (dir == SwipeDirection.Down && refresh.IsEnabled && !refresh.IsRefreshing) { refresh.IsRefreshing = true; return; } continue; }
			if (v.GetType().GetMethod("Swipe", new[] { typeof(bool) }) is { } swipe && dir is SwipeDirection.Left or SwipeDirection.Right) { swipe.Invoke(v, new object[] { dir == SwipeDirection.Left }); return; }
			var gestures = v.GestureRecognizers.OfType<SwipeGestureRecognizer>().Where(r => r.Direction.HasFlag(dir)).ToList();
			gestures.ForEach(r => r.SendSwiped(v, dir));
			if (gestures.Count > 0) return;
		}
		throw new InvalidOperationException("nothing on the screen takes a swipe " + way);
	}

	/// <summary>`scroll`: the user scrolls the lists on the screen to their end, which asks a paging list for more items.</summary>
	void Scroll()
	{
		Render();
		lists.Where(l => l.RemainingItemsThreshold >= 0).ToList().ForEach(l => l.SendRemainingItemsThresholdReached());
	}

	// Lists and carousels: each item drawn from its template with the item as binding context, as the platform list does.
	void Items(ItemsView items, int depth)
	{
		var cache = itemViews.GetOrCreateValue(items);
		var seen = new Dictionary<object, (DataTemplate, View)>(ReferenceEqualityComparer.Instance);
		void Draw(object item, DataTemplate template, int d, Target target = null)
		{
			if (item == null) return;
			if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, items);
			View view = item as View;
			if (template != null && !(cache.TryGetValue(item, out var old) && old.Template == template && (view = old.View) != null))
			{
				var content = template.CreateContent();
				view = content as View ?? (content as ViewCell)?.View;
				if (view == null) return;
				view.BindingContext = item;
				view.Parent = items;
			}
			seen[item] = (template, view);
			if (target != null) { target.Element = view; Line(d++, "item" + (IsSelected(items, item) ? " (selected)" : ""), target); }
			Nest(target, sb.Length, () => { if (view != null) Walk(view, d); else Line(d, item.ToString()); });
		}
		if (items is StructuredItemsView s) Draw(s.Header, s.HeaderTemplate, depth);
		var source = items.ItemsSource?.Cast<object>().ToList() ?? new();
		var grouped = items is GroupableItemsView { IsGrouped: true } gv ? gv : null;
		if (items is CarouselView cv && source.Count > 0)
		{
			int at = Math.Clamp(source.IndexOf(cv.CurrentItem), 0, source.Count - 1);
			Line(depth, $"carousel {at + 1} of {source.Count}");
			source = new() { source[at] };
		}
		foreach (var item in source)
		{
			if (grouped != null)
			{
				Draw(item, grouped.GroupHeaderTemplate, depth);
				foreach (var child in (item as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>()) Draw(child, items.ItemTemplate, depth, Select(items, child));
			}
			else Draw(item, items.ItemTemplate, depth, Select(items, item));
		}
		if (source.Count == 0)
		{
			if (items.EmptyView is string empty) Line(depth, empty);
			else Draw(items.EmptyView, items.EmptyViewTemplate, depth);
		}
		if (items is StructuredItemsView f) Draw(f.Footer, f.FooterTemplate, depth);
		cache.Clear();
		foreach (var kv in seen) cache[kv.Key] = kv.Value;
	}

	static bool IsSelected(ItemsView items, object item) =>
		items is SelectableItemsView s && (Equals(s.SelectedItem, item) || s.SelectedItems?.Contains(item) == true);

	/// <summary>Selecting an item sets SelectedItem(s); MAUI then raises SelectionChanged and runs SelectionChangedCommand.</summary>
	static Target Select(ItemsView items, object item)
	{
		if (items is not SelectableItemsView s || s.SelectionMode == SelectionMode.None) return null;
		return new Target
		{
			Tap = () =>
			{
				if (s.SelectionMode == SelectionMode.Single) s.SelectedItem = item;
				else if (s.SelectedItems.Contains(item)) s.SelectedItems.Remove(item);
				else s.SelectedItems.Add(item);
			}
		};
	}
}
