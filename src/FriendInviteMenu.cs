/*
 * Button handler that forwards a click to LanberexService.SendGeneralShare.
 */
using UnityEngine;

public class FriendInviteMenu : MonoBehaviour
{
    public void ClickPromotionBtn()
    {
        LanberexService.SendGeneralShare();
    }
}
