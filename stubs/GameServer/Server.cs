// Stand-in for the game's server: an HTTP listener on 127.0.0.1. POST /api/<call> takes and answers
// JSON (the calls are in Api.cs); GET /resource/<bundle> zips seed/resource/<bundle>/ as an asset
// bundle; /api/scenario/<bundle> answers the script text inside that bundle folder.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly string seedDir;
		public readonly Api Api;
		/// <summary>Base address, e.g. http://127.0.0.1:8080 (the Player's --server value).</summary>
		public readonly string Url;

		Server(string dataDir, int port, string seedDir)
		{
			this.seedDir = seedDir ?? Path.Combine(AppContext.BaseDirectory, "seed");
			Api = new Api(JsonNode.Parse(File.ReadAllText(Path.Combine(this.seedDir, "master.json"))).AsObject(), dataDir);
			Url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			Task.Run(Loop);
		}

		/// <summary>Starts a server on 127.0.0.1; port 0 takes a free port (tests start it in-process so).</summary>
		public static Server Start(string dataDir, int port = 0, string seedDir = null)
		{
			Directory.CreateDirectory(dataDir);
			if (port != 0) return new Server(dataDir, port, seedDir);
			for (int attempt = 0; ; attempt++)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int free = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				try { return new Server(dataDir, free, seedDir); }
				catch (HttpListenerException) when (attempt < 5) { }
			}
		}

		async Task Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await listener.GetContextAsync().ConfigureAwait(false); }
				catch (Exception) { return; }
				_ = Task.Run(() => Serve(ctx));
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
			try
			{
				if (path.StartsWith("/resource/")) Bundle(ctx, path.Substring("/resource/".Length));
				else if (path.StartsWith("/api/scenario/") || path.StartsWith("/test/scenario/")) Scenario(ctx, path.Substring(path.IndexOf("/scenario/") + "/scenario/".Length));
				else if (path.StartsWith("/api/") || path.StartsWith("/test/"))
				{
					string body;
					using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
					JsonObject request = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body).AsObject();
					Reply(ctx, 200, "application/json", Encoding.UTF8.GetBytes(Api.Call(path.Substring(path.IndexOf('/', 1) + 1), request).ToJsonString(State.options)));
				}
				else Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + path + ": " + e.Message);
				Reply(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
			}
		}

		static void Reply(HttpListenerContext ctx, int status, string type, byte[] data)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = data.Length;
			ctx.Response.OutputStream.Write(data, 0, data.Length);
			ctx.Response.Close();
		}

		/// <summary>The folder under seed/resource for a bundle name, without its .unity3d or .zip ending; null if it leaves the folder.</summary>
		string BundleFolder(string name)
		{
			string bare = name.EndsWith(".unity3d") || name.EndsWith(".zip") ? name.Substring(0, name.LastIndexOf('.')) : name;
			string root = Path.GetFullPath(Path.Combine(seedDir, "resource"));
			string full = Path.GetFullPath(Path.Combine(root, bare));
			return full.StartsWith(root + Path.DirectorySeparatorChar) ? full : null;
		}

		void Bundle(HttpListenerContext ctx, string name)
		{
			string folder = BundleFolder(name);
			if (folder == null || !Directory.Exists(folder))
			{
				Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("no bundle " + name));
				return;
			}
			using (MemoryStream zip = new MemoryStream())
			{
				using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
					foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
						archive.CreateEntryFromFile(file, Path.GetRelativePath(folder, file).Replace('\\', '/'));
				Reply(ctx, 200, "application/octet-stream", zip.ToArray());
			}
		}

		void Scenario(HttpListenerContext ctx, string name)
		{
			string folder = BundleFolder(name);
			string file = folder == null ? null : Path.Combine(folder, Path.GetFileName(folder) + ".txt");
			if (file != null && !File.Exists(file) && Directory.Exists(folder)) file = Array.Find(Directory.GetFiles(folder, "*.txt"), f => true);
			if (file == null || !File.Exists(file))
			{
				Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("no scenario " + name));
				return;
			}
			Reply(ctx, 200, "text/plain; charset=utf-8", File.ReadAllBytes(file));
		}

		public void Dispose()
		{
			if (listener.IsListening) listener.Stop();
			listener.Close();
		}
	}
}
