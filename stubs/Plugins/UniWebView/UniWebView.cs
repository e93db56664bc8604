// Stand-in for the UniWebView 2 plug-in's web view component (global namespace). There is no
// native web view here: Load fetches the page over HTTP (or checks a file: URL) and reports the
// outcome through OnLoadComplete on the main thread; Show/Hide only track visibility.
//
// Show and Hide take the transition edge as a generic enum argument because its type,
// UniWebViewTransitionEdge, is declared in the game's own src/Enums.cs, which this assembly
// cannot see; callers pass UniWebViewTransitionEdge values unchanged.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// A web view attached to a GameObject.
/// </summary>
public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	/// <summary>A load finished (success, or the error text).</summary>
	public event LoadCompleteDelegate OnLoadComplete;

	/// <summary>The page sent a uniwebview:// message (see ReceiveMessage).</summary>
	public event ReceivedMessageDelegate OnReceivedMessage;

	/// <summary>Asked when the user wants to close the view (back button); true closes it.</summary>
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	static readonly CookieContainer s_cookies = new CookieContainer();
	static readonly HttpClient s_http = new HttpClient(new HttpClientHandler { CookieContainer = s_cookies, UseCookies = true }) { Timeout = TimeSpan.FromSeconds(15) };

	Task<string> m_load;
	CancellationTokenSource m_cancel;
	Action m_pendingFinish;
	float m_finishAt;

	/// <summary>The page to load.</summary>
	public string url { get; set; }

	/// <summary>Margins between the screen edges and the view, in screen pixels.</summary>
	public UniWebViewEdgeInsets insets { get; set; } = new UniWebViewEdgeInsets(0, 0, 0, 0);

	/// <summary>Whether the view's toolbar is shown.</summary>
	public bool toolBarShow { get; set; }

	/// <summary>Whether the back button asks OnWebViewShouldClose.</summary>
	public bool backButtonEnable { get; set; } = true;

	/// <summary>True between Show and Hide.</summary>
	public bool IsShowing { get; private set; }

	/// <summary>Starts loading url; OnLoadComplete reports the result.</summary>
	public void Load()
	{
		Load(url);
	}

	public void Load(string aUrl)
	{
		url = aUrl;
		if (m_cancel != null)
			m_cancel.Cancel();
		m_cancel = new CancellationTokenSource();
		m_load = Fetch(aUrl, m_cancel.Token);
	}

	/// <summary>Shows the view; finishAction runs when the transition (duration) is over.</summary>
	public void Show<TEdge>(bool fade, TEdge direction, float duration, Action finishAction) where TEdge : struct, Enum
	{
		IsShowing = true;
		Transition(fade, Convert.ToInt32(direction), duration, finishAction);
	}

	/// <summary>Hides the view; finishAction runs when the transition (duration) is over.</summary>
	public void Hide<TEdge>(bool fade, TEdge direction, float duration, Action finishAction) where TEdge : struct, Enum
	{
		IsShowing = false;
		Transition(fade, Convert.ToInt32(direction), duration, finishAction);
	}

	/// <summary>Nothing is cached between loads here.</summary>
	public void CleanCache()
	{
	}

	/// <summary>Removes the cookie of that name from every site, or all cookies for null.</summary>
	public void CleanCookie(string key)
	{
		foreach (Cookie cookie in s_cookies.GetAllCookies())
			if (key == null || cookie.Name == key)
				cookie.Expired = true;
	}

	/// <summary>
	/// Passes a uniwebview:// message as a page would; "close" style messages reach
	/// OnReceivedMessage like any other.
	/// </summary>
	public void ReceiveMessage(string rawMessage)
	{
		if (OnReceivedMessage != null)
			OnReceivedMessage(this, new UniWebViewMessage(rawMessage));
	}

	/// <summary>The back button: closes (hides) the view when OnWebViewShouldClose allows it.</summary>
	public void GoBack()
	{
		if (!backButtonEnable)
			return;
		bool close = OnWebViewShouldClose == null || OnWebViewShouldClose(this);
		if (close)
			IsShowing = false;
	}

	void Transition(bool fade, int edge, float duration, Action finishAction)
	{
		if (finishAction == null)
			return;
		if (!fade && edge == 0)
		{
			finishAction();
			return;
		}
		m_pendingFinish = finishAction;
		m_finishAt = Time.realtimeSinceStartup + Math.Max(0f, duration);
	}

	void Update()
	{
		if (m_pendingFinish != null && Time.realtimeSinceStartup >= m_finishAt)
		{
			Action finish = m_pendingFinish;
			m_pendingFinish = null;
			finish();
		}

		if (m_load != null && m_load.IsCompleted)
		{
			Task<string> done = m_load;
			m_load = null;
			string error = done.Status == TaskStatus.RanToCompletion ? done.Result : "load cancelled";
			if (OnLoadComplete != null)
				OnLoadComplete(this, error == null, error ?? string.Empty);
		}
	}

	void OnDestroy()
	{
		if (m_cancel != null)
			m_cancel.Cancel();
		m_load = null;
	}

	/// <summary>Null on success, otherwise the error text.</summary>
	static async Task<string> Fetch(string address, CancellationToken token)
	{
		Uri uri;
		if (string.IsNullOrEmpty(address) || !Uri.TryCreate(address, UriKind.Absolute, out uri))
			return "invalid url: " + address;
		try
		{
			if (uri.IsFile)
				return File.Exists(uri.LocalPath) ? null : "file not found: " + uri.LocalPath;
			if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
				return "unsupported url scheme: " + uri.Scheme;
			using (HttpResponseMessage response = await s_http.GetAsync(uri, token).ConfigureAwait(false))
			{
				if (!response.IsSuccessStatusCode)
					return "HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase;
				return null;
			}
		}
		catch (Exception e)
		{
			return e.Message;
		}
	}
}
