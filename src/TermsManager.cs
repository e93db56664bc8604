using UnityEngine;

/// <summary>
/// The terms screen of the login step (LoginManager.mg_TermsManager). Agreeing stores the flag the login
/// step checks and goes on with the guest login.
/// </summary>
public class TermsManager : MonoBehaviour
{
	private string ms_TermsState = "TermsState";

	public void ClickAgree()
	{
		PlayerPrefs.SetInt(ms_TermsState, 1);
		PlayerPrefs.Save();
		gameObject.SetActive(false);
		transform.parent.GetComponent<LoginManager>().AutoGuestLogin();
	}
}
