// Stands in for the game's web servers (the https://*.example hosts the code posts to: levels.example,
// support.example, appdata.example). One small HTTP server on 127.0.0.1 that keeps what it is sent in files
// under a data folder and answers the code's endpoints in the formats their callers parse. UnityWebRequest
// sends https://X.example/path to {Url}/X.example/path when StandIn.Engine.ServerUrl is this server's Url.
//
// Files in the data folder (a missing file gives the reply named in brackets):
//   requests.log                every request to a game endpoint, one a line (method, path, form)
//   bonus_levels.txt            reply of bonues_levels_get.php: x^dataId^maxSets|levelId^set^levelJson|... [""]
//   levels/<LVL>.txt            a builder level (levels/<UID>/<LVL>.txt for a user id): lvl_get.php answers
//                               "1" + the JSON ["0"], lvl_set.php writes it and answers "1"
//   contactus_messages.txt      messages sent to contactus_send.php (AID, PID, VID, MSG; tab-separated)
//   contactus_reply.txt         reply of contactus_get.php after its leading "1": message^reward ["0"]
//   contactus_consumed.txt      the ids that contactus_con.php was called for
//   cross_promotion.txt         reply of get_data.php: JSON array of {package, installpriority, cppriority} ["[]"]
//   installed.txt               reply of get_installed.php: JSON array of arrays, [2] = package ["[]"]
//   icon/<package>.png          the icon GET /appdata.example/icon/<package>.png serves [404]
// Its own endpoint: GET /standin/<file> reads a file of the data folder, POST or PUT /standin/<file> writes
// the request body to it (e.g. curl --data-binary @reply.txt {Url}/standin/contactus_reply.txt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIn
{
	public sealed class StandInServer : IDisposable
	{
		readonly HttpListener listener;
		readonly object files = new object();

		/// <summary>http://127.0.0.1:port, without a trailing slash.</summary>
		public string Url { get; }
		public string DataPath { get; }

		/// <summary>Starts listening on 127.0.0.1 at the port (0 = a free one).</summary>
		public StandInServer(string dataPath, int port = 0)
		{
			DataPath = Path.GetFullPath(dataPath);
			Directory.CreateDirectory(DataPath);
			for (int tries = 0; listener == null; tries++)
			{
				int p = port != 0 ? port : FreePort();
				HttpListener l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try { l.Start(); listener = l; Url = "http://127.0.0.1:" + p; }
				catch (HttpListenerException) when (port == 0 && tries < 20) { l.Close(); }
			}
			new Thread(Serve) { IsBackground = true, Name = "StandInServer" }.Start();
		}

		static int FreePort()
		{
			TcpListener t = new TcpListener(IPAddress.Loopback, 0);
			t.Start();
			int port = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			return port;
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Handle(c));
			}
		}

		void Handle(HttpListenerContext c)
		{
			try
			{
				byte[] body;
				using (MemoryStream m = new MemoryStream()) { c.Request.InputStream.CopyTo(m); body = m.ToArray(); }
				string type;
				int status = Answer(c.Request.HttpMethod, Uri.UnescapeDataString(c.Request.Url.AbsolutePath), body, out byte[] reply, out type);
				c.Response.StatusCode = status;
				c.Response.ContentType = type;
				c.Response.ContentLength64 = reply.Length;
				c.Response.OutputStream.Write(reply, 0, reply.Length);
			}
			catch (Exception e) { Console.Error.WriteLine("[server] " + e.Message); c.Response.StatusCode = 500; }
			finally { try { c.Response.Close(); } catch (Exception) { } }
		}

		int Answer(string method, string path, byte[] body, out byte[] reply, out string type)
		{
			type = "text/plain; charset=utf-8";
			if (path.StartsWith("/standin/"))
			{
				string file = path.Substring("/standin/".Length);
				if (!SafePath(file)) return Text(400, "bad file name", out reply);
				if (method == "GET")
				{
					lock (files) reply = File.Exists(Full(file)) ? File.ReadAllBytes(Full(file)) : null;
					return reply == null ? Text(404, "no file " + file, out reply) : 200;
				}
				lock (files) { Directory.CreateDirectory(Path.GetDirectoryName(Full(file))); File.WriteAllBytes(Full(file), body); }
				return Text(200, "ok", out reply);
			}

			Dictionary<string, string> form = Form(Encoding.UTF8.GetString(body));
			Append("requests.log", method + " " + path + " " + Encoding.UTF8.GetString(body));
			string lvl = form.GetValueOrDefault("LVL", ""), uid = form.GetValueOrDefault("UID", "");
			string levelFile = uid.Length == 0 ? "levels/" + lvl + ".txt" : "levels/" + uid + "/" + lvl + ".txt";
			switch (path)
			{
				case "/levels.example/bbls/bonues_levels_get.php":
					return Text(200, Read("bonus_levels.txt") ?? "", out reply);
				case "/levels.example/bbls/lvlbldrbbls/lvl_get.php":
					if (!SafePath(levelFile)) return Text(200, "0", out reply);
					string level = Read(levelFile);
					return Text(200, level == null ? "0" : "1" + level, out reply);
				case "/levels.example/bbls/lvlbldrbbls/lvl_set.php":
					if (!SafePath(levelFile)) return Text(200, "0", out reply);
					lock (files) { Directory.CreateDirectory(Path.GetDirectoryName(Full(levelFile))); File.WriteAllText(Full(levelFile), form.GetValueOrDefault("JSON", "")); }
					return Text(200, "1", out reply);
				case "/support.example/bbls/contactus_get.php":
					string answer = Read("contactus_reply.txt");
					return Text(200, answer == null ? "0" : "1" + answer, out reply);
				case "/support.example/bbls/contactus_send.php":
					Append("contactus_messages.txt", string.Join("\t", form.GetValueOrDefault("AID", ""), form.GetValueOrDefault("PID", ""),
						form.GetValueOrDefault("VID", ""), form.GetValueOrDefault("MSG", "").Replace("\n", "\\n")));
					return Text(200, "1", out reply);
				case "/support.example/bbls/contactus_con.php":
					Append("contactus_consumed.txt", form.GetValueOrDefault("AID", ""));
					return Text(200, "1", out reply);
				case "/appdata.example/data/get_data.php":
					return Text(200, Read("cross_promotion.txt") ?? "[]", out reply);
				case "/appdata.example/data/get_installed.php":
					return Text(200, Read("installed.txt") ?? "[]", out reply);
			}
			if (path.StartsWith("/appdata.example/icon/") && path.EndsWith(".png"))
			{
				string icon = path.Substring("/appdata.example/".Length);
				if (!SafePath(icon)) return Text(404, "no icon", out reply);
				lock (files) reply = File.Exists(Full(icon)) ? File.ReadAllBytes(Full(icon)) : null;
				if (reply == null) return Text(404, "no icon", out reply);
				type = "image/png";
				return 200;
			}
			return Text(404, "no endpoint " + path, out reply);
		}

		static int Text(int status, string text, out byte[] reply) { reply = Encoding.UTF8.GetBytes(text); return status; }

		string Full(string file) { return Path.Combine(DataPath, file); }

		/// <summary>A relative path of letters, digits, '.', '_', '-' and '/', with no ".." part.</summary>
		static bool SafePath(string file)
		{
			if (file.Length == 0 || file.StartsWith("/") || file.Contains("..") || file.EndsWith("/")) return false;
			foreach (char ch in file)
				if (!char.IsLetterOrDigit(ch) && ch != '.' && ch != '_' && ch != '-' && ch != '/') return false;
			return true;
		}

		/// <summary>A data file's text without its final line break; null when there is no such file.</summary>
		string Read(string file)
		{
			lock (files) return File.Exists(Full(file)) ? File.ReadAllText(Full(file)).TrimEnd('\r', '\n') : null;
		}

		void Append(string file, string line)
		{
			lock (files) File.AppendAllText(Full(file), line.Replace("\r", "").Replace("\n", " ") + "\n");
		}

		static Dictionary<string, string> Form(string text)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string k = eq < 0 ? pair : pair.Substring(0, eq), v = eq < 0 ? "" : pair.Substring(eq + 1);
				form[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
			}
			return form;
		}

		public void Dispose() { try { listener.Close(); } catch (Exception) { } }
	}
}
