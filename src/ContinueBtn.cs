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
			// While the button lock is active the battle runs 1.5 times faster: beforeSpeedBattle
			// first sets the chosen speed's time scale (1 or 2), so closing the panel again gives
			// the same 1.5 or 3 each time.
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
