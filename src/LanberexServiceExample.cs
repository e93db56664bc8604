/*
 * Waits for the sign-in service to activate before showing its SignOut button. Labels for the auth
 * type, player name and unique ID are drawn every frame from the start.
 */
using UnityEngine;
using System.Collections;

public class LanberexServiceExample : MonoBehaviour {
	static int oldLogCount = 0;
	bool showUI;
	string log;

	IEnumerator Start() {
		yield return LanberexService.Activate();
		showUI = true;
	}

	void OnGUI() {
		if (showUI) {
			if (GUILayout.Button("SignOut", GUILayout.Width(1080), GUILayout.Height(100))) {
				LanberexService.SignOut();
			}
		}

		GUILayout.Label(LanberexService.CurrentAuthType.ToString());
		GUILayout.Label(LanberexService.CurrentPlayerName);
		GUILayout.Label(LanberexService.CurrentPlayerUniqueId);
		GUILayout.Label(log);
	}
}
