// Stand-in for the account server and the update server the app talks to (NorroZoManager, FirmwareManager):
// one small HttpListener program on 127.0.0.1. The account server keeps the accounts registered with it
// (in memory, for as long as it runs); the update server decides from a small table of the newest firmware
// of each robot type, the languages it comes in, and the newest and oldest supported app versions.
// Start: dotnet run --project stubs/Services -- PORT; the app reaches it through ROBOTICS_SERVER_URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public sealed class Services : IDisposable
{
	// Days a kid's account waits for a parent's approval before it is removed.
	const int PendingDays = 7;
	const int MinPassword = 6, MaxPassword = 32;
	const string NewestApp = "1.0", OldestApp = "0.9";
	static readonly string[] Languages = { "en_us", "en_gb", "fr_fr", "es_es", "it_it", "de_de", "ru_ru", "se_se", "nl_nl", "no_no", "dk_dk", "jp_jp" };
	// The newest firmware of each robot type and the languages it comes in.
	static readonly Dictionary<string, (string version, string[] languages)> Firmware = new Dictionary<string, (string, string[])>
	{
		{ "G15KS", ("V2.9", Languages) },
		{ "G15", ("V3.1", Languages) },
		{ "G16KS", ("V3.4", Languages) },
		{ "G16", ("V3.4", Languages.Where(l => l != "jp_jp").ToArray()) },
	};

	class Account
	{
		public int id;
		public string password, email;
		public bool child;
		public DateTime expires;
	}

	readonly HttpListener m_listener = new HttpListener();
	readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
	public readonly string url;
	public TextWriter log = TextWriter.Null;

	// Listens on 127.0.0.1 at the port, or at a free one for port 0.
	public Services(int port)
	{
		if (port == 0)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		url = "http://127.0.0.1:" + port;
		m_listener.Prefixes.Add(url + "/");
		m_listener.Start();
		Task.Run(Serve);
	}

	public static void Main(string[] args)
	{
		using (var services = new Services(args.Length > 0 ? int.Parse(args[0]) : 0))
		{
			services.log = Console.Out;
			Console.WriteLine("listening on " + services.url + " (set ROBOTICS_SERVER_URL=" + services.url + ")");
			Thread.Sleep(Timeout.Infinite);
		}
	}

	public void Dispose()
	{
		m_listener.Close();
	}

	void Serve()
	{
		while (m_listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = m_listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Answer(context);
			}
			catch (Exception e)
			{
				// A client that went away, or a request the listener itself refused.
				log.WriteLine("[server] " + e.Message);
			}
		}
	}

	void Answer(HttpListenerContext context)
	{
		var request = context.Request;
		// The raw path: the app sends the password reset with a double slash.
		string[] target = request.RawUrl.Split('?', 2);
		string path = "/" + target[0].TrimStart('/');
		var query = Fields(target.Length > 1 ? target[1] : "");
		var form = Fields(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
		int code = 200;
		object reply;
		if (request.HttpMethod == "POST" && path == "/account/register/adult")
			reply = Register(form, false);
		else if (request.HttpMethod == "POST" && path == "/account/register/kid")
			reply = Register(form, true);
		else if (request.HttpMethod == "POST" && path == "/login")
			reply = Login(form);
		else if (request.HttpMethod == "PUT" && path.StartsWith("/password/reset/"))
			reply = Reset(WebUtility.UrlDecode(path.Substring("/password/reset/".Length)));
		else if (request.HttpMethod == "GET" && path == "/decision")
			reply = Decision(query);
		else
		{
			code = 404;
			reply = new { status = 404, message = "Not found" };
		}
		string json = JsonSerializer.Serialize(reply);
		log.WriteLine("[server] " + request.HttpMethod + " " + request.RawUrl + " -> " + json);
		byte[] body = Encoding.UTF8.GetBytes(json);
		context.Response.StatusCode = code;
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	static Dictionary<string, string> Fields(string text)
	{
		var fields = new Dictionary<string, string>();
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split('=', 2);
			fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
		}
		return fields;
	}

	static string Field(Dictionary<string, string> fields, string name)
	{
		return fields.TryGetValue(name, out string value) ? value : "";
	}

	object Register(Dictionary<string, string> form, bool child)
	{
		string name = Field(form, "userName"), password = Field(form, "password");
		string email = Field(form, child ? "parentEmail" : "email");
		if (m_accounts.ContainsKey(name))
			return new { status = 1, message = "The user already exists: " + name };
		// A parent may approve several kids' accounts; an adult's e-mail belongs to one account.
		if (!child && m_accounts.Values.Any(a => !a.child && string.Equals(a.email, email, StringComparison.OrdinalIgnoreCase)))
			return new { status = 1, message = "The email address is already in use: " + email };
		if (password.Length < MinPassword || password.Length > MaxPassword)
			return new { status = 1, message = "Invalid password length: " + MinPassword + " to " + MaxPassword + " characters" };
		if (password != Field(form, "confirmPassword"))
			return new { status = 1, message = "The passwords do not match" };
		m_accounts[name] = new Account { id = m_accounts.Count + 1, password = password, email = email, child = child, expires = DateTime.Now.AddDays(PendingDays) };
		return new { status = 0 };
	}

	object Login(Dictionary<string, string> form)
	{
		if (!m_accounts.TryGetValue(Field(form, "userName"), out Account account) || account.password != Field(form, "password"))
			return new { status = 1, id = "0", message = "Invalid userName or password" };
		if (account.child)
			return new { status = 0, id = account.id.ToString(), isChild = true, isActive = false, expirationDate = account.expires.ToString("s") };
		return new { status = 0, id = account.id.ToString(), isChild = false, isActive = true };
	}

	object Reset(string name)
	{
		return m_accounts.ContainsKey(name) ? new { status = 0, message = "" } : new { status = 2, message = "User not found: " + name };
	}

	// App: 100 out of date, 200 new features, 300 up to date. Firmware: 100 update from a computer (a newer
	// major version), 200 new firmware, 400 not in this language, 300 up to date.
	static object Decision(Dictionary<string, string> query)
	{
		int[] app = Version(Field(query, "app"));
		int soft = Compare(app, Version(OldestApp)) < 0 ? 100 : Compare(app, Version(NewestApp)) < 0 ? 200 : 300;
		int firm = 300;
		if (Firmware.TryGetValue(Field(query, "type"), out var newest))
		{
			int[] robot = Version(Field(query, "firm")), latest = Version(newest.version);
			if (!newest.languages.Contains(Field(query, "lang")))
				firm = 400;
			else if (robot[0] < latest[0])
				firm = 100;
			else if (Compare(robot, latest) < 0)
				firm = 200;
		}
		return new { status = 0, soft = new { message = soft, update = soft != 300 }, firm = new { message = firm, update = firm == 100 || firm == 200 } };
	}

	static int[] Version(string text)
	{
		return text.TrimStart('V', 'v').Split('.').Select(p => int.TryParse(p, out int n) ? n : 0).ToArray();
	}

	static int Compare(int[] a, int[] b)
	{
		for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
		{
			int x = i < a.Length ? a[i] : 0, y = i < b.Length ? b[i] : 0;
			if (x != y)
				return x.CompareTo(y);
		}
		return 0;
	}
}
