// Stand-in for the UniWebView web view (a web view is not rebuilt): Load fetches the page through
// GAME_SERVER_URL, following redirects, and reports on OnLoadComplete; currentUrl is the address
// it ended on. Nothing is drawn.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

	public event LoadCompleteDelegate OnLoadComplete;

	/// <summary>
	/// Shared by every web view of the application, as a device's web cookies are.
	/// </summary>
	private static CookieContainer cookies = new CookieContainer();

	public string currentUrl { get; private set; }

	public void Load(string url)
	{
		currentUrl = url;
		CookieContainer container = cookies;
		Engine.BeginRequest();
		Task.Run(async () =>
		{
			string endUrl = url;
			string error = null;
			try
			{
				using (HttpClient client = new HttpClient(new HttpClientHandler() { CookieContainer = container, AllowAutoRedirect = true }))
				{
					client.Timeout = TimeSpan.FromSeconds(10);
					HttpResponseMessage response = await client.GetAsync(Engine.ServerUrl(url));
					endUrl = response.RequestMessage.RequestUri.ToString();
				}
			}
			catch (Exception ex)
			{
				error = ex.Message;
			}
			Engine.EndRequest(() =>
			{
				if (this == null)
				{
					return;
				}
				currentUrl = endUrl;
				if (OnLoadComplete != null)
				{
					OnLoadComplete(this, error == null, error);
				}
			});
		});
	}

	/// <summary>
	/// Nothing is drawn; the transition ends at once.
	/// </summary>
	public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
	{
		if (finishAction != null)
		{
			Engine.Post(finishAction);
		}
	}

	/// <summary>
	/// Clears the cookie of that name, or every cookie when no name is given.
	/// </summary>
	public void CleanCookie(string key = null)
	{
		if (key == null)
		{
			cookies = new CookieContainer();
			return;
		}
		foreach (Cookie cookie in cookies.GetAllCookies())
		{
			if (cookie.Name == key)
			{
				cookie.Expired = true;
			}
		}
	}
}
