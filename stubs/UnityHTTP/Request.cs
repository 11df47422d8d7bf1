// Stand-in for the UnityHTTP library (namespace HTTP): a real HTTP request (HttpClient) made off
// the frame thread, to the address mapped through GAME_SERVER_URL, with its callback run on the
// frame thread.
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	public class Response
	{
		internal Response(int status, string message, string text)
		{
			this.status = status;
			this.message = message;
			Text = text;
		}

		public int status { get; private set; }

		/// <summary>
		/// The reason phrase, such as "Not Found".
		/// </summary>
		public string message { get; private set; }

		public string Text { get; private set; }

		/// <summary>
		/// The body decoded as a JSON object, or null when it is not one.
		/// </summary>
		public Hashtable Object
		{
			get { return JSON.JsonDecode(Text) as Hashtable; }
		}
	}

	public class Request
	{
		private readonly WWWForm form;

		public Request(string method, string uri, WWWForm form)
		{
			this.method = method;
			this.uri = uri;
			this.form = form;
		}

		public string method { get; private set; }

		public string uri { get; private set; }

		/// <summary>
		/// Null until the answer came, and null after it when no connection could be made.
		/// </summary>
		public Response response { get; private set; }

		public void Send(Action<Request> callback)
		{
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), Engine.ServerUrl(uri));
			if (form != null)
			{
				message.Content = form.ToContent();
			}
			Engine.BeginRequest();
			Task.Run(async () =>
			{
				Response result = null;
				try
				{
					HttpResponseMessage answer = await HttpClientHolder.Client.SendAsync(message);
					result = new Response((int)answer.StatusCode, answer.ReasonPhrase, await answer.Content.ReadAsStringAsync());
				}
				catch (Exception ex)
				{
					Debug.Log("HTTP " + method + " " + uri + " failed: " + ex.Message);
				}
				Engine.EndRequest(() =>
				{
					response = result;
					if (callback != null)
					{
						callback(this);
					}
				});
			});
		}
	}

	internal static class HttpClientHolder
	{
		internal static readonly HttpClient Client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };
	}
}
