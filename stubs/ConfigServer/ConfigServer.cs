// Stand-in for the balance-config server and the level-file server, on 127.0.0.1 only.
// Usage: ConfigServer [port (8099)] [levels folder (Resources/Levels/Test)]; tests call Start.
//   POST any path, multipart field "theFile": stores the uploaded file under its base name.
//   GET  .../upload/<name>: the stored file.
//   GET  /levels/: the level file names, one a line;  GET /levels/<name>: that level file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public static class ConfigServer
{
	static Dictionary<string, byte[]> uploads = new Dictionary<string, byte[]>();

	static void Main(string[] args)
	{
		Start(args.Length > 0 ? int.Parse(args[0]) : 8099, args.Length > 1 ? args[1] : "Resources/Levels/Test");
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Listens on the port of 127.0.0.1 (a free one for 0) and answers on a background thread; returns the server's address.</summary>
	public static string Start(int port, string levels)
	{
		if (port == 0)
		{
			System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			free.Start();
			port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
		}
		string address = "http://127.0.0.1:" + port;
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(address + "/");
		listener.Start();
		Console.WriteLine("listening on " + address + "/");
		new Thread(() => Serve(listener, levels)) { IsBackground = true }.Start();
		return address;
	}

	static void Serve(HttpListener listener, string levels)
	{
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			try
			{
				Answer(context, levels);
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				context.Response.StatusCode = 500;
			}
			context.Response.Close();
		}
	}

	static void Answer(HttpListenerContext context, string levels)
	{
		string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
		byte[] body = null;
		if (context.Request.HttpMethod == "POST")
		{
			MemoryStream input = new MemoryStream();
			context.Request.InputStream.CopyTo(input);
			KeyValuePair<string, byte[]> file = FilePart(input.ToArray(), context.Request.ContentType);
			lock (uploads)
				uploads[file.Key] = file.Value;
			body = Encoding.UTF8.GetBytes("stored " + file.Key);
		}
		else if (path == "/levels/")
		{
			List<string> names = new List<string>();
			foreach (string f in Directory.GetFiles(levels))
				names.Add(Path.GetFileName(f));
			names.Sort();
			body = Encoding.UTF8.GetBytes(string.Join("\n", names));
		}
		else if (path.StartsWith("/levels/") && File.Exists(Path.Combine(levels, Path.GetFileName(path))))
			body = File.ReadAllBytes(Path.Combine(levels, Path.GetFileName(path)));
		else if (path.Contains("/upload/"))
			lock (uploads)
				uploads.TryGetValue(Path.GetFileName(path), out body);
		if (body == null)
		{
			context.Response.StatusCode = 404;
			return;
		}
		context.Response.OutputStream.Write(body, 0, body.Length);
	}

	// The part named "theFile" of a multipart/form-data body: its file's base name and bytes.
	static KeyValuePair<string, byte[]> FilePart(byte[] data, string contentType)
	{
		string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
		string text = Encoding.Latin1.GetString(data);
		foreach (string part in text.Split(boundary))
		{
			int headEnd = part.IndexOf("\r\n\r\n");
			Match file = Regex.Match(headEnd < 0 ? "" : part.Substring(0, headEnd), "name=\"?theFile\"?;.*?filename=\"?([^\";\r\n]+)");
			if (!file.Success)
				continue;
			string content = part.Substring(headEnd + 4, part.Length - headEnd - 6);
			string name = Path.GetFileName(file.Groups[1].Value.Replace('\\', '/'));
			return new KeyValuePair<string, byte[]>(name, Encoding.Latin1.GetBytes(content));
		}
		throw new InvalidDataException("no file part");
	}
}
