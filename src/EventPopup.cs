/*
 * Shows an event web page inside the popup through UniWebView. Awake turns two marker
 * RectTransforms into pixel insets. coSettingPopup creates the web view once, downloads the event
 * link, appends the server area code and user id, and loads it. OnLoadComplete shows the view. The
 * view is hidden and shown again when the application pauses and resumes, and it is removed when
 * the popup hides.
 */
using UnityEngine;
using System.Collections;

public class EventPopup : UIPopup
{
    public RectTransform LeftUp;
    public RectTransform RightDown;

    public UnityEngine.UI.Image TestImg;

    private UniWebView webView;
    /// <summary>
    /// Pixel insets from each screen edge, computed once in Awake and passed to the web view when
    /// it is created.
    /// </summary>
    private int iUp, iLeft, iDown, iRight;
    private string eventLink;    

    private bool bShowWebView = false;

    void Awake()
    {
        float a_fOrValue = UIManager.s_Instance.m_UIPopupEff.GetComponent<OrthoRatioScaler>().originalSize;
        // Ratio of the popup camera's current orthographic size to its original size. It scales
        // the reference height.
        float fSize = UIManager.s_Instance.m_UIPopupEff.orthographicSize / a_fOrValue;

        DBG.Log("LeftUp : " + LeftUp.anchoredPosition3D);
        DBG.Log("RightDown : " + RightDown.anchoredPosition3D);

        DBG.Log("Screen Width : " + UniWebViewHelper.screenWidth);
        DBG.Log("Screen Height : " + UniWebViewHelper.screenHeight);

        float iWidth = (float)1366.0f;
        float iHeight = (float)768.0f * fSize; //16:9 비율


        // Converts reference canvas units into screen pixels on each axis.
        float iValue1 = UniWebViewHelper.screenWidth / iWidth;
        float iValue2 = UniWebViewHelper.screenHeight / iHeight;

        // The distance from the left edge to the LeftUp marker, measured from the canvas center.
        // On a 2732 pixel wide screen, with LeftUp.x at -583, this gives (683 - 583) * 2 = 200
        // pixels.
        this.iLeft = (int)((iWidth / 2 + LeftUp.anchoredPosition3D.x) * iValue1);
        this.iRight = (int)((iWidth / 2 - RightDown.anchoredPosition3D.x) * iValue1);

        this.iUp = (int)((iHeight / 2 - LeftUp.anchoredPosition3D.y) * iValue2);
        this.iDown = (int)((iHeight / 2 + RightDown.anchoredPosition3D.y) * iValue2);

        DBG.Log("Left : " + this.iLeft);
        DBG.Log("Right : " + this.iRight);

        DBG.Log("Up : " + this.iUp);
        DBG.Log("Down : " + this.iDown);
    }

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {	
    }
    
    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.EventPopup);
        if (webView != null && webView.isActiveAndEnabled)
        {
            GameObject.Destroy(webView);
        }
        webView = null;
        bShowWebView = false;
       
    }
    private IEnumerator coGetWebViewLink()
    {
        WWW www = new WWW(RootSingleTone.URLWebViewLink);
        // The 15 second deadline is a stall timer. It restarts whenever progress increases. When
        // it expires, an error is logged and the timer is re-armed for 5 seconds, but the download
        // is not abandoned.
        var endTime = Time.time + 15;
        var oldProgress = www.progress;

        while (!www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                break;
            }
            if (www.progress > oldProgress)
            {
                endTime = Time.time + 15;
                oldProgress = www.progress;
            }
            if (Time.time > endTime)
            {
                DBG.LogError("coGetWebViewLink pending. url:" + RootSingleTone.URLWebViewLink);
                endTime = Time.time + 5;
            }
            yield return null;
        }

        // On success, the warning popup is hidden and the response body becomes the link. On
        // failure, eventLink stays empty, which makes coSettingPopup stop.
        if (string.IsNullOrEmpty(www.error))
        {
            EpicTales.s_Instance.warningPopup.gameObject.SetActive(false);
            yield return null;
            eventLink = www.text;
        }
        else
        {
            EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
            EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.MovieError, "");
            RootSingleTone.s_Instance.bConnectTry = true;
            // Waits until the warning popup flow clears bConnectTry or the singleton is gone.
            while (RootSingleTone.s_Instance && RootSingleTone.s_Instance.bConnectTry)
            {
                yield return null;
            }
        }
    }

    public void SettingPopup()
    {
        StartCoroutine(coSettingPopup());
    }
    private IEnumerator coSettingPopup()
    {        
        // A scene object named "WebView" is reused if it exists. Otherwise one is created to host
        // the component.
        GameObject webViewGameObject = GameObject.Find("WebView");
        

        if (webViewGameObject == null)
        {
            webViewGameObject = new GameObject("WebView");
        }

        // The component is added and its events are wired only while no web view is held.
        // HidePopup clears the reference, so the next call adds a new one.
        if (webView == null)
        {
            webView = webViewGameObject.AddComponent<UniWebView>();
            webView.backButtonEnable = true;
            webView.OnWebViewShouldClose += OnWebViewShouldClose;
            webView.OnLoadComplete += OnLoadComplete;
            webView.insets = new UniWebViewEdgeInsets(iUp, iLeft, iDown, iRight); 
            webView.toolBarShow = false;
        }        
        
        // Cleared before the fetch so that a failed download leaves it empty and ends the
        // coroutine.
        eventLink = string.Empty;     
        yield return StartCoroutine(coGetWebViewLink());


        if (string.IsNullOrEmpty(eventLink))
        {
            yield break;
        }

        // Uses "&" to append the parameters, so the downloaded link must already contain a query
        // string.
        string url = string.Format("{0}&areaCode={1}&userId={2}", eventLink, RootSingleTone.s_Instance.m_NowConnectServer.AreaCode, EpicTales.s_Instance.m_Id);
        webView.url = url;
        webView.Load();

        if (Application.isEditor == true)
        {
            //만약 스프라이트가 없으면 생성시켜줌..
            if (TestImg.sprite == null)
            {
                float a_fOrValue = UIManager.s_Instance.m_UIPopupEff.GetComponent<OrthoRatioScaler>().originalSize;
                float fSize = UIManager.s_Instance.m_UIPopupEff.orthographicSize / a_fOrValue;

                float iWidth = (float)1366.0f;
                float iHeight = (float)768.0f * fSize; //16:9 비율

                float iValue1 = iWidth / Screen.width;
                float iValue2 = iHeight / Screen.height;

                // In the editor, a blank texture the size of the inset area is created as a
                // placeholder sprite, and the URL is opened in the external browser.
                Texture2D tex = new Texture2D(Screen.width - iLeft - iRight, Screen.height - iUp - iDown, TextureFormat.ARGB32, false);
                Rect rec = new Rect(0, 0, tex.width, tex.height);
                TestImg.sprite = Sprite.Create(tex, rec, new Vector2(0, 0), 0.01f);
                               
                TestImg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width*iValue1, tex.height*iValue2);
            }
            Application.OpenURL(url);
        }
    }

    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
            // Only set after a successful load, so OnApplicationPause never shows a view that
            // failed to load.
            bShowWebView = true;
        }
        else
        {
            Debug.Log("Something wrong in webview loading: " + errorMessage);
        }
    }
    bool OnWebViewShouldClose(UniWebView webView)
    {
        DBG.LogWarning("Web View Should Close!");

        // The back button closes the whole popup. Returning true lets the web view close.
        HidePopup();

        DBG.LogWarning("Web View Should Close Finished!");
        return true;
    }

    public void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // Hides the web view on pause and shows it again on resume, but only if it was shown
            // before.
            if (this.webView != null && bShowWebView)
                this.webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
        }
        else
        {
            if (this.webView != null && bShowWebView)
                this.webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
        }
    }
}
