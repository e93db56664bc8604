/*
 * Represents a reward slot. It shows an item's icon, frame, stars and count through
 * EpicTales.SetRewardSetting and marks the item the player was looking for. It can also pop itself
 * in with a scale animation and shows a tooltip when pressed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RewardItemInfo : ToolTipButton
{
    public eItemKind itemKind;

    public int iVnum;
    public int iCnt;

    public Image itemImg;
    public Image frameImg;
    public Image starImg;
    public Text itemCnt;

    public Image notiImg;

    public Image mi_Amulet;

    /// <summary>
    /// True only while CoRewardItemAnim is scaling the slot up.
    /// </summary>
    [HideInInspector]
    public bool bAnimFlag = false;

    public void setRewardItem(RewardItem rewardItem)
    {
        iVnum = rewardItem.vnum;
        iCnt = rewardItem.totalCnt;

        EpicTales.s_Instance.SetRewardSetting(itemImg, frameImg, null, starImg, null, itemCnt, iVnum, iCnt, mi_Amulet);

        if (notiImg)
        {
            // The hero check applies only when a hero vnum is saved and no material vnum is.
            // Otherwise the slot is marked when it matches the last material vnum.
            if (EpicTales.s_Instance.m_SaveMenuInfo.mi_HeroVnum > 0 &&
                EpicTales.s_Instance.m_SaveMenuInfo.mi_LastMaterialItemVnum == 0)
            {
                //** 실제 보상vnum이 음수여서.. ;
                if (EpicTales.s_Instance.m_SaveMenuInfo.mi_HeroVnum == Mathf.Abs(iVnum))
                {
                    notiImg.gameObject.SetActive(true);
                }
                else
                {
                    notiImg.gameObject.SetActive(false);
                }
            }
            else if (EpicTales.s_Instance.m_SaveMenuInfo.mi_LastMaterialItemVnum == iVnum)
            {
                notiImg.gameObject.SetActive(true);
            }
            else
            {
                notiImg.gameObject.SetActive(false);
            }
        }
    }

    public void StartAnimation()
    {
        StartCoroutine(CoRewardItemAnim());
    }

    IEnumerator CoRewardItemAnim()
    {
        bAnimFlag = true;

        while (true)
        {
            // Each frame closes 20×deltaTime of the remaining gap, which is 0.32 at 60 fps. From
            // scale 0, the 0.9 threshold is passed on the sixth frame and the scale then snaps to
            // one.
            this.gameObject.transform.localScale = Vector3.Lerp(this.gameObject.transform.localScale, Vector3.one, Time.deltaTime * 20f);
            if (this.gameObject.transform.localScale.x >= 0.9f &&
                this.gameObject.transform.localScale.y >= 0.9f &&
                this.gameObject.transform.localScale.z >= 0.9f)
            {
                this.gameObject.transform.localScale = Vector3.one;
                break;
            }
            yield return null;
        }
        yield return null;
        bAnimFlag = false;
    }

    protected override void PrefareDownEvent()
    {
        // A vnum of 0 means an empty slot, so no tooltip is shown.
        if(iVnum == 0)
        {
            isShowActive = false;
            return;
        }

        isShowActive = true;
        EpicTales.s_Instance.SetRewardToolTip(iVnum,iCnt);
    }

}
