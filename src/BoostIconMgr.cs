/*
 * Shows the boost icon once any event type in typeList has a boost value above 1. The icon is
 * never hidden again after that. If the boost table is non-empty and no listed type qualifies
 * while the icon is still hidden, the component turns off its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostIconMgr : MonoBehaviour {
	public Image boostIcon;

	public eServerEventType[] typeList;

	void Awake(){
		boostIcon.enabled = false;
	}

	void Update () {
		if (EpicTales.s_Instance == null || EpicTales.s_Instance.boostEvent.Count == 0)
			return;
		
		for (int i = 0; i < typeList.Length; i++) {
			if (EpicTales.s_Instance.boostEvent.ContainsKey (typeList [i]) && EpicTales.s_Instance.boostEvent [typeList [i]] > 1f) {
				boostIcon.enabled = true;
				break;
			}
		}

		if (!boostIcon.enabled)
			this.gameObject.SetActive (false);
	}
}
