/*
 * Serializable record of one round's settings: round, background and boss-slot numbers, background
 * and front names, round time, boss data, and lists of enemy values and dead entries.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RoundInfo
{
	public int iRoundNum;
	public int iBgNum;
	public int iBossSlot;

	public string sBgName = string.Empty;
	public string sFrontName = string.Empty;

	public float fRoundTime;

	public BossData cBossData = new BossData();


	public List<int> enemyID = new List<int>();
	public List<int> enemyGrade = new List<int>();
	public List<int> enemyLevel = new List<int>();
	public List<float> enemyBig = new List<float>();
	public List<float> enemyHp = new List<float>();

	public List<int> dead = new List<int>();
}
