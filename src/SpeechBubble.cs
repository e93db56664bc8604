/*
 * Shows a sequence of messages in a text box. Setting shows the first message and the backdrop,
 * and each Click advances one message and hides the bubble after the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeechBubble : MonoBehaviour 
{
	public Text		mt_Text;
	public GameObject mg_Back;

	public string[] ms_Msg;

	private int mi_MsgIndex;

	public void Setting()
	{
		if(ms_Msg.Length > 0 && mt_Text != null)
		{
			mi_MsgIndex = 0;
			mt_Text.text = ms_Msg[mi_MsgIndex];
		}

		mg_Back.SetActive(true);
	}

	public void Click()
	{
		// With no messages or no text component, a click just closes the bubble.
		if(ms_Msg.Length > 0 && mt_Text != null)
		{
			if(mi_MsgIndex + 1 >= ms_Msg.Length)
			{				
				mg_Back.SetActive(false);
				this.gameObject.SetActive(false);
				return;
			}

			mi_MsgIndex++;
			mt_Text.text = ms_Msg[mi_MsgIndex];
		}
		else
		{
			mg_Back.SetActive(false);
			this.gameObject.SetActive(false);
		}
	}
}
