// Stands in for the phone (an Android device and its host): the system web view behind MAUI's WebView. It loads
// pages from the local machine, follows redirects, and raises Navigating (cancellable) and Navigated as Android does.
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
		public List<string> Lines = new();
		public List<(string Text, string Href)> Links = new();
	}

	readonly ConditionalWeakTable<WebView, WebPage> pages = new();
	static readonly HttpClient http = new(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = true }) { Timeout = TimeSpan.FromSeconds(20) };
	int loading;

	void Web(WebView w, int depth)
	{
		var page = pages.GetOrCreateValue(w);
		if (page.Source != w.Source)
		{
			page.Source = w.Source;
			if (w.Source is UrlWebViewSource { Url: { Length: > 0 } url }) Navigate(w, url);
			else if (w.Source is HtmlWebViewSource html) Show(page, null, html.Html);
		}
		Line(depth, "web page " + (page.Url ?? "(blank)") + (page.Title is { Length: > 0 } t ? $" \"{t}\"" : ""));
		foreach (var l in page.Lines) Line(depth + 1, l);
		foreach (var (text, href) in page.Links) Line(depth + 1, $"link \"{text}\"", new Target { Text = text, Tap = () => Navigate(w, new Uri(new Uri(page.Url ?? "about:blank"), href).ToString()) });
	}

	/// <summary>`go URL`: the web view on the screen navigates there, as a click in its page would.</summary>
	void Go(string url)
	{
		Render();
		Navigate(webViews.FirstOrDefault() ?? throw new InvalidOperationException("no web page on the screen"), url);
	}

	async void Navigate(WebView w, string url)
	{
		var page = pages.GetOrCreateValue(w);
		var view = (IWebView)w;
		loading++;
		try
		{
			for (int hop = 0; hop < 10; hop++)
			{
				if (view.Navigating(WebNavigationEvent.NewPage, url)) return;
				var uri = new Uri(url);
				// The machine has no network but its own: other addresses do not load.
				if (!uri.IsLoopback)
				{
					Show(page, url, "<p>This page could not be loaded (no connection).</p>");
					view.Navigated(WebNavigationEvent.NewPage, url, WebNavigationResult.Failure);
					return;
				}
				using var response = await http.GetAsync(uri);
				if ((int)response.StatusCode is >= 300 and < 400 && response.Headers.Location is { } next)
				{
					url = new Uri(uri, next).ToString();
					continue;
				}
				Show(page, url, await response.Content.ReadAsStringAsync());
				view.Navigated(WebNavigationEvent.NewPage, url, response.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure);
				return;
			}
		}
		catch (Exception e) when (e is HttpRequestException or TaskCanceledException)
		{
			Show(page, url, "<p>This page could not be loaded.</p>");
			view.Navigated(WebNavigationEvent.NewPage, url, WebNavigationResult.Failure);
		}
		finally { loading--; }
	}

	/// <summary>What a user reads on a page: its title, its text a paragraph a line, and its links.</summary>
	static void Show(WebPage page, string url, string html)
	{
		page.Url = url;
		html = Regex.Replace(html ?? "", @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
		page.Title = WebUtility.HtmlDecode(Regex.Match(html, @"<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value).Trim();
		html = Regex.Replace(html, @"<title>.*?</title>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
		page.Links = Regex.Matches(html, @"<a\s[^>]*href\s*=\s*[""']([^""']*)[""'][^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase)
			.Select(m => (Text(m.Groups[2].Value), WebUtility.HtmlDecode(m.Groups[1].Value))).ToList();
		html = Regex.Replace(html, @"<a\s.*?</a>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
		page.Lines = Regex.Split(html, @"<(?:br|p|div|h\d|li|tr|form)\b[^>]*>", RegexOptions.IgnoreCase).Select(Text).Where(l => l.Length > 0).ToList();
	}

	static string Text(string html) => Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", " ")), @"\s+", " ").Trim();
}
