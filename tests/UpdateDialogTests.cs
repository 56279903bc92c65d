/*
 * Runs UpdateHost.exe under mono as its own process, with the http_proxy variable sending its
 * requests to a stub HTTP server, and checks what the update dialog downloads, launches and
 * prints. Each test gets a fresh temporary root with a server folder, served by update_server.py,
 * and a host folder with copies of the built program. The dialog's result is read as the host's
 * trimmed standard output. Failing servers come from the in-process Responder, and the close
 * button is clicked through xdotool.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>
/// Runs the example host in a folder of its own, with the stub update server standing in for
/// update.example and files.example through the proxy setting.
/// </summary>
public class UpdateDialogTests : IDisposable
{
	private static readonly string Built = AppDomain.CurrentDomain.BaseDirectory;

	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own root and server, and
	/// Dispose kills that server and deletes the root.
	/// </summary>
	private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	private readonly Process server;

	private readonly string proxy;

	public UpdateDialogTests()
	{
		Directory.CreateDirectory(Path.Combine(root, "server"));
		server = Start("python3", Path.Combine(Built, "update_server.py") + " " + Path.Combine(root, "server"), null);
		// The server's first output line ends with its address after the last space, and the proxy
		// URL is built from that.
		string listening = server.StandardOutput.ReadLine();
		proxy = "http://" + listening.Substring(listening.LastIndexOf(' ') + 1);
	}

	public void Dispose()
	{
		server.Kill();
		Directory.Delete(root, true);
	}

	private static Process Start(string program, string arguments, string folder, string proxy = null)
	{
		var start = new ProcessStartInfo(program, arguments)
		{
			UseShellExecute = false,
			RedirectStandardOutput = true,
			StandardOutputEncoding = Encoding.UTF8,
			WorkingDirectory = folder ?? Built
		};
		// Only the host process gets http_proxy; the server and the xdotool calls run without it.
		if (proxy != null)
		{
			start.EnvironmentVariables["http_proxy"] = proxy;
		}
		return Process.Start(start);
	}

	private static void Write(string folder, string name, string text)
	{
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, name), text);
	}

	private string HostFolder()
	{
		string host = Path.Combine(root, "host");
		Directory.CreateDirectory(host);
		// File.Copy fails if the file already exists, so HostFolder can be called only once per
		// test.
		foreach (string name in new[] { "UpdateHost.exe", "UpdatePanel.dll", "Newtonsoft.Json.dll" })
		{
			File.Copy(Path.Combine(Built, name), Path.Combine(host, name));
		}
		return host;
	}

	private static Process StartHost(string host, string softId, string proxy)
	{
		return Start("mono", "UpdateHost.exe " + softId, host, proxy);
	}

	private static string Finish(Process process)
	{
		// A dialog still open after a minute is killed so the test fails instead of blocking. The
		// trimmed output it returns is the dialog result, such as OK or Cancel.
		if (!process.WaitForExit(60000))
		{
			process.Kill();
			Assert.Fail("still running after a minute");
		}
		return process.StandardOutput.ReadToEnd().Trim();
	}

	[Fact]
	public void Update_DownloadsWhatDiffersCopiesUpdateProcessAndStartsIt()
	{
		string app = Path.Combine(root, "server", "App10002");
		Write(app, "missing.txt", "new");
		Write(app, "changed.txt", "changed");
		Write(app, "same.txt", "same");
		// The server offers UpdateProcess under the name updateprocess.exe_, and the test expects
		// it in the host folder as UpdateProcess.exe with the built bytes.
		File.Copy(Path.Combine(Built, "UpdateProcess.exe"), Path.Combine(app, "updateprocess.exe_"));
		string host = HostFolder();
		Write(host, "changed.txt", "old");
		Write(host, "same.txt", "same");

		Finish(StartHost(host, "10002", proxy));

		Assert.Equal("new", File.ReadAllText(Path.Combine(host, "Update", "missing.txt")));
		Assert.Equal("changed", File.ReadAllText(Path.Combine(host, "Update", "changed.txt")));
		// same.txt matches the host's copy, so only the missing and changed files should appear
		// under Update.
		Assert.False(File.Exists(Path.Combine(host, "Update", "same.txt")));
		Assert.Equal(File.ReadAllBytes(Path.Combine(Built, "UpdateProcess.exe")), File.ReadAllBytes(Path.Combine(host, "UpdateProcess.exe")));
		string started = Path.Combine(host, "UpdateProcess.txt");
		// Polls 100 times at 100 ms, up to 10 seconds, for the launched UpdateProcess to leave
		// UpdateProcess.txt, whose expected text is UpdateHost.
		for (int i = 0; i < 100 && !File.Exists(started); i++)
		{
			Thread.Sleep(100);
		}
		Assert.Equal("UpdateHost", File.ReadAllText(started));
	}

	[Fact]
	public void UpToDate_EndsTheDialogWithOK()
	{
		Write(Path.Combine(root, "server", "App10003"), "same.txt", "same");
		string host = HostFolder();
		Write(host, "same.txt", "same");

		Assert.Equal("OK", Finish(StartHost(host, "10003", proxy)));
	}

	/// <summary>
	/// A server that answers the list request with list and any other with file (404 where null),
	/// and counts the requests.
	/// </summary>
	private sealed class Responder
	{
		/// <summary>
		/// Port 0 lets the system pick a free port, which Proxy reads back.
		/// </summary>
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

		public int Requests;

		public Responder(string list, string file)
		{
			listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					using (TcpClient client = listener.AcceptTcpClient())
					using (var reader = new StreamReader(client.GetStream()))
					{
						string request = reader.ReadLine();
						// Skips the headers up to the blank line that ends them before answering.
						while (reader.ReadLine() != "")
						{
						}
						Requests++;
						// The list request is the one whose request line contains update.ashx, and
						// every other request is treated as a file download.
						string body = request.Contains("update.ashx") ? list : file;
						byte[] answer = Encoding.UTF8.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK")
							+ "\r\nContent-Length: " + (body ?? "").Length + "\r\nConnection: close\r\n\r\n" + body);
						client.GetStream().Write(answer, 0, answer.Length);
					}
				}
			}) { IsBackground = true }.Start();
		}

		public string Proxy => "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	/// <summary>
	/// The list is not JSON, a file is missing, or a file does not match its hash: each request that
	/// fails is tried five times, a second apart, and then the dialog shows the error and waits.
	/// </summary>
	[Theory]
	[InlineData("x", null, 5)]
	[InlineData("{\"a.txt\":\"0CC175B9C0F1B6A831C399E269772661\"}", null, 6)]
	[InlineData("{\"a.txt\":\"0CC175B9C0F1B6A831C399E269772661\"}", "b", 6)]
	public void AFailingServer_IsAskedFiveTimesAndNothingIsInstalled(string list, string file, int requests)
	{
		var failing = new Responder(list, file);
		string host = HostFolder();
		// With UpdateProcess.exe present, the absence of UpdateProcess.txt shows the host did not
		// launch it.
		File.Copy(Path.Combine(Built, "UpdateProcess.exe"), Path.Combine(host, "UpdateProcess.exe"));
		Process process = StartHost(host, "10002", failing.Proxy);
		// Waits up to 300 times 100 ms for the expected count, then 2 more seconds so any extra
		// retry would be counted too. An unreadable list gives five list requests, while a good
		// list with a missing or wrong file gives one list request plus five file requests, six.
		for (int i = 0; i < 300 && failing.Requests < requests; i++)
		{
			Thread.Sleep(100);
		}
		Thread.Sleep(2000);

		try
		{
			Assert.Equal(requests, failing.Requests);
			Assert.False(process.HasExited);
			Assert.False(File.Exists(Path.Combine(host, "Update", "a.txt")));
			Assert.False(File.Exists(Path.Combine(host, "UpdateProcess.txt")));
		}
		finally
		{
			// The dialog stays open after the error, so the process is killed here even when an
			// assert fails.
			if (!process.HasExited)
			{
				process.Kill();
			}
		}
	}

	/// <summary>
	/// The proxy points at a closed port, so the dialog cannot get the list and waits for the button.
	/// </summary>
	[Fact]
	public void CloseButton_EndsTheDialogWithCancel()
	{
		// Binding port 0 and then stopping the listener gives a local port that nothing listens
		// on.
		var closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		string closedProxy = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();
		Process host = StartHost(HostFolder(), "10002", closedProxy);
		string button = null;
		// Polls xdotool up to 100 times, 200 ms apart, for a visible window whose name is the
		// close button's text.
		for (int i = 0; i < 100 && button == null; i++)
		{
			Thread.Sleep(200);
			foreach (string window in Start("xdotool", "search --onlyvisible --name .", null).StandardOutput.ReadToEnd().Split('\n'))
			{
				if (window != "" && Start("xdotool", "getwindowname " + window, null).StandardOutput.ReadToEnd().Trim() == "关闭")
				{
					button = window;
				}
			}
		}
		// Clicks 10 pixels in from the button window's top-left corner.
		Start("xdotool", "mousemove --window " + button + " 10 10 click 1", null).WaitForExit();

		Assert.Equal("Cancel", Finish(host));
	}
}
