/*
 * Shows a native web view over the game for either the event page or the help page, chosen by
 * SettingPopup's flag. SettingPopup creates a fresh UniWebView on a shared "WebView" object, loads
 * the URL and shows it. HidePopup, called directly, from a "close" message sent by the page or
 * from the view's own close request, destroys the view. It then reopens the options popup after
 * the help page, or clears the banner-open flag after the event page. Pausing and resuming the
 * application hides and reshows the view while it is open.
 */
using UnityEngine;

public class WebPopup : UIPopup
{
	private UniWebView _webView;
	private bool bNotiPopup;
	private bool bShowWebView = false;



	void Awake()
	{
	}

	void Start()
	{

	}

	void Update()
	{

	}

	public void HidePopup()
	{
		UIManager.s_Instance.HidePopup(POPUPNAME_E.WebPopup);

		UnityEngine.Object.Destroy(_webView);
		_webView = null;

		bShowWebView = false;

		if(!bNotiPopup)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.OptionPopup, false);
			UIManager.s_Instance.m_OptionPopup.SettingPopup();
		}
		else
		{
			EpicTales.s_Instance.isBannerOpen = false;
		}
	}

	public void SettingPopup(bool bNoti = true)
	{
		bNotiPopup = bNoti;

		string myUrl = string.Empty;
		if (bNotiPopup)
		{
			myUrl = RootSingleTone.EventURL;
			EpicTales.s_Instance.isBannerOpen = true;
		}
		else
		{
			myUrl = RootSingleTone.HelpURL;
		}

		_webView = CreateWebView();

		_webView.OnReceivedMessage += OnReceivedMessage;
		_webView.backButtonEnable = true;
		_webView.OnWebViewShouldClose += OnWebViewShouldClose;

		//처음 시작 시 인셋 생성
		float _insetWidth = UniWebViewHelper.screenWidth * 0.06f;
		// Only the last of the four insets is set, to 6% of the screen width; a 1080-pixel-wide
		// screen gives 64.8, truncated to 64.
		_webView.insets = new UniWebViewEdgeInsets(0,0,0, (int)_insetWidth);

		_webView.toolBarShow = false;
		_webView.url = myUrl;
		_webView.Load();
		_webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);

		bShowWebView = true;

		// In the editor the URL is also opened in the system browser.
		if (Application.isEditor)
		{
			Application.OpenURL(myUrl);
		}
	}

	UniWebView CreateWebView()
	{
		var webViewGameObject = GameObject.Find("WebView");
		// Reuses an existing object named "WebView" if found; each call still adds a new component
		// to it.
		if (webViewGameObject == null) { webViewGameObject = new GameObject("WebView"); }

		var webView = webViewGameObject.AddComponent<UniWebView>();
		// Cache and cookies are cleared for every new view, so each opening starts without stored
		// web state.
		webView.CleanCache();
		webView.CleanCookie(null);
		webView.toolBarShow = true;
		return webView;
	}

	void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
	{
		if (message.path == "close")
        {
			HidePopup();
        }
	}

	private bool OnWebViewShouldClose(UniWebView webView)
	{
		DBG.LogWarning("Web View Should Close!");
		HidePopup();
		DBG.LogWarning("Web View Should Close Finished!");
		// Returning true lets the view close after HidePopup has already run.
		return true;
	}

	public void OnApplicationPause(bool paused)
    {
		if(paused)
        {
			// bShowWebView is cleared by HidePopup, so resuming after the popup closed does not
			// bring the view back.
			if (_webView != null && bShowWebView)
			{
				_webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
			}
		}
		else
        {
			if (_webView != null && bShowWebView)
			{
				_webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
			}
		}
	}
}
