using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;

namespace ElroTor.Tests;

/// <summary>
/// Starts the back-end stand-in (stubs/FitCloudApi) once on a free loopback port; each test resets its data.
/// </summary>
public sealed class BackEnd : IDisposable
{
	readonly Process _process;
	public string Url { get; }
	public string Api => Url + "api/";
	public HttpClient Http { get; }

	public BackEnd()
	{
		// Binding to port 0 makes the OS pick a free port. The listener is stopped at once so that
		// the child process can bind that port through --urls.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		Url = $"http://127.0.0.1:{port}/";
		var dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "ElroTor.sln")))
			dir = Path.GetDirectoryName(dir);
		var bin = Path.Combine(dir, "stubs", "FitCloudApi", "bin", "Debug", "net10.0");
		_process = Process.Start(new ProcessStartInfo("dotnet", $"FitCloudApi.dll --urls {Url}")
		{
			WorkingDirectory = bin,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		});
		// Both redirected streams are read asynchronously, so the child's output pipes are kept
		// drained.
		_process.BeginOutputReadLine();
		_process.BeginErrorReadLine();
		Http = new HttpClient { BaseAddress = new Uri(Url) };
		// Polls up to 300 times with 100 ms pauses, about 30 seconds. A refused connection
		// surfaces from .Result as an AggregateException and is retried.
		for (int i = 0; i < 300; i++)
		{
			try
			{
				if (Http.PostAsync("test/reset", null).Result.IsSuccessStatusCode)
					return;
			}
			catch (AggregateException) { }
			Thread.Sleep(100);
		}
		throw new InvalidOperationException("the back-end stand-in did not start");
	}

	public void Reset() => Http.PostAsync("test/reset", null).Result.EnsureSuccessStatusCode();

	public string Post(string path) => Http.PostAsync(path, null).Result.Content.ReadAsStringAsync().Result;

	public string Get(string path) => Http.GetStringAsync(path).Result;

	/// <summary>Follows the link of the newest mail in the back end's outbox, as its reader would.</summary>
	public string OpenLastMail() => Get(JsonNode.Parse(Get("test/outbox")).AsArray().Last()["body"].GetValue<string>());

	public void Dispose()
	{
		// Kill(true) also ends child processes. InvalidOperationException is thrown when the
		// process has already exited.
		try { _process.Kill(true); } catch (InvalidOperationException) { }
		Http.Dispose();
	}
}
