// Stand-in for the game's server (HTTP game API, CDN and web pages) on 127.0.0.1: one endpoint
// "game" takes the AES request envelope ConnectServerBase sends (key = IV = iv), routes on its
// Protocol to Handlers and answers {"ResultCode":100,"Data":{...}} encrypted the same way, with
// the fields ConnectServer reads, computed from the request and the one Account it keeps. It also
// serves version0.txt, answers the anti-cheat post ("0": not added to the blacklist) and the
// crash-log post, the account's event banner pages, and gives every other page (banner images,
// web view) as a blank page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Prime31;

namespace GameServer
{
	public class StandInServer
	{
		public readonly int port;
		public readonly string iv;
		public readonly Account account;
		// Both lines of version0.txt (minimum and current version); left null, Start sets the
		// game's own version (Resources/version), so the title's check passes.
		public string version;
		public readonly List<string> crashLogs = new List<string>();

		readonly HttpListener _listener = new HttpListener();
		readonly MyAES _aes = new MyAES();
		readonly Handlers _handlers;

		public StandInServer(int port, string iv = "0123456789abcdef", bool returningPlayer = false)
		{
			this.port = port;
			this.iv = iv;
			account = new Account(returningPlayer);
			_handlers = new Handlers(account);
			_listener.Prefixes.Add(Url);
		}

		// The base of every address: cdnURL, bannerURL and the fixed-address settings use it, and
		// newLoginURL/newGameURL are Url + "game".
		public string Url
		{
			get { return "http://127.0.0.1:" + port + "/"; }
		}

		public StandInServer Start()
		{
			if (version == null)
			{
				UnityEngine.TextAsset mine = UnityEngine.Resources.Load("version") as UnityEngine.TextAsset;
				version = mine != null ? mine.text.Trim() : "0";
			}
			_listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
			return this;
		}

		public void Stop()
		{
			_listener.Close();
		}

		void Loop()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = _listener.GetContext(); }
				catch (Exception) { return; }
				string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
				string answer = string.Empty;
				try
				{
					lock (account)
						answer = Answer(ctx.Request.Url.AbsolutePath.TrimStart('/'), body);
				}
				catch (Exception e)
				{
					Console.WriteLine("GameServer: " + e);
				}
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				try
				{
					ctx.Response.ContentType = "text/plain; charset=utf-8";
					ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
					ctx.Response.Close();
				}
				catch (Exception) { } // stopped, or the caller left, while answering
			}
		}

		string Answer(string path, string body)
		{
			switch (path)
			{
				case "game":
					return _aes.EncryptRJ256(iv, Json.encode(Call(_aes.DecryptRJ256(iv, body, iv))), iv);
				case "version0.txt":
					return version + "\n" + version;
				case "blockHacker.php":
					return "0";
				case "crash_log.php":
					crashLogs.Add(WebUtility.UrlDecode(body));
					return string.Empty;
				default:
					// An event's banner page: open (0) and the link the banner leads to.
					if (account.events.Exists(e => path == "banner/" + e[2] + ".txt"))
						return "0\n" + Url + "event" + path.Substring(7, path.Length - 11);
					return string.Empty;
			}
		}

		Dictionary<string, object> Call(string json)
		{
			Dictionary<string, object> req = Json.decode(json) as Dictionary<string, object>;
			Dictionary<string, string> data = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)req["Data"])
				data[kv.Key] = kv.Value == null ? null : kv.Value.ToString();

			Dictionary<string, object> res = new Dictionary<string, object>();
			try
			{
				res["Data"] = _handlers.Call(req["Protocol"].ToString(), data);
				res["ResultCode"] = 100;
			}
			catch (Handlers.Fail f)
			{
				res["ResultCode"] = f.code;
			}
			catch (Exception e)
			{
				Console.WriteLine("GameServer: " + req["Protocol"] + ": " + e.Message);
				res["ResultCode"] = 500;
			}
			return res;
		}
	}
}
