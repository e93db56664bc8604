using UnityEngine;

public class UISoundPlay : MonoBehaviour {
	public int iSoundIdx;

	// Use this for initialization
	void Start () {
		// Start runs once per component, so re-enabling the object does not replay the sound.
		EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(iSoundIdx, -1, false);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
