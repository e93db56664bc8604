using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The legendary piece of the hero chosen in the hero place menu (equipment slot 3): its name,
/// reinforcement level and the experience towards the next level. Reinforcing leads to the hero's
/// equipment menu on that slot, where materials are fed in.
/// </summary>
public class LegendEquipReinforcePopup : UIPopup
{
    public Image mi_EquipIcon;
    public Text mt_EquipName;
    public Text mt_Upgrade;
    public Text mt_Exp;
    public UIProgressBar m_ExpBar;

    BaseObj m_BaseObj;

    public override void Show()
    {
        base.Show();

        if (UIManager.s_Instance.m_HeroPlaceMenu == null)
            return;

        m_BaseObj = UIManager.s_Instance.m_HeroPlaceMenu.GetSelectBaseObj();
        ProtoEquip pe = m_BaseObj.equipSlot[3];
        if (pe == null || pe.equipElement == null)
            return;

        mi_EquipIcon.sprite = EpicTales.s_Instance.getEquipIcon(pe.equipElement.EquipIcon);
        mt_EquipName.text = pe.equipElement.EquipName;
        mt_Upgrade.text = string.Format("+{0}", pe.totalUpgrade);

        // Experience needed for the next level, by the piece's grade.
        int need = 0;
        var dic = EpicTales.s_Instance.m_protoDataMgr.legendEquipUpgradeExpElementDic;
        if (dic.ContainsKey(pe.equipElement.EquipGrade))
        {
            var list = dic[pe.equipElement.EquipGrade].legendEquipUpgradeExpList;
            if (pe.totalUpgrade < list.Count)
                need = list[pe.totalUpgrade];
        }
        mt_Exp.text = need > 0 ? string.Format("{0}/{1}", pe.equipExp, need) : "MAX";
        if (m_ExpBar != null)
            m_ExpBar.Value = need > 0 ? Mathf.Clamp01((float)pe.equipExp / need) : 1f;
    }

    public void ClickReinforce()
    {
        if (m_BaseObj == null)
            return;
        HidePopup();
        UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroEquipMenu);
        UIManager.s_Instance.m_HeroEquipMenu.SettingMenu(m_BaseObj, 3);
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.LegendEquipReinforcePopup);
    }
}
