/*
 * Shows the defeat screen's training button only when GetNormalAdventureClear(1001, 100103)
 * returns true.
 */
using UnityEngine;

public class RewardLose : MonoBehaviour {
    public GameObject trainingBtn;

    private void Awake()
    {
        trainingBtn.SetActive(EpicTales.s_Instance.GetNormalAdventureClear(1001,100103));
	}
	
	void Start () {
	
	}

	void Update () {
	
	}
}
