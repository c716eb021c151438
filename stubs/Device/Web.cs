// Stands in for the phone (an Android device and its host): the system web view behind MAUI's WebView. It loads pages
// from this machine, follows redirects, fills and submits (GET) forms, and raises Navigating (cancellable) and Navigated
// as Android's web view does. It runs no scripts.
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace ElroTor.Device;

public sealed partial class Phone
{
	sealed class WebPage
	{
		public WebViewSource Source;
		public string Url, Title;
		public List<object> Body = new(); // text lines, links, fields and submit buttons, in page order
		public List<string> Forms = new();
		public List<string> History = new();
	}
	sealed record Link(string Text, string Href);
	sealed record Submit(int Form, string Text);
	sealed class Field { public int Form; public string Name, Type, Value, Label; public bool Checked; }

	readonly ConditionalWeakTable<WebView, WebPage> pages = new();
	static readonly HttpClient http = new(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(20) };
	int loading;

	/// <summary>A web view loads its source once it is on a page on the screen, shown or not (as its Android view would).</summary>
	WebPage Load(WebView w)
	{
		var page = pages.GetValue(w, v =>
		{
			var p = new WebPage();
			var control = (IWebViewController)v;
			// Every script call answers null, where Android's web view runs the script and returns
			// its result.
			control.EvaluateJavaScriptRequested += _ => Task.FromResult<string>(null);
			control.GoBackRequested += (_, _) =>
			{
				if (p.History.Count < 2) return;
				var back = p.History[^2];
				p.History.RemoveRange(p.History.Count - 2, 2);
				Navigate(v, back, WebNavigationEvent.Back);
			};
			return p;
		});
		if (w.Source is HtmlWebViewSource html) Show(page, null, html.Html);
		else if (page.Source != w.Source && (page.Source = w.Source) is UrlWebViewSource { Url: { Length: > 0 } url }) Navigate(w, url);
		return page;
	}

	void Web(WebView w, WebPage page, int depth)
	{
		Line(depth++, "web page " + (page.Url ?? "(blank)") + (page.Title is { Length: > 0 } t ? $" \"{t}\"" : ""));
		string Here(string href) => new Uri(new Uri(page.Url ?? "about:blank"), href).ToString();
		foreach (var item in page.Body)
			switch (item)
			{
				case string text: Line(depth, text); break;
				case Link l: Line(depth, $"link \"{l.Text}\"", new Target { Text = l.Text, Tap = () => Navigate(w, Here(l.Href)) }); break;
				case Submit s:
					// A text field with no value is sent as "on", where a browser sends it empty.
					var query = string.Join("&", page.Body.OfType<Field>().Where(f => f.Form == s.Form && (f.Type is not ("checkbox" or "radio") || f.Checked))
						.Select(f => WebUtility.UrlEncode(f.Name) + "=" + WebUtility.UrlEncode(f.Value ?? "on")));
					// Every form is sent as a GET query to its action, whatever its method
					// attribute, where a real web view posts forms whose method is post.
					Line(depth, $"button \"{s.Text}\"", new Target { Text = s.Text, Tap = () => Navigate(w, Here(page.Forms[s.Form] + "?" + query)) });
					break;
				case Field { Type: "hidden" }: break;
				case Field { Type: "checkbox" } f: Line(depth, $"checkbox {(f.Checked ? "[x]" : "[ ]")} {f.Label}", new Target { Text = f.Label, Tap = () => f.Checked = !f.Checked }); break;
				case Field { Type: "radio" } f:
					Line(depth, $"radio {(f.Checked ? "(o)" : "( )")} {f.Label}", new Target { Text = f.Label, Tap = () => page.Body.OfType<Field>().Where(o => o.Form == f.Form && o.Name == f.Name).ToList().ForEach(o => o.Checked = o == f) });
					break;
				case Field f:
					var shown = f.Type == "password" && !string.IsNullOrEmpty(f.Value) ? new string('•', f.Value.Length) : f.Value;
					Line(depth, $"{f.Label}: {Quote(shown, f.Type)}", new Target { Text = f.Label, Type = s => f.Value = s });
					break;
			}
	}

	/// <summary>`go URL`: the web view on the screen navigates there, as a click in its page would.</summary>
	void Go(string url)
	{
		Render();
		Navigate(webViews.FirstOrDefault() ?? throw new InvalidOperationException("no web page on the screen"), url);
	}

