/*
 * Shows one town production slot at position mi_Index: the item it makes, its duration label, the
 * lord level that unlocks it and the hero working it, and counts its time down every frame.
 * ItemSetting reads the item from production table entry 2000 at mi_Index and then checks
 * townProductionDic[mi_Index]. A HeroID above zero makes it call HeroSetting, which draws the hero
 * and sets mb_NowProduce. That flag lets Update refresh the remaining time until it reaches zero,
 * and the complete button then appears if Reward is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductionItem : MonoBehaviour {
	
	public int mi_Index;
	
	public Text mt_Name;
	public Text mt_CompleteTime;
	public Image mi_AddIcon;
	public Image mi_HeroIcon;
	public Image mi_Frame;
	public Image mi_BattleType;
	public Image mi_Rank;
	public Image mi_Race;
	public UIImageFont mi_Level;
	public Text mt_Grade;
	public GameObject mg_Seed;
	public Image mi_ItemIcon;
	public Text mt_Time;
	public GameObject mg_Lock;
	public GameObject mg_CompleteBtn;
	public GameObject mg_ProductionBtn;
	public UIImageFont mt_LockOpenLevel;
	
	ItemElement m_ItemElement;
	
	BaseObj m_BaseObj;
	
	bool mb_NowProduce;
	
	/// <summary>
	/// Both arrays are indexed by mi_Index, so the slot index must be 0, 1 or 2. For example, slot
	/// 1 unlocks at lord level 28 and its duration label is filled with 4.
	/// </summary>
	int[] mi_OpenLevel = new int[3] {1 , 28, 38};
	int[] mi_CompleteTime = new int[3] {1 , 4, 10};
	
	public void ItemSetting ()
	{
		int _ItemID = EpicTales.s_Instance.m_protoDataMgr.productionTownElementDic[2000].productionTownDataList[mi_Index].ItemID;
		mg_CompleteBtn.SetActive(false);
		mg_ProductionBtn.SetActive(false);
		m_ItemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[_ItemID];
		mt_Name.text = Translation.GetStr(m_ItemElement.ItemNameID);
		// The translated text is wrapped in dashes and used as a format pattern, with the duration
		// value filling its {0} placeholder.
		mt_CompleteTime.text = string.Format("-"+Translation.GetStr(104)+"-", mi_CompleteTime[mi_Index]);
		
		if(EpicTales.s_Instance.m_iLordLevel < mi_OpenLevel[mi_Index])
		{
			mg_Lock.SetActive(true);
			mt_LockOpenLevel.SetText(mi_OpenLevel[mi_Index].ToString());
		}
		else
		{
			mg_Lock.SetActive(false);
		}
		
		mb_NowProduce = false;
		if(EpicTales.s_Instance.townProductionDic[mi_Index].HeroID > 0)
		{
			// RemainTime holds the finish moment on TimeManager's clock. For example, RemainTime
			// 5000 at clock 4400 leaves 600, which is formatted as whole seconds.
			float _produceTime = EpicTales.s_Instance.townProductionDic[mi_Index].RemainTime - TimeManager.realtimeSinceStartup;
			mt_Time.text = EpicTales.s_Instance.RemainTimeToString3((int)_produceTime);
			// After the time runs out, Reward decides between the collect button and the
			// production button.
			if(_produceTime <= 0)
			{
				if(EpicTales.s_Instance.townProductionDic[mi_Index].Reward)
				{
					mg_CompleteBtn.SetActive(true);
				}
				else
				{
					mg_ProductionBtn.SetActive(true);
				}
			}
			else
			{
				mg_ProductionBtn.SetActive(false);
			}
			
			mi_AddIcon.gameObject.SetActive(false);
			HeroSetting();
		}
		else
		{
			// Empty slot: the add icon and the production button are shown and the hero icon is
			// hidden.
			mg_ProductionBtn.SetActive(true);
			mi_AddIcon.gameObject.SetActive(true);
			mi_HeroIcon.gameObject.SetActive(false);
		}
	}
	
	public void HeroSetting ()
	{
		// Turns on the per-frame countdown in ItemProduceTimeCheck.
		mb_NowProduce = true;	
		
		mi_HeroIcon.gameObject.SetActive(true);
		
		// The hero is looked up in baseObjDic by the slot's HeroID, so that ID must be a key
		// there.
		m_BaseObj = EpicTales.s_Instance.baseObjDic[EpicTales.s_Instance.townProductionDic[mi_Index].HeroID];		
		mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(m_BaseObj.heroElement.heroIcon);
		mi_Frame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(m_BaseObj.m_iUpgrade);
		mi_BattleType.sprite = EpicTales.s_Instance.getHeroClassIcon(m_BaseObj.heroElement.heroClass);
		mi_Rank.sprite = EpicTales.s_Instance.getHeroRankIcon(m_BaseObj.m_eHeroRank);
		mi_Race.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(m_BaseObj.m_eHeroRace);
		mi_Level.SetText(m_BaseObj.m_iHeroLevel.ToString());		
		if(m_BaseObj.m_iGrade > 0)
		{
			mg_Seed.SetActive(false);
			mt_Grade.transform.parent.gameObject.SetActive(true);			
			mt_Grade.text = m_BaseObj.m_iGrade.ToString();			
		}
		else
		{
			mg_Seed.SetActive(true);
			mt_Grade.transform.parent.gameObject.SetActive(false);
		}
	}
	
	void ItemProduceTimeCheck  ()
	{
		// Once the countdown reaches zero the flag is cleared, so the text stops updating until
		// ItemSetting or HeroSetting runs again.
		if(!mb_NowProduce)
			return;
		
		if(EpicTales.s_Instance == null)
		{
			return;
		}
		
		float _produceTime = EpicTales.s_Instance.townProductionDic[mi_Index].RemainTime - TimeManager.realtimeSinceStartup;			
		mt_Time.text = EpicTales.s_Instance.RemainTimeToString3((int)_produceTime);
		if(_produceTime <= 0)
		{
			mb_NowProduce = false;
			if(EpicTales.s_Instance.townProductionDic[mi_Index].Reward)
			{
				mg_CompleteBtn.SetActive(true);
			}
		}		
	}
	
	void Update ()
	{
		ItemProduceTimeCheck ();
	}
}
