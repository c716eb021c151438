// Stands in for the phone (an Android device and its host): the hardware and OS around the app. It runs the app
// on its UI thread, answers Essentials and alerts, shows the top page as text and takes a user's input as commands.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Animations;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;

namespace ElroTor.Device;

/// <summary>The phone. The console and the tests drive it with <see cref="Run"/> and read it with <see cref="Screen"/>.</summary>
public sealed partial class Phone : IDisposable
{
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	readonly UiThread ui = new();
	readonly Essentials device;
	readonly List<Alert> alerts = new();
	readonly List<(DateTime At, string Text)> events = new();
	public Window Window { get; private set; }
	/// <summary>Data folder (ELROTOR_DATA): preferences and the app's files; kept across restarts.</summary>
	public string DataFolder { get; }
	/// <summary>Exceptions the app left unhandled on the UI thread (a real phone would have closed the app).</summary>
	public List<string> Errors { get; } = new();
	/// <summary>What the app handed to the rest of the phone: "opened: URL", "browser: URL", "shared: ...", "copied: ...", "mail: ...", "settings: ...".</summary>
	public IReadOnlyList<string> Outside => device.Outside;
	/// <summary>Every toast shown, oldest first.</summary>
	public List<string> Toasts { get; } = new();
	/// <summary>Set by the `quit` command.</summary>
	public bool Quit { get; private set; }

	public Phone(string dataFolder = null)
	{
		DataFolder = dataFolder ?? (Environment.GetEnvironmentVariable("ELROTOR_DATA") is { Length: > 0 } d ? d : Path.Combine(Path.GetTempPath(), "elrotor-device"));
		Directory.CreateDirectory(DataFolder);
		ui.Crashed = e => { lock (Errors) Errors.Add(e.ToString()); Console.Error.WriteLine("! app crashed: " + e); };
		DispatcherProvider.SetCurrent(ui);
		typeof(MainThread).GetMethod("SetCustomImplementation", Any).Invoke(null, new object[] { (Func<bool>)(() => ui.IsUiThread), (Action<Action>)(a => ui.Dispatch(a)) });
		device = new Essentials(DataFolder);
		device.Recorded = Event;
		device.Install();
		InstallPermissions();
	}

	/// <summary>A toast is on the screen for a few seconds.</summary>
	public void Toast(string text) { Event("toast: " + text); lock (Toasts) Toasts.Add(text); }
	void Event(string text) { lock (events) events.Add((DateTime.Now, text)); }

	/// <summary>Host part of an app start: a MAUI context over the app's services, the window and its alert seam.</summary>
	void CreateWindow(Application app, IServiceProvider appServices)
	{
		var context = new Context(new Services(this, appServices));
		if (((IElement)app).Handler == null) ((IElement)app).Handler = new HostHandler(context);
		var window = (Window)((IApplication)app).CreateWindow(new ActivationState(context));
		((IElement)window).Handler = new HostHandler(context);
		Window = window;
	}

	/// <summary>Executes one line of input, lets the app work, and leaves the screen up to date.</summary>
	public void Run(string line)
	{
		var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return;
		var rest = parts.Length > 1 ? parts[1].Trim() : "";
		lock (events) events.RemoveAll(e => e.At < DateTime.Now.AddSeconds(-3.5));
		switch (parts[0].ToLowerInvariant())
		{
			case "tap": ui.Run(() => (Find(rest).Tap ?? throw new InvalidOperationException($"[{rest}] takes `type {rest} value`"))()); break;
			case "longpress": ui.Run(() => (Find(rest).LongPress ?? throw new InvalidOperationException("no long press on " + rest))()); break;
			case "type":
				var t = rest.Split(' ', 2);
				ui.Run(() => (Find(t[0]).Type ?? throw new InvalidOperationException("nothing to type into at " + t[0]))(t.Length > 1 ? t[1] : ""));
				break;
			case "back": ui.Run(Back); break;
			case "swipe": ui.Run(() => Swipe(rest)); break;
			case "scroll": ui.Run(Scroll); break;
			case "network": device.Network(rest == "on"); break;
			case "resume": ui.Run(Resume); break;
			case "go": ui.Run(() => Go(rest)); break;
			case "notify": Notify(rest); break;
			case "wait": Thread.Sleep(int.Parse(rest)); break;
			case "quit": Quit = true; return;
			default: throw new ArgumentException("unknown command: " + parts[0] + " (tap N|text, longpress N, type N text, back, swipe [N] left|right|down, scroll, network off|on, resume, go URL, notify [tap] key=value..., wait MS, quit)");
		}
		Sync();
	}

