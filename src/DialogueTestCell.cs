/*
 * Shows a dialogue key number from the info given to OnVisible, and on click asks the tutorial
 * manager to load that key with false. OnVisible must run before ClickBtn, since ClickBtn reads
 * the stored info.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueTestCell : MonoBehaviour
{
	public Text				keyText;
	
	private DialogueTestCellInfo	 myInfo;

	public void OnVisible(DialogueTestCellInfo info) {
		myInfo = info;
		keyText.text = info.keyNum.ToString();
	}

	public void ClickBtn() {
		EpicTales.s_Instance.tutorialMgr.SetDialogueData(myInfo.keyNum ,false);
	}
}

public class DialogueTestCellInfo
{
	public int				idx;
	public int				keyNum;
}
