using UnityEngine;

public class NextStageBtn : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void OnClick()
    {
        BattleMgr.s_Instance.StartGameEnd();
    }
}