	/// <summary>Polls the screen until it shows <paramref name="text"/>.</summary>
	public bool WaitFor(string text, int ms = 10000)
	{
		var until = DateTime.Now.AddMilliseconds(ms);
		do { if (Screen().Contains(text, StringComparison.OrdinalIgnoreCase)) return true; Thread.Sleep(50); } while (DateTime.Now < until);
		return false;
	}

	/// <summary>Lets the UI thread run until the app is idle; pages' queued alerts are handed to the platform.</summary>
	public void Sync()
	{
		for (int i = 0; i < 10; i++)
		{
			ui.Settle(() => loading > 0);
			if (!ui.Run(FlushPendingAlerts)) return;
		}
	}

	static readonly FieldInfo pendingActions = typeof(Page).GetField("_pendingActions", Any);
	bool FlushPendingAlerts()
	{
		// MAUI subscribes the window's alert manager when a page gets a platform handler, which never happens here.
		var alertManager = Window == null ? null : typeof(Window).GetProperty("AlertManager", Any).GetValue(Window);
		if (alertManager?.GetType().GetProperty("Subscription")?.GetValue(alertManager) == null) alertManager?.GetType().GetMethod("Subscribe").Invoke(alertManager, null);
		bool any = false;
		foreach (var page in Pages())
			if (pendingActions.GetValue(page) is List<Action> { Count: > 0 } list)
			{
				var run = list.ToList(); list.Clear(); any = true;
				run.ForEach(a => a());
			}
		return any;
	}

	// Android's back button: closes the alert, then the top popup, then the window's modal or pushed page.
	void Back()
	{
		if (alerts.Count > 0) { Answer(alerts[0], -1); return; }
		var popup = Popups().LastOrDefault();
		if (popup != null) { if (!popup.SendBackButtonPressed()) PopPopup(); return; }
		if (Window != null && !((IWindow)Window).BackButtonClicked()) Event("back: nothing to go back to, the app would close");
	}

