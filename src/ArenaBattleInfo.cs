/*
 * Fills the arena battle header with each side's name, rank and battle power. The player's values
 * come from the EpicTales singleton and the opponent's from the passed Arena record, except the
 * opponent name, which is the current stage name.
 */
using UnityEngine;
using UnityEngine.UI;
using ArenaSystem;

public class ArenaBattleInfo : MonoBehaviour
{
    public Text mt_OurLordName = null;
    public Text mt_EnemyLordName = null;

    public Text mt_OurLordRank = null;
    public Text mt_EnemyLordRank = null;

    public Text mt_OurLordPower = null;
    public Text mt_EnemyLordPower = null;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void InitArenaGage(ArenaSystem.Arena ArenaInfo)
    {
        mt_OurLordName.text = EpicTales.s_Instance.m_playerName;
        mt_EnemyLordName.text = EpicTales.s_Instance.stageInfo.stageName;

        // 내 랭킹이 0(=랭킹 없음) 일 경우
        if (EpicTales.s_Instance.m_MyArenaRank == 0)
        {
            mt_OurLordRank.text = Translation.GetStr(4185);         // 순위없음
        }
        else
        {
            mt_OurLordRank.text = EpicTales.s_Instance.m_MyArenaRank.ToString();
        }
        // Only the player's rank treats 0 as unranked; the opponent's rank is printed as is, even
        // when it is 0.
        mt_EnemyLordRank.text = ArenaInfo.Rank.ToString();

        mt_OurLordPower.text = EpicTales.s_Instance.m_iArenaBattlePower.ToString();
        mt_EnemyLordPower.text = ArenaInfo.BattlePower.ToString();

    }
}
