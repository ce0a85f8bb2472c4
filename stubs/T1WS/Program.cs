// Stand-in for the maker's update web service (T1WS.asmx), which can't be had: a small local SOAP 1.1
// server on 127.0.0.1 for the program's update check (Upgrade.WSClient / UpgradeChecker).
// GetLatestSoftware(type) / GetBetaSoftware(type) answer from a releases folder:
//   <releases>/<TigerSoftwareType name>/<version>/<file>.zip + releasenotes.txt   (latest)
//   <releases>/beta/<TigerSoftwareType name>/<version>/...                         (beta)
// the highest version wins; its zip is served over HTTP at the PathToRelease it gives.
// GetLicence and CreateLicence always refuse.
// Usage: mono T1WS.exe <port> <releases folder>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace T1WS
{
	public class Program
	{
		// names of Upgrade.WSClient.TigerSoftwareType, the folder names the releases are kept under
		static readonly string[] TypeNames = { "", "TigerPC", "TigerFirmware", "TigerCubPC", "TigerCubFirmware",
			"FirstcheckPC", "FirstcheckFirmware", "TigerCubDock", "CorvusPC", "CorvusFirmware", "CorvusRadio" };

		readonly HttpListener _listener = new HttpListener();
		readonly string _releases;
		readonly string _prefix;

		public Program(int port, string releases)
		{
			_releases = Path.GetFullPath(releases);
			_prefix = "http://127.0.0.1:" + port + "/";
			_listener.Prefixes.Add(_prefix);
		}

		public static void Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: T1WS <port> <releases folder>");
				Environment.Exit(2);
			}
			Program server = new Program(int.Parse(args[0]), args[1]);
			server.Start();
			Console.WriteLine("T1WS stand-in on {0}T1WS.asmx, releases from {1}", server._prefix, server._releases);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start()
		{
			_listener.Start();
			new Thread(Serve) { IsBackground = true, Name = "T1WS" }.Start();
		}

		public void Stop()
		{
			_listener.Close();
		}

		void Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = _listener.GetContext(); }
				catch (Exception) { return; }
				try
				{
					if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath.StartsWith("/releases/"))
						SendFile(context);
					else if (context.Request.HttpMethod == "POST")
						Answer(context);
					else
						context.Response.StatusCode = 404;
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine(ex);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		void SendFile(HttpListenerContext context)
		{
			string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.Substring("/releases/".Length));
			string file = Path.GetFullPath(Path.Combine(_releases, relative));
			if (!file.StartsWith(_releases + Path.DirectorySeparatorChar) || !File.Exists(file))
			{
				context.Response.StatusCode = 404;
				return;
			}
			byte[] data = File.ReadAllBytes(file);
			context.Response.ContentType = "application/zip";
			context.Response.ContentLength64 = data.Length;
			context.Response.OutputStream.Write(data, 0, data.Length);
		}

		void Answer(HttpListenerContext context)
		{
			XmlDocument request = new XmlDocument();
			request.Load(context.Request.InputStream);
			XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
			ns.AddNamespace("s", "http://schemas.xmlsoap.org/soap/envelope/");
			XmlElement call = (XmlElement)request.SelectSingleNode("/s:Envelope/s:Body/*", ns);
			string operation = call.LocalName;
			string result;
			if (operation == "GetLatestSoftware" || operation == "GetBetaSoftware")
				result = Software(int.Parse(call["type", "http://tempuri.org/"].InnerText), operation == "GetBetaSoftware");
			else
				result = Refuse(operation + " refused: no licence service here");

			byte[] body = Encoding.UTF8.GetBytes(
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
				+ "<" + operation + "Response xmlns=\"http://tempuri.org/\"><" + operation + "Result>" + result + "</" + operation + "Result></"
				+ operation + "Response></soap:Body></soap:Envelope>");
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
		}

		string Software(int type, bool beta)
		{
			if (type <= 0 || type >= TypeNames.Length)
				return Refuse("Unknown software type " + type);
			string folder = beta ? Path.Combine(_releases, "beta", TypeNames[type]) : Path.Combine(_releases, TypeNames[type]);
			Version version;
			var newest = (Directory.Exists(folder) ? Directory.GetDirectories(folder) : new string[0])
				.Where(d => Version.TryParse(Path.GetFileName(d), out version) && Directory.GetFiles(d, "*.zip").Length > 0)
				.OrderByDescending(d => Version.Parse(Path.GetFileName(d)))
				.FirstOrDefault();
			if (newest == null)
				return Refuse("No release of " + TypeNames[type]);
			string zip = Directory.GetFiles(newest, "*.zip")[0];
			string notes = Path.Combine(newest, "releasenotes.txt");
			string url = _prefix + "releases/" + zip.Substring(_releases.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
			return "<methodResponse xmlns=\"\"><methodResult>OK</methodResult><Software>"
				+ "<ReleaseNo>" + Path.GetFileName(newest) + "</ReleaseNo>"
				+ "<PathToRelease>" + SecurityElement.Escape(url) + "</PathToRelease>"
				+ "<ReleaseNotes>" + SecurityElement.Escape(File.Exists(notes) ? File.ReadAllText(notes) : "") + "</ReleaseNotes>"
				+ "<SoftwareType>" + type + "</SoftwareType></Software></methodResponse>";
		}

		static string Refuse(string why)
		{
			return "<methodResponse xmlns=\"\"><methodResult>" + SecurityElement.Escape(why) + "</methodResult></methodResponse>";
		}
	}
}
