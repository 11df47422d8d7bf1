// Stand-in for the game's web server: the HTTP side. Every call is api.php?cmd=NAME with form
// fields (or query fields); the answer is {"code":0,"data":{...}} or {"code":N,"message":"..."}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly Users users;
		private readonly Task loop;

		public Server(string prefix, TimeSpan? tokenLifetime = null)
		{
			users = new Users(tokenLifetime);
			listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
			listener.Start();
			loop = Task.Run(Listen);
		}

		public Users Users { get { return users; } }

		public void Wait()
		{
			loop.Wait();
		}

		private async Task Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception) when (!listener.IsListening)
				{
					return;
				}
				catch (HttpListenerException)
				{
					continue;
				}
				try
				{
					Handle(context);
				}
				catch (Exception ex)
				{
					Console.WriteLine("[server] " + ex);
					Write(context, 500, "text/plain", "internal error");
				}
			}
		}

		private void Handle(HttpListenerContext context)
		{
			Dictionary<string, string> fields = Fields(context.Request);
			string path = context.Request.Url.AbsolutePath;
			if (path == "/auth")
			{
				Write(context, 200, "text/html", "<html><body>signed in</body></html>");
				return;
			}
			string command;
			fields.TryGetValue("cmd", out command);
			Console.WriteLine("[server] " + context.Request.HttpMethod + " " + command);
			if (command == "users.authVk" || command == "users.authFb")
			{
				string sessionKey;
				fields.TryGetValue("session_key", out sessionKey);
				string error;
				string key;
				lock (users)
				{
					key = users.SignIn(command == "users.authVk" ? "vk" : "fb", sessionKey, out error);
				}
				string location = key != null ? "/auth?session_key=" + key : "/auth?error=" + Uri.EscapeDataString(error).Replace("%20", "+");
				context.Response.Redirect(location);
				context.Response.Close();
				return;
			}
			object answer;
			lock (users)
			{
				answer = users.Run(command, fields);
			}
			Write(context, 200, "application/json", JsonSerializer.Serialize(answer));
		}

		private static Dictionary<string, string> Fields(HttpListenerRequest request)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			Add(fields, request.Url.Query.TrimStart('?'));
			if (request.HasEntityBody)
			{
				using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding))
				{
					Add(fields, reader.ReadToEnd());
				}
			}
			return fields;
		}

		private static void Add(Dictionary<string, string> fields, string encoded)
		{
			foreach (string pair in encoded.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int equals = pair.IndexOf('=');
				string name = WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
				fields[name] = equals < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(equals + 1));
			}
		}

		private static void Write(HttpListenerContext context, int status, string contentType, string body)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType + "; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			if (listener.IsListening)
			{
				listener.Stop();
				listener.Close();
			}
		}
	}
}
