using System;
using System.Collections.Generic;

/// <summary>
/// Owns heroes of EpicTales' roster (baseObjDic) for one test: grade 1 for each vnum given; on
/// Dispose every hero gets back its grade, level, upgrade and soul stones.
/// </summary>
public sealed class Roster : IDisposable
{
    readonly Dictionary<int, int[]> m_Saved = new Dictionary<int, int[]>();

    public static Roster Own(params int[] vnums)
    {
        Roster roster = new Roster();
        foreach (KeyValuePair<int, BaseObj> pair in GameWorld.Tales.baseObjDic)
            roster.m_Saved[pair.Key] = new[] { pair.Value.m_iGrade, pair.Value.m_iHeroLevel, pair.Value.m_iUpgrade, pair.Value.m_iSoulStone };
        foreach (int vnum in vnums)
            GameWorld.Tales.baseObjDic[vnum].m_iGrade = 1;
        return roster;
    }

    public void Dispose()
    {
        foreach (KeyValuePair<int, int[]> pair in m_Saved)
        {
            BaseObj hero = GameWorld.Tales.baseObjDic[pair.Key];
            hero.m_iGrade = pair.Value[0];
            hero.m_iHeroLevel = pair.Value[1];
            hero.m_iUpgrade = pair.Value[2];
            hero.m_iSoulStone = pair.Value[3];
        }
    }
}
