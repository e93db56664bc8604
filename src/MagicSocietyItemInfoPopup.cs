/*
 * Fills an info panel for one craftable entry from its vnum: TYPE_COMMON.FindType gives the kind,
 * which decides the name, whether a type label shows and where the owned count comes from.
 * GoodsSetting then derives a grade from the kind and reads the gem cost, gold cost and make time
 * from that grade's SpellAcademyData entry. Dictionaries are indexed directly, so the vnum must
 * exist in the table for its kind.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagicSocietyItemInfoPopup : MonoBehaviour 
{
    public ItemKindSetting m_Item;
	public Text mt_ItemMakeTime;
	public Text mt_ItemName;
	public Text mt_ItemType;	// 기타
	public Text mt_ItemHaveCount; // 소유 수량
	public Text mt_Cash;
	public Text mt_Gold;

	private int mi_Cash;
	private int mi_Gold;

	private ItemElement m_ItemElement;
	private SpellAcademyData m_SpellAcademyData;
	private int mi_Vnum;

	public void Setting(int Vnum)
	{
		if(Vnum <= 0 && Vnum != -2 && Vnum >= -10000 && Vnum <= -16000)
			return;

		mi_Vnum = Vnum;
        int HaveCount = 0;
        eItemKind kind = TYPE_COMMON.FindType(Vnum);
		switch(kind)
		{
		case eItemKind.Hero:
            mt_ItemType.gameObject.SetActive(false);
			mt_ItemName.text = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[Vnum].heroNameID);
                // 소유수 = 영혼석갯수
            HaveCount = EpicTales.s_Instance.baseObjDic[Vnum].m_iSoulStone; //소유수
			break;
		case eItemKind.Seed:
                mt_ItemType.gameObject.SetActive(false);
			// Seed vnums are negative; negating one gives the hero key used for both the name and
			// the soul stone count.
			mt_ItemName.text = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[-Vnum].heroNameID);
                // 소유수 = 영혼석갯수
            HaveCount = EpicTales.s_Instance.baseObjDic[-Vnum].m_iSoulStone; //소유수
			break;
		case eItemKind.Item:
                mt_ItemType.gameObject.SetActive(true);
                mt_ItemType.text = Translation.GetStr(156);
			mt_ItemName.text = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[Vnum].ItemNameID);
			// Items missing from itemInven count as zero owned.
			if(EpicTales.s_Instance.itemInven.ContainsKey(mi_Vnum))
			{
				// 소유수 = 인벤토리에서 소유 개수
                    HaveCount = EpicTales.s_Instance.itemInven[mi_Vnum].Count;
			}
			else
			{
				// 소유수 = 인벤토리에서 소유 개수
                    HaveCount = 0;
			}
			break;
		case eItemKind.Gem:
                mt_ItemType.gameObject.SetActive(false);
                mt_ItemName.text = Translation.GetStr(10086); //10086 보석
                HaveCount = EpicTales.s_Instance.m_iGem; //소유수
			break;
		case eItemKind.SoulStone:
                mt_ItemType.gameObject.SetActive(true);
                mt_ItemType.text = Translation.GetStr(35);
			mt_ItemName.text = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[Vnum].SoulStoneNameID);
			// 소유수 = 리스트 사이즈
                HaveCount = EpicTales.s_Instance.soulStoneInven.Count; //소유수
			break;
		}

        m_Item.SetItem(Vnum, 1);
        mt_ItemHaveCount.text = string.Format(Translation.GetStr(155), HaveCount); //155    소유수 : {0}

		GoodsSetting(mi_Vnum);
	}
	
	// 제작에 필요한 재화 설정
	void GoodsSetting(int Vnum)
	{
		int Grade = 0;
		eItemKind kind = TYPE_COMMON.FindType(Vnum);
		switch(kind)
		{
		case eItemKind.Gem:
			Grade = 1;
			break;
		case eItemKind.SoulStone:
			Grade = EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[Vnum].Quality;
			break;
		case eItemKind.Hero:
			Grade = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[Vnum].startGrade;
			break;
		case eItemKind.Seed:
			// Seed grades sit six above hero grades: a hero with startGrade 2 gives grade 8 and so
			// spellAcademyDataList[7], while a gem always uses entry 0.
			Grade = 6 + EpicTales.s_Instance.m_protoDataMgr.heroElementDic[-Vnum].startGrade;
			break;
		case eItemKind.Item:
			Grade = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[Vnum].ItemGrade;
			break;
		// Unknown kinds show zero costs and return before the make time text is set, so that text
		// keeps its previous value.
		default:
			mi_Cash = 0;
			mi_Gold = 0;
			mt_Cash.text = mi_Cash.ToString("n0");
			mt_Gold.text = mi_Gold.ToString("n0");
			return;
		}
		
		// The list is zero-based, so the grade must be at least 1.
		m_SpellAcademyData = EpicTales.s_Instance.m_protoDataMgr.SpellAcademyDataElement.spellAcademyDataList[Grade - 1];

		mi_Cash = m_SpellAcademyData.Gem;
		mi_Gold = m_SpellAcademyData.Gold;
		mt_ItemMakeTime.text = string.Format(Translation.GetStr(150), EpicTales.s_Instance.RemainTimeToString2((int)m_SpellAcademyData.Time));
		mt_Cash.text = mi_Cash.ToString("n0");
		mt_Gold.text = mi_Gold.ToString("n0");
	}
}
