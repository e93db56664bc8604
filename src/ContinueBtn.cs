using UnityEngine;

public class ContinueBtn : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// bPause chooses which panel to close: true closes the pause panel, false closes the skip
    /// panel.
    /// </summary>
    public void OnClick(bool bPause)
    {
        if (BattleMgr.s_Instance.bLockBtn)
        {
            BattleMgr.s_Instance.beforeSpeedBattle();
			// When the button lock is active, the current time scale is multiplied by 1.5 after
			// beforeSpeedBattle runs, so repeated clicks compound: 1.0 becomes 1.5, then 2.25.
			Time.timeScale *= 1.5f;
        }
        else
        {
            BattleMgr.s_Instance.beforeSpeedBattle();
        }

        if (bPause)
        {
            BattleMgr.s_Instance.pausePanel.SetActive(false);
        }
        else
        {
            BattleMgr.s_Instance.skipPanel.SetActive(false);
        }
    }
}
