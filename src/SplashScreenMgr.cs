/*
 * Controls the loading screen. It shows a random tip image and a status text for the splash type,
 * and it mirrors SceneManager's loading percent into the progress bar every frame. The Show
 * methods set the type, reset time scale and progress, turn off achievement notices and start
 * EpicTales.CleanUp. HideSplash starts CleanUp again, turns notices back on and hides the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenMgr : MonoBehaviour
{
    public Text mi_Text;
    public Image img;
    public UIProgressBar progressBar;

    public enum eSplashType
    {
        First,
        Start,
        End
    }

    /// <summary>
    /// Holds the current splash type. It defaults to First, the enum's first value, until a Show
    /// method sets it.
    /// </summary>
    eSplashType m_bStart;

    void Start() { }

    void Update()
    {
        // The text is rewritten each frame from m_bStart, using the same string id each Show
        // method set.
        if (m_bStart == eSplashType.Start)
            mi_Text.text = Translation.GetStr(6076);
        else if (m_bStart == eSplashType.End)
            mi_Text.text = Translation.GetStr(6077);
        else if (m_bStart == eSplashType.First)
            mi_Text.text = Translation.GetStr(6142);

        // The bar follows SceneManager.s_Instance.loadingPer with no null check on that instance.
        progressBar.Value = SceneManager.s_Instance.loadingPer;
    }

    public void HideSplash()
    {
        if (EpicTales.s_Instance != null)
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CleanUp());

        if (EpicTales.s_Instance != null)
            EpicTales.s_Instance.bAchievementNotice = true;
        gameObject.SetActive(false);
    }

    public void ShowSplash(bool bStart)
    {
        if (EpicTales.s_Instance != null)
        {
            EpicTales.s_Instance.m_audioBoxMgr.gameObject.transform.position = Vector3.zero;       //AudioListener는 언제나 주인공과 같은 위치로 함 - 각 씬별로 위치를 옮겨서 사운드를 이동할려는 encounter등의 작업을 위해..^^
            EpicTales.s_Instance.bAchievementNotice = false;
        }
        // Restores normal time speed while loading.
        Time.timeScale = 1;

        progressBar.Value = 0;

        if (img && EpicTales.s_Instance != null)
        {
            // The integer Random.Range excludes its maximum, so this picks 1 through iTipsCount.
            // For iTipsCount 5, that is Tips_1 to Tips_5.
            int iRandom = Random.Range(1, EpicTales.s_Instance.m_contentOpenMgr.iTipsCount + 1);
            img.sprite = BundleResources.Load<Sprite>("Texture/TipBg/Tips_" + iRandom);
        }

        // true shows the Start text and false shows the End text. The First text comes only from
        // ShowFirstSplash.
        if (bStart)
        {
            m_bStart = eSplashType.Start;
            mi_Text.text = Translation.GetStr(6076);
            gameObject.SetActive(true);
        }
        else
        {
            m_bStart = eSplashType.End;
            mi_Text.text = Translation.GetStr(6077);
            gameObject.SetActive(true);
        }

        if (EpicTales.s_Instance != null)
        {
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CleanUp());
        }
    }

    //처음 로딩시 호출되는 함수
    public void ShowFirstSplash()
    {
        if (EpicTales.s_Instance != null)
        {
            EpicTales.s_Instance.m_audioBoxMgr.gameObject.transform.position = Vector3.zero;       //AudioListener는 언제나 주인공과 같은 위치로 함 - 각 씬별로 위치를 옮겨서 사운드를 이동할려는 encounter등의 작업을 위해..^^
            EpicTales.s_Instance.bAchievementNotice = false;
        }
        // Update keeps showing this type's text until another Show method changes m_bStart.
        m_bStart = eSplashType.First;
        Time.timeScale = 1;
        progressBar.Value = 0;
        mi_Text.text = Translation.GetStr(6142); //리소스 받는 중...
        if (img && EpicTales.s_Instance != null)
        {
            int iRandom = Random.Range(1, EpicTales.s_Instance.m_contentOpenMgr.iTipsCount + 1);
            img.sprite = BundleResources.Load<Sprite>("Texture/TipBg/Tips_" + iRandom);
        }
        gameObject.SetActive(true);

        if (EpicTales.s_Instance != null)
        {
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CleanUp());
        }
    }
}
