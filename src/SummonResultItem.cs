/*
 * Displays one reward from a summon result and shows its tooltip when pressed. ItemSetting stores
 * the reward's vnum and count and lets the shared reward setter fill the icon, frame, star, count
 * and amulet. It then overrides the frame or icon according to the item kind. The stored vnum
 * drives the tooltip and GetVnum.
 */
using UnityEngine;
using UnityEngine.UI;

public class SummonResultItem : ToolTipButton {

	public bool bFirstSound, bLastSound;

	int mi_ItemIndex;
	int mi_ItemCnt;

	public Image mi_ItemIcon;
	public Image mi_ItemFrame;
	public Image mi_ItemStar;
	public Image mi_ItemSeed;
	public Image redIcon;
    public Text mt_ItemCnt;
	public Image mi_Amulet;

    // 전설장비 연마
    public GameObject mg_LegendEquipGrade;
    public Text mt_LegendEquipGrade;

	void Start() {
		// If both flags are set, only the last-item sound plays.
		if (bLastSound) {
			EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(15);
		} else if (bFirstSound) {
			EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(14);
		}
	}

	public void ItemSetting(SvrRewardItem item) {
		mi_ItemIndex = item.Vnum;
		mi_ItemCnt = item.Cnt;
		// The seed marker and legend grade are hidden first, so a reused slot does not keep them
		// from an earlier reward.
		mi_ItemSeed.gameObject.SetActive(false);

        if (mg_LegendEquipGrade != null) {
            mg_LegendEquipGrade.SetActive(false);
        }
		
		EpicTales.s_Instance.SetRewardSetting(mi_ItemIcon, mi_ItemFrame, null, mi_ItemStar, null, mt_ItemCnt, mi_ItemIndex, mi_ItemCnt, mi_Amulet);
		
		eItemKind itemType = TYPE_COMMON.FindType(mi_ItemIndex);


		switch (itemType) {
		case eItemKind.Hero:
			mi_ItemFrame.sprite = BundleResources.Load<Sprite>("Texture/UI/CommonUI/HeroFrame_Awaken");
			break;
		case eItemKind.Seed:
			mi_ItemFrame.sprite = BundleResources.Load<Sprite>("Texture/UI/CommonUI/HeroFrame_Seed");
			mi_ItemSeed.gameObject.SetActive(true);
			break;
        case eItemKind.Item:
            if (mg_LegendEquipGrade != null) {
                // Only items whose equip id is in the equip table get the equip icon and grade
                // label. Other items keep the icon set above. The vnum must exist in the item
                // table.
                if (EpicTales.s_Instance.m_protoDataMgr.equipElementDic.ContainsKey(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[mi_ItemIndex].EquipId)) {
                	var equipData = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[EpicTales.s_Instance.m_protoDataMgr.itemElementDic[mi_ItemIndex].EquipId];
                	mi_ItemIcon.sprite = EpicTales.s_Instance.getEquipIcon(equipData.EquipIcon);
                	
                    mg_LegendEquipGrade.SetActive(true);
                    mt_LegendEquipGrade.text = equipData.EquipGrade.ToString();
                }
            }
            break;
		}

		if (redIcon) {
			// The red marker is optional and follows CheckItemNeedHero for this vnum.
			redIcon.gameObject.SetActive(EpicTales.s_Instance.CheckItemNeedHero(mi_ItemIndex));
		}

	}

	protected override void PrefareDownEvent ()
	{
		// A vnum of 0, which is the value before any ItemSetting, suppresses the tooltip.
		if (mi_ItemIndex == 0) {
			isShowActive = false;
			return;
		}
		isShowActive = true;
		EpicTales.s_Instance.SetRewardToolTip(mi_ItemIndex, mi_ItemCnt);
	}

	public int GetVnum() {
		return mi_ItemIndex;
	}
}
