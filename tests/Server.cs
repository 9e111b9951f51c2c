/*
 * Finds the repository root by walking up to stubs/server/Server.csproj and fills the data folder
 * if asked. It then runs that project under dotnet run, passing a loopback port and the data
 * folder. It polls the port until a connection succeeds before setting Url. Dispose ends the
 * process tree and deletes the data folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

// The server stand-in on a free port, serving a new folder: a copy of its shipped data, or empty.
public class Server : IDisposable
{
	public readonly string Root, Data = Path.Combine(Path.GetTempPath(), "test-server-" + Guid.NewGuid().ToString("N")), Url;
	readonly Process process;

	public Server() : this(true) { }

	internal Server(bool shippedData)
	{
		Root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(Root, "stubs", "server", "Server.csproj")))
			Root = Path.GetDirectoryName(Root.TrimEnd('/'));
		Directory.CreateDirectory(Data);
		if (shippedData)
			foreach (string f in Directory.GetFiles(Path.Combine(Root, "stubs", "server", "data"), "*", SearchOption.AllDirectories))
			{
				string to = Path.Combine(Data, Path.GetRelativePath(Path.Combine(Root, "stubs", "server", "data"), f));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(f, to);
			}
		// Port 0 lets the system choose a free port. The listener is stopped again so the server
		// can bind that port.
		var free = new TcpListener(System.Net.IPAddress.Loopback, 0);
		free.Start();
		int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		var info = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true };
		foreach (string a in new[] { "run", "--project", Path.Combine(Root, "stubs", "server"), "--", port.ToString(), Data })
			info.ArgumentList.Add(a);
		process = Process.Start(info);
		process.BeginOutputReadLine();
		// Up to 600 tries, 200 ms apart, give the build and start about two minutes.
		for (int i = 0; i < 600; i++)
			try { using (new TcpClient("127.0.0.1", port)) break; } catch (SocketException) { Thread.Sleep(200); }
		Url = "http://127.0.0.1:" + port + "/";
	}

	public void Dispose()
	{
		// Kill(true) takes the whole tree, because dotnet run starts the server as a child
		// process.
		process.Kill(true);
		process.WaitForExit();
		Directory.Delete(Data, true);
	}
}
