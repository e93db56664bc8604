using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What raising an attribute crystal needs: the crystals held against those needed, the
/// attribute points and the gold. The points are earned by trading soul stones in
/// (FusionSoulStoneInvenPopup), which ClickExchange opens while points are short.
/// </summary>
public class FusionExchangePopup : UIPopup
{
    public Image mi_CrystalIcon;
    public Text mt_CrystalCount;
    public Text mt_Point;
    public Text mt_Gold;

    int mi_Index;
    int mi_NeedPoint;
    int mi_NeedCrystal;
    int mi_NeedGold;
    bool mb_Send = false;

    public void SettingPopup(int index)
    {
        mi_Index = index;
        FusionElement fe = EpicTales.s_Instance.m_protoDataMgr.fusionElementDic[index];

        mi_NeedCrystal = fe.UpgradeNeedCrystal;
        mi_NeedPoint = fe.UpgradeNeedPoint;
        mi_NeedGold = fe.UpgradeGold;

        mi_CrystalIcon.sprite = EpicTales.s_Instance.getAttributeCrystalIcon(index + 1);
        mt_CrystalCount.text = string.Format("{0}/{1}", EpicTales.s_Instance.GetInvenItemCount(fe.UpgradeNeedCrystalVnum), mi_NeedCrystal);
        mt_Point.text = string.Format("{0}/{1}", HavePoint(), mi_NeedPoint);
        mt_Gold.text = mi_NeedGold.ToString("n0");
    }

    int HavePoint()
    {
        var points = EpicTales.s_Instance.m_ProductionFusion.mlst_AttributePoint;
        return mi_Index < points.Count ? points[mi_Index] : 0;
    }

    /// <summary>
    /// Short of points, the soul stone trade opens. Otherwise, with the gold at hand, the upgrade is
    /// sent; the room plays its upgrade effect and shows the new counts.
    /// </summary>
    public void ClickExchange()
    {
        if (mb_Send)
            return;
        if (HavePoint() < mi_NeedPoint)
        {
            HidePopup();
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.FusionSoulStoneInvenPopup, false);
            UIManager.s_Instance.m_FusionSoulStoneInvenPopup.SettingPopup();
            return;
        }
        if (EpicTales.s_Instance.m_iGold < mi_NeedGold)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            return;
        }

        mb_Send = true;
        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.bNotClickEscape = true;
        StartCoroutine(CoUpgrade());
    }

    /// <summary>
    /// The server answers the new fusion state and the gold left; the crystals it took are the
    /// ones this popup shows as needed.
    /// </summary>
    IEnumerator CoUpgrade()
    {
        var res = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionFusion, int>("sendProductionFusionUpgrade", mi_Index);
        yield return res.WaitUntilDoneWithLoadingBar();
        if (res.IsSucceeded)
        {
            EpicTales.s_Instance.SetProductionInfo(res.Result1);
            EpicTales.s_Instance.m_iGold = res.Result2;
            EpicTales.s_Instance.DelInvenItem(EpicTales.s_Instance.m_protoDataMgr.fusionElementDic[mi_Index].UpgradeNeedCrystalVnum, mi_NeedCrystal);
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();

            HidePopup();
            UIManager.s_Instance.m_FusionMenuManager.UpgradeEff(mi_Index);
        }
        else
        {
            if (GoodsCanvas.s_Instance != null)
                GoodsCanvas.s_Instance.bNotClickEscape = false;
            if (res.ReturnCode == (sbyte)ErrorCode.NotEnoughGold)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            }
            else
            {
                NetworkMgr.Instance.ProcessError(res);
            }
        }
        mb_Send = false;
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.FusionExchangePopup);
    }
}
