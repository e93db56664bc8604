/*
 * Sets up the repeat-battle button when a battle scene wakes, and on click opens the repeat popup
 * that it created. For Adventure and Dungeon stages, Awake loads the RepeatPopup prefab, parents
 * it under the battle pause panel, hides it and stores its RepeatSetPopup in BattleMgr, so
 * BattleMgr.s_Instance.repeatPopup must be set before OnClick runs. Other stage types hide the
 * button instead, and so does an Adventure stage during tutorial 1 or 5 or with iBattleType of 2
 * or more.
 */
using UnityEngine;

public class RepeatBtn : MonoBehaviour {

    void Awake()
    {
        // Without an EpicTales instance nothing is created and the button keeps its scene state.
        if (EpicTales.s_Instance != null)
        {
            switch (EpicTales.s_Instance.stageInfo.stageType)
            {
                case eStageType.Adventure:

                    if (EpicTales.IsTutorial(1) || EpicTales.IsTutorial(5) || EpicTales.s_Instance.stageInfo.iBattleType >= 2)
                        gameObject.SetActive(false);
                    else
                    {
                        GameObject repeatPopupPrefab = BundleResources.Load("Prefabs/UI/Popup/RepeatPopup") as GameObject;
                        GameObject repeatPopup = (GameObject)Instantiate(repeatPopupPrefab, Vector3.zero, Quaternion.identity);

                        repeatPopup.transform.SetParent(BattleMgr.s_Instance.pausePanel.transform);

                        // SetParent keeps the world position, so the local position and scale are
                        // reset to center the popup in the pause panel at unit size.
                        repeatPopup.transform.localPosition = Vector3.zero;
                        repeatPopup.transform.localScale = Vector3.one;

                        BattleMgr.s_Instance.repeatPopup = repeatPopup.GetComponent<RepeatSetPopup>();
                        BattleMgr.s_Instance.repeatPopup.gameObject.SetActive(false);

                        gameObject.SetActive(true);
                    }
                    break;
                case eStageType.Dungeon:

                    GameObject repeatPopupPrefab2 = BundleResources.Load("Prefabs/UI/Popup/RepeatPopup") as GameObject;
                    GameObject repeatPopup2 = (GameObject)Instantiate(repeatPopupPrefab2, Vector3.zero, Quaternion.identity);

                    repeatPopup2.transform.SetParent(BattleMgr.s_Instance.pausePanel.transform);

                    repeatPopup2.transform.localPosition = Vector3.zero;
                    repeatPopup2.transform.localScale = Vector3.one;

                    BattleMgr.s_Instance.repeatPopup = repeatPopup2.GetComponent<RepeatSetPopup>();
                    BattleMgr.s_Instance.repeatPopup.gameObject.SetActive(false);

                    gameObject.SetActive(true);

                    break;
                default:
                    gameObject.SetActive(false);
                    break;
            }
        }
    }

    public void OnClick()
    {
        // The default argument leaves bUnitSelect false, which makes the popup's back image
        // transparent.
        BattleMgr.s_Instance.repeatPopup.SettingPopup();
    }
}
