// Stand-in for the game's static files server (the file host that serves the pre-login file): serves a folder
// over HTTP on this machine, at the address that the game's configuration names.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace StaticFiles
{
	public sealed class StaticFilesServer : IDisposable
	{
		readonly HttpListener _listener = new HttpListener();
		readonly string _folder;
		readonly string _basePath;

		public StaticFilesServer(string url, string folder)
		{
			var uri = new Uri(url);
			_basePath = uri.AbsolutePath.EndsWith("/") ? uri.AbsolutePath : uri.AbsolutePath + "/";
			_folder = Path.GetFullPath(folder);
			_listener.Prefixes.Add(uri.GetLeftPart(UriPartial.Authority) + _basePath);
			_listener.Start();
			Task.Run(Serve);
		}

		async Task Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await _listener.GetContextAsync(); }
				catch (Exception) { return; }
				var relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.Substring(_basePath.Length));
				var path = Path.GetFullPath(Path.Combine(_folder, relative));
				using (var response = context.Response)
				{
					if (!path.StartsWith(_folder) || !File.Exists(path))
					{
						response.StatusCode = 404;
						continue;
					}
					var bytes = File.ReadAllBytes(path);
					response.ContentLength64 = bytes.Length;
					await response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
				}
			}
		}

		public void Dispose() => _listener.Close();
	}
}
