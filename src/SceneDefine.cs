/*
 * Holds the scene-name constants and two helpers that test the active scene by name and load a
 * scene. Some constant names differ from their scene strings, for example NINEBATTLESCENE loads
 * "TestScene". Before loading, LoadScene resets both audio filter cutoffs if background music is
 * playing.
 */
using UnityEngine;

public class SceneDefine : MonoBehaviour {

    public const string LOGOSCENE           = "LogoScene";
    public const string MAINSCENE           = "MainScene";
    public const string BATTLESCENE         = "BattleScene";
    public const string SIMULATIONSCENE     = "SimulationScene";
    public const string NINEBATTLESCENE		= "TestScene";			// 9각 배틀 씬
	public const string TUTORIALSCENE		= "TutorialScene";		// 드라마 튜토리얼 씬
    public const string ABYSSSCENE          = "AbyssScene";         //심연 씬
    public const string STEELISLAND			= "TestScene_infinite";	// 강철무도회

    public static bool IsScene(string sceneName)
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == sceneName;
    }

    public static void LoadScene(string sceneName)
    {
        // Runs only when EpicTales exists and background music is playing; the high-pass filter
        // goes to its maximum cutoff and the low-pass filter to its minimum.
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.m_bBgmSoundPaly) 
        {
            EpicTales.s_Instance.m_audioBoxMgr.AHPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.maxHighCutoffFrequency;
            EpicTales.s_Instance.m_audioBoxMgr.ALPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.minLowCutoffFrequency;
        }

        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }
}
