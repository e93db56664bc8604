/*
 * Invite-list row that keeps its cell info and hands the info's url to a UIWebTexture, which
 * restarts the download on every OnVisible call.
 */
using UnityEngine;
using UnityEngine.UI;


public class KakaoFriendInviteCell :  MonoBehaviour
{
    public UIWebTexture webTex;


    private KakaoFriendCellInfo myInfo;

    public void OnVisible(KakaoFriendCellInfo info)
    {
        myInfo = info;

        SettingCell();
    }

    private void SettingCell()
    {
        SettingWebTex();
    }

    private void SettingWebTex()
    {
        webTex.textureURL = myInfo.url;
        webTex.Refresh();
    }

	
}
