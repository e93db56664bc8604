/*
 * Sets a loading status text when the scene starts and waits one frame. It then loads the manager
 * data through EpicTales and moves the logo scene on to its next process.
 */
using UnityEngine;
using System.Collections;

public class ClientDataLoadingManager : MonoBehaviour 
{
    void Start()
    {
        ClientCheck();
    }

    void ClientCheck()
    {
        LogoSceneManager.s_Instance.SettingStateText(Translation.GetStr(389));
        StartCoroutine(coClientDataLoading());
    }

    private IEnumerator coClientDataLoading()
    {
        yield return null;
        EpicTales.s_Instance.LoadMgrData();
        NextStep();
    }

    void NextStep()
    {
        LogoSceneManager.s_Instance.NextProcess();
    }
}