	async void Navigate(WebView w, string url, WebNavigationEvent how = WebNavigationEvent.NewPage)
	{
		var page = pages.GetOrCreateValue(w);
		var view = (IWebView)w;
		loading++;
		try
		{
			for (int hop = 0; hop < 10; hop++)
			{
				if (view.Navigating(how, url)) return;
				var uri = new Uri(url);
				// The machine has no network but its own: other addresses do not load.
				if (!uri.IsLoopback) throw new HttpRequestException("no connection");
				using var response = await http.GetAsync(uri);
				if ((int)response.StatusCode is >= 300 and < 400 && response.Headers.Location is { } next)
				{
					url = new Uri(uri, next).ToString();
					continue;
				}
				Show(page, url, await response.Content.ReadAsStringAsync());
				page.History.Add(url);
				((IWebViewController)w).CanGoBack = page.History.Count > 1;
				view.Navigated(how, url, response.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure);
				return;
			}
		}
		catch (Exception e) when (e is HttpRequestException or TaskCanceledException)
		{
			Show(page, url, "<p>This page could not be loaded.</p>");
			view.Navigated(how, url, WebNavigationResult.Failure);
		}
		finally { loading--; }
	}

	/// <summary>
	/// Select lists and text areas are not offered as fields; their text shows as plain text.
	/// </summary>
	static readonly Regex tags = new(@"<a\s[^>]*?href\s*=\s*[""']([^""']*)[""'][^>]*>(.*?)</a>|<(input|form)\b([^>]*)>|<button\b[^>]*>(.*?)</button>|<[/!]?(\w+)[^>]*>|([^<]+)",
		RegexOptions.Singleline | RegexOptions.IgnoreCase);

	/// <summary>What a user sees of a page: its title, its text a paragraph a line, its links and its form fields.</summary>
	static void Show(WebPage page, string url, string html)
	{
		(page.Url, page.Title, page.Body, page.Forms) = (url, null, new(), new());
		// Script and style elements are dropped unread, so a page's scripts never run, unlike in
		// Android's web view.
		html = Regex.Replace(html ?? "", @"<(script|style|title)[^>]*>(.*?)</\1>", m => { if (m.Groups[1].Value == "title") page.Title = Text(m.Groups[2].Value); return ""; },
			RegexOptions.Singleline | RegexOptions.IgnoreCase);
		var text = "";
		Field labelled = null;
		void Flush()
		{
			text = Text(text);
			if (text.Length > 0) { if (labelled != null) labelled.Label = text; else page.Body.Add(text); }
			(text, labelled) = ("", null);
		}
		static string Attr(string tag, string name) => Regex.Match(tag, $@"\b{name}\s*=\s*[""']([^""']*)[""']", RegexOptions.IgnoreCase) is { Success: true } m ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
		foreach (Match m in tags.Matches(html))
		{
			if (m.Groups[1].Success) { Flush(); page.Body.Add(new Link(Text(m.Groups[2].Value), WebUtility.HtmlDecode(m.Groups[1].Value))); }
			else if (m.Groups[3].Value.Equals("form", StringComparison.OrdinalIgnoreCase)) { Flush(); page.Forms.Add(Attr(m.Groups[4].Value, "action") ?? ""); }
			else if (m.Groups[3].Success)
			{
				var a = m.Groups[4].Value;
				var f = new Field { Form = page.Forms.Count - 1, Name = Attr(a, "name"), Type = (Attr(a, "type") ?? "text").ToLowerInvariant(), Value = Attr(a, "value"), Checked = Regex.IsMatch(a, @"\bchecked\b") };
				if (f.Type == "hidden") { page.Body.Add(f); continue; }
				if (f.Type is "checkbox" or "radio") { Flush(); labelled = f; }
				else { f.Label = Text(text) is { Length: > 0 } l ? l : f.Name; text = ""; }
				page.Body.Add(f);
			}
			else if (m.Groups[5].Success) { Flush(); page.Body.Add(new Submit(page.Forms.Count - 1, Text(m.Groups[5].Value))); }
			else if (m.Groups[6].Success) { if (Regex.IsMatch(m.Groups[6].Value, @"^(p|br|div|h\d|li|tr|ul|ol|table|label|form|body)$", RegexOptions.IgnoreCase)) Flush(); }
			else text += m.Groups[7].Value;
		}
		Flush();
	}

	static string Text(string html) => Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", " ")), @"\s+", " ").Trim();
}
