/*
 * Builds the per-hero battle statistics list shown after a battle, filling the scroller only once
 * per popup. Own heroes are taken column by column from the 3x3 m_heroVnum grid and matched to
 * BattleMgr's heroRecordList, then the first friend hero is appended at the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardBattleLogCellInfo
{
    public int vNum; //넘버
    public int dmg;
    public int heal;
    public int kill;
}

public class RewardBattleLog : MonoBehaviour {

    public ReuseableScroller scroller;

	public void SettingPopup()
    {
        SettingScoller();
    }

    public void HidePopup()
    {
        this.gameObject.SetActive(false);
    }

    
    private void SettingScoller()
    {
        // A scroller that is already filled is left as is, so reopening the popup does not add
        // duplicate rows.
        if (scroller.Count > 0)
        {
            return;
        }
        scroller.Clear();

        //3x3 배치

        int vnumIdx = 0;
        // vnumIdx walks 0,3,6,1,4,7,2,5,8 over the first nine passes, and zero slots are skipped.
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            //0이 아닌걸 부터
            if (EpicTales.s_Instance.m_heroVnum[vnumIdx] != 0)
            {
                // Only the first non-friend record with the matching vnum becomes a row.
                for (int k = 0; k < BattleMgr.s_Instance.heroRecordList.Count; k++)
                {
                    if (BattleMgr.s_Instance.heroRecordList[k].friendHero)
                    {
                        continue;
                    }

                    if (BattleMgr.s_Instance.heroRecordList[k].vnum == EpicTales.s_Instance.m_heroVnum[vnumIdx])
                    {
                        RewardBattleLogCellInfo info = new RewardBattleLogCellInfo();
                        info.vNum = BattleMgr.s_Instance.heroRecordList[k].vnum;
                        // totDmg is negated and truncated to int, so -1234.7 becomes 1234.
                        info.dmg = (int)(BattleMgr.s_Instance.heroRecordList[k].totDmg * -1f);
                        info.heal = (int)BattleMgr.s_Instance.heroRecordList[k].HealAmount;
                        info.kill = (int)BattleMgr.s_Instance.heroRecordList[k].KillCount;
                        scroller.Add(info);
                        break;
                    }
                }
            }
            
            if (vnumIdx >= 6)
            {
                vnumIdx = (vnumIdx % 3) + 1;
            }
            else
            {
                vnumIdx = vnumIdx + 3;
            }

        }

        // Friend heroes were skipped above, and only the first one found here is added.
        for (int k = 0; k < BattleMgr.s_Instance.heroRecordList.Count; k++)
        {
            if (BattleMgr.s_Instance.heroRecordList[k].friendHero)
            {
                RewardBattleLogCellInfo info = new RewardBattleLogCellInfo();
                info.vNum = BattleMgr.s_Instance.heroRecordList[k].vnum;
                info.dmg = (int)(BattleMgr.s_Instance.heroRecordList[k].totDmg * -1f);
                info.heal = (int)BattleMgr.s_Instance.heroRecordList[k].HealAmount;
                info.kill = (int)BattleMgr.s_Instance.heroRecordList[k].KillCount;
                scroller.Add(info);
                break;
            }
        }
    }
    
}
