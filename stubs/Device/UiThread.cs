// Stands in for the phone (an Android device and its host): its main (UI) thread and looper, MAUI's dispatcher
// and MainThread, and the animation ticker, all running on one thread with one queue.
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Dispatching;

namespace ElroTor.Device;

/// <summary>One UI thread with a queue. Async continuations of code run on it come back to it (it is their SynchronizationContext).</summary>
sealed class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
	readonly BlockingCollection<Action> queue = new();
	readonly Thread thread;
	readonly Stopwatch clock = Stopwatch.StartNew();
	long lastWork;
	int running;
	public Action<Exception> Crashed = e => Console.Error.WriteLine("! " + e);

	public UiThread()
	{
		thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
		thread.Start();
	}

	void Loop()
	{
		SetSynchronizationContext(this);
		foreach (var action in queue.GetConsumingEnumerable())
		{
			Interlocked.Exchange(ref running, 1);
			try { action(); }
			catch (Exception e) { Crashed(e); }
			lastWork = clock.ElapsedMilliseconds;
			Interlocked.Exchange(ref running, 0);
		}
	}

	public bool IsUiThread => Thread.CurrentThread == thread;
	public override void Post(SendOrPostCallback d, object state) => Dispatch(() => d(state));
	public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
	public override SynchronizationContext CreateCopy() => this;

	/// <summary>Runs <paramref name="f"/> on the UI thread and waits for its result (its exceptions are rethrown here).</summary>
	public T Run<T>(Func<T> f)
	{
		if (IsUiThread) return f();
		var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
		queue.Add(() => { try { done.SetResult(f()); } catch (Exception e) { done.SetException(e); } });
		return done.Task.GetAwaiter().GetResult();
	}
	public void Run(Action a) => Run(() => { a(); return 0; });

	/// <summary>Waits until the UI thread has had nothing to do for <paramref name="idleMs"/>, at most <paramref name="capMs"/>.</summary>
	public void Settle(Func<bool> busy, int idleMs = 120, int capMs = 4000)
	{
		var until = clock.ElapsedMilliseconds + capMs;
		while (clock.ElapsedMilliseconds < until)
		{
			if (!busy() && queue.Count == 0 && running == 0 && ThreadPool.PendingWorkItemCount == 0 && clock.ElapsedMilliseconds - lastWork >= idleMs) return;
			Thread.Sleep(10);
		}
	}

	// MAUI's dispatcher: every thread gets this one.
	public IDispatcher GetForCurrentThread() => this;
	public bool IsDispatchRequired => !IsUiThread;
	public bool Dispatch(Action action)
	{
		try { queue.Add(action); return true; }
		catch (InvalidOperationException) { return false; } // switched off: the work is dropped
	}
	public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => Dispatch(action)); return true; }
	/// <summary>The phone is switched off: its app stops with it (what is queued still runs, later work is dropped, the thread ends).</summary>
	public void Stop() => queue.CompleteAdding();
	public IDispatcherTimer CreateTimer() => new Timer(this);

	sealed class Timer(UiThread ui) : IDispatcherTimer
	{
		System.Threading.Timer timer;
		public TimeSpan Interval { get; set; }
		public bool IsRepeating { get; set; } = true;
		public bool IsRunning => timer != null;
		public event EventHandler Tick;
		public void Start()
		{
			Stop();
			var interval = Interval < TimeSpan.FromMilliseconds(1) ? TimeSpan.FromMilliseconds(1) : Interval;
			System.Threading.Timer mine = null;
			timer = mine = new System.Threading.Timer(_ =>
			{
				if (!ui.Dispatch(() =>
				{
					if (timer != mine) return;
					if (!IsRepeating) Stop();
					Tick?.Invoke(this, EventArgs.Empty);
				})) mine.Dispose();
			}, null, interval, IsRepeating ? interval : Timeout.InfiniteTimeSpan);
		}
		public void Stop() { timer?.Dispose(); timer = null; }
	}

	/// <summary>The animation ticker: frames arrive on the UI thread.</summary>
	public sealed class Ticker(UiThread ui) : Microsoft.Maui.Animations.Ticker
	{
		IDispatcherTimer timer;
		public override bool IsRunning => timer?.IsRunning == true;
		public override void Start()
		{
			if (IsRunning) return;
			timer = ui.CreateTimer();
			timer.Interval = TimeSpan.FromMilliseconds(1000.0 / MaxFps);
			timer.Tick += (_, _) => Fire?.Invoke();
			timer.Start();
		}
		public override void Stop() => timer?.Stop();
	}
}
