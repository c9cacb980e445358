// Stand-in for the game's web server (update.php, sale.php, promocode.php), on 127.0.0.1 only.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public class ServerStandIn
{
	private HttpListener listener;
	private int latest;
	private bool sale;

	public static ServerStandIn Start(int port, int latest, bool sale)
	{
		ServerStandIn server = new ServerStandIn();
		server.latest = latest;
		server.sale = sale;
		server.listener = new HttpListener();
		server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.listener.Start();
		new Thread(server.serve) { IsBackground = true }.Start();
		return server;
	}

	public void Stop()
	{
		listener.Close();
	}

	private void serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				answer(context);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("server stand-in: " + e.Message);
			}
		}
	}

	private void answer(HttpListenerContext context)
	{
		string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
		string page = Path.GetFileName(context.Request.Url.AbsolutePath);
		string text;
		if (page == "update.php")
			text = androidVersion(body) < latest ? "1" : "0";
		else if (page == "sale.php")
			text = sale ? "1" : "0";
		else if (page == "promocode.php")
			text = "{\"error\":1}"; // always refused: never grants a pack
		else
		{
			context.Response.StatusCode = 404;
			text = "not found";
		}
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	// The posted field "android", url-encoded (android=21) or multipart (name="android" ... 21).
	private static int androidVersion(string body)
	{
		Match m = Regex.Match(body, "(?:^|&)android=(-?\\d+)|name=\"android\"\\r?\\n(?:.+\\r?\\n)*\\r?\\n(-?\\d+)");
		if (!m.Success)
			return int.MaxValue;
		return int.Parse(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
	}

	public static void Main(string[] args)
	{
		int port = setting("SERVER_PORT", 8089);
		int latest = setting("LATEST_VERSION", 21);
		bool sale = setting("SALE", 0) != 0;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port")
				port = int.Parse(args[i + 1]);
			else if (args[i] == "--latest")
				latest = int.Parse(args[i + 1]);
			else if (args[i] == "--sale")
				sale = int.Parse(args[i + 1]) != 0;
		}
		Start(port, latest, sale);
		Console.WriteLine("server stand-in listening on http://127.0.0.1:" + port + "/ (latest " + latest + ", sale " + (sale ? 1 : 0) + ")");
		Thread.Sleep(Timeout.Infinite);
	}

	private static int setting(string name, int fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : int.Parse(value);
	}
}
