/*
 * When enabled, shows the terms screen if the "TermsState" PlayerPrefs flag is 0 or missing;
 * otherwise it signs in as a guest. After a successful sign-in it asks RootSingleTone for the
 * server list, waits, opens the first banner and advances the logo scene.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 타이틀씬 매니저
/// </summary>
public class LoginManager : MonoBehaviour
{
	public GameObject mg_TermsManager;
	
	private string ms_TermsState = "TermsState";

    void OnEnable()
	{
        LogoSceneManager.s_Instance.mg_CheckUI.SetActive(false);
		if (PlayerPrefs.GetInt(ms_TermsState, 0) == 0)
		{
			mg_TermsManager.SetActive(true);
		}
		else
		{
			AutoGuestLogin();
		}
    }

    public void AutoGuestLogin()
    {
        // Nothing happens when the guest sign-in fails: coLogin starts only when the callback
        // reports success.
        LanberexService.SignIn(LanberexService.AuthType.Guest, (bool success) => 
        {

            DBG.Log("guest = GuestSignInResult " + success);
            if (success == true)
            {
                StartCoroutine(coLogin());
            }
        });
    }

    private IEnumerator coLogin()
	{
		EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(true);

		if (RootSingleTone.s_Instance != null)
			RootSingleTone.s_Instance.GetServerList();

		// Polls once per frame until mb_GetServerListSuccess is true. The loop also ends if
		// RootSingleTone.s_Instance disappears, and in that case NextStep is not called.
		while (RootSingleTone.s_Instance != null && !RootSingleTone.s_Instance.mb_GetServerListSuccess)
		{
			yield return null;
		}

		if(RootSingleTone.s_Instance != null)
		{
			EpicTales.s_Instance.OpenFirstBannerPopup();
            NextStep();

        }
		
	}

	void NextStep()
	{
		EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(false);
			
		LogoSceneManager.s_Instance.NextProcess();
	}
}
