using System;
using UnityEngine;

/// <summary>
/// Keeps one web view for the sign-in pages, made on first use. Destroy drops the view together
/// with every OnLoadComplete handler, so callers subscribe again before each Load.
/// </summary>
public class WebViewControl : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public event LoadCompleteDelegate OnLoadComplete;

	private static WebViewControl instance;

	private UniWebView webView;

	public static WebViewControl Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject gameObject = new GameObject("WebViewControl");
				DontDestroyOnLoad(gameObject);

				instance = gameObject.AddComponent<WebViewControl>();
			}

			return instance;
		}
	}

	private void Awake()
	{
		webView = gameObject.AddComponent<UniWebView>();
		webView.OnLoadComplete += OnLoadCompleteWebView;
	}

	private void OnLoadCompleteWebView(UniWebView webView, bool success, string errorMessage)
	{
		if (OnLoadComplete != null)
		{
			OnLoadComplete(webView, success, errorMessage);
		}
	}

	public void Load(string url)
	{
		webView.Load(url);
	}

	public void Show(bool fade, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finish = null)
	{
		webView.Show(fade, edge, duration, finish);
	}

	public void CleanCookie(string key = null)
	{
		webView.CleanCookie(key);
	}

	public static void Destroy()
	{
		if (instance != null)
		{
			Destroy(instance.gameObject);
			instance = null;
		}
	}
}
