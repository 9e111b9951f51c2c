// Stands in for the game's server: serves a data folder over HTTP on 127.0.0.1 and answers the
// requests the game makes -- the profile path (profile?id=ID&mode=PATH), the profile parts
// (profiles/ID/user_KEY.txt or profiles/ID.zip), gifts (gifts?id=ID, from gifts/ID.txt, handed out
// once), special offers (offers, from offers.txt) and purchase statistics (stat?msg=..., added to
// stat.log).
// Usage: Server PORT DATA_FOLDER
using System;
using System.IO;
using System.Net;
using System.Text;

class Server
{
	static void Main(string[] args)
	{
		string data = Path.GetFullPath(args[1]);
		Directory.CreateDirectory(data);
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
		listener.Start();
		Console.WriteLine("game server on 127.0.0.1:" + args[0] + ", data in " + data);
		while (true)
		{
			HttpListenerContext c = listener.GetContext();
			Console.WriteLine(c.Request.HttpMethod + " " + c.Request.Url.PathAndQuery);
			try
			{
				Answer(c, data);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				c.Response.StatusCode = 500;
			}
			c.Response.Close();
		}
	}

	static void Answer(HttpListenerContext c, string data)
	{
		string path = Uri.UnescapeDataString(c.Request.Url.AbsolutePath).Trim('/');
		string id = Path.GetFileName(c.Request.QueryString["id"] ?? string.Empty);
		string text;
		switch (path)
		{
			case "profile":
				string p = Path.Combine(data, "profiles", id);
				string url = "http://" + c.Request.Url.Authority + "/profiles/" + Uri.EscapeDataString(id);
				text = id == string.Empty ? "-" : File.Exists(p + ".zip") ? url + ".zip" : Directory.Exists(p) ? url + "/" : "-";
				break;
			case "gifts":
				string g = Path.Combine(data, "gifts", id + ".txt");
				text = File.Exists(g) ? File.ReadAllText(g) : "[]";
				File.Delete(g);
				break;
			case "offers":
				string o = Path.Combine(data, "offers.txt");
				text = File.Exists(o) ? File.ReadAllText(o) : "[]";
				break;
			case "stat":
				File.AppendAllText(Path.Combine(data, "stat.log"), c.Request.QueryString["msg"] + "\n");
				text = "ok";
				break;
			default:
				string f = Path.GetFullPath(Path.Combine(data, path));
				if (!f.StartsWith(data + Path.DirectorySeparatorChar) || !File.Exists(f))
				{
					c.Response.StatusCode = 404;
					return;
				}
				byte[] bytes = File.ReadAllBytes(f);
				c.Response.OutputStream.Write(bytes, 0, bytes.Length);
				return;
		}
		byte[] body = Encoding.UTF8.GetBytes(text);
		c.Response.OutputStream.Write(body, 0, body.Length);
	}
}