	/// <summary>Every page on the phone, bottom to top.</summary>
	IEnumerable<Page> Pages()
	{
		var pages = new List<Page>();
		void Add(Page p)
		{
			if (p == null || pages.Contains(p)) return;
			pages.Add(p);
			switch (p)
			{
				case Shell s:
					// The platform's shell view makes the page of the shown ShellContent (from its ContentTemplate) when it shows it.
					(s.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.GetOrCreateContent();
					Add(s.CurrentPage);
					foreach (var q in s.Navigation.NavigationStack) Add(q);
					break;
				case NavigationPage n: foreach (var q in n.Navigation.NavigationStack) Add(q); break;
			}
		}
		if (Window != null) { Add(Window.Page); foreach (var m in Window.Navigation.ModalStack) Add(m); }
		foreach (var p in Popups()) Add(p);
		return pages;
	}

	/// <summary>The page a user sees: the top popup, else the top modal page, else the window's page, down to its current child page.</summary>
	Page TopPage()
	{
		var page = Popups().LastOrDefault() ?? Window?.Navigation.ModalStack.LastOrDefault() ?? Window?.Page;
		while (true)
		{
			var inner = page switch { Shell s => s.CurrentPage, NavigationPage n => n.CurrentPage, _ => null };
			if (inner == null || inner == page) return page;
			page = inner;
		}
	}

	// Alerts (DisplayAlert, DisplayActionSheet, DisplayPromptAsync) stay on the screen until they are answered.
	sealed class Alert
	{
		public string Title, Message, Text, Placeholder;
		public bool Prompt;
		public string[] Buttons;
		public Action<int> Answer;
	}

	void Show(Alert a) => alerts.Add(a);
	void Answer(Alert a, int button) { alerts.Remove(a); a.Answer(button); }

	Task<bool> OnAlert(Page page, AlertArguments args)
	{
		var done = new TaskCompletionSource<bool>();
		Show(new Alert { Title = args.Title, Message = args.Message, Buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToArray(),
			Answer = i => done.TrySetResult(args.Accept != null && i == 0) });
		return done.Task;
	}

	Task<string> OnActionSheet(Page page, ActionSheetArguments args)
	{
		var done = new TaskCompletionSource<string>();
		var buttons = (args.Buttons ?? Enumerable.Empty<string>()).Append(args.Destruction).Append(args.Cancel).Where(b => b != null).ToArray();
		Show(new Alert { Title = args.Title, Buttons = buttons, Answer = i => done.TrySetResult(i < 0 ? args.Cancel : buttons[i]) });
		return done.Task;
	}

	Task<string> OnPrompt(Page page, PromptArguments args)
	{
		var done = new TaskCompletionSource<string>();
		Alert a = null;
		a = new Alert { Title = args.Title, Message = args.Message, Prompt = true, Text = args.InitialValue, Placeholder = args.Placeholder,
			Buttons = new[] { args.Accept, args.Cancel }, Answer = i => done.TrySetResult(i == 0 ? a.Text ?? "" : null) };
		Show(a);
		return done.Task;
	}

	partial void Stopping();
	public void Dispose() { Stopping(); ui.Run(() => Window = null); ui.Stop(); }

	// The host's MAUI context: the app's services, plus the phone's dispatcher, animation clock and alert answers.
	sealed class Services(Phone phone, IServiceProvider app) : IServiceProvider, IKeyedServiceProvider
	{
		readonly AnimationManager animations = new(new UiThread.Ticker(phone.ui));
		public object GetService(Type type) =>
			type == typeof(IAnimationManager) ? animations : type == typeof(ITicker) ? animations.Ticker : type == typeof(IDispatcher) ? phone.ui : app.GetService(type);
		public object GetKeyedService(Type type, object key) => key switch
		{
			"Microsoft.Maui.Controls.DisplayAlert" => (Func<Page, AlertArguments, Task<bool>>)phone.OnAlert,
			"Microsoft.Maui.Controls.DisplayActionSheet" => (Func<Page, ActionSheetArguments, Task<string>>)phone.OnActionSheet,
			"Microsoft.Maui.Controls.DisplayPrompt" => (Func<Page, PromptArguments, Task<string>>)phone.OnPrompt,
			_ => (app as IKeyedServiceProvider)?.GetKeyedService(type, key)
		};
		public object GetRequiredKeyedService(Type type, object key) => GetKeyedService(type, key) ?? throw new InvalidOperationException("no service " + type);
	}

	sealed class Context(IServiceProvider services) : IMauiContext
	{
		public IServiceProvider Services => services;
		public IMauiHandlersFactory Handlers => services.GetService<IMauiHandlersFactory>();
	}

	/// <summary>What the phone attaches to the application and the window: it gives them the host's context, and draws nothing.</summary>
	sealed class HostHandler(IMauiContext context) : IElementHandler
	{
		public IElement VirtualView { get; private set; }
		public IMauiContext MauiContext => context;
		public object PlatformView => null;
		public void SetMauiContext(IMauiContext mauiContext) { }
		public void SetVirtualView(IElement view) => VirtualView = view;
		public void UpdateValue(string property) { }
		public void Invoke(string command, object args = null) { }
		public void DisconnectHandler() => VirtualView = null;
	}
}
