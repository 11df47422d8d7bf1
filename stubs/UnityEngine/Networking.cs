// Stand-in for the Unity engine's WWW and WWWForm. Requests are real HTTP requests made off the
// frame thread; their address is mapped through GAME_SERVER_URL (Engine.ServerUrl).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		internal HttpContent ToContent()
		{
			return new FormUrlEncodedContent(fields);
		}
	}

	internal static class Net
	{
		internal static readonly HttpClient Client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };
	}

	/// <summary>
	/// Downloads the address; the texture is a placeholder named after it, and error is the
	/// failure's message, null on success.
	/// </summary>
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		private volatile bool done;

		public WWW(string url)
		{
			this.url = url;
			Engine.BeginRequest();
			Task.Run(async () =>
			{
				try
				{
					await Net.Client.GetByteArrayAsync(Engine.ServerUrl(url));
				}
				catch (Exception ex)
				{
					Debug.Log("WWW " + url + " failed: " + ex.Message);
					error = ex.Message;
				}
				Engine.EndRequest(() => done = true);
			});
		}

		public string url { get; private set; }

		public string error { get; private set; }

		public Texture2D texture { get { return new Texture2D(url); } }

		public override bool keepWaiting { get { return !done; } }

		/// <summary>
		/// The download holds nothing once it is done, so there is nothing to release.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
