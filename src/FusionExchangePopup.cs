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
    /// Short of points, the soul stone trade opens. Otherwise gold is checked; the client has no
    /// crystal upgrade operation, so the rest is answered with the not-available notice.
    /// </summary>
    public void ClickExchange()
    {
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

        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(20004));
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.FusionExchangePopup);
    }
}
