using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ArenaSystem;

public struct PaidBuff
{
    public bool IncHp;         // 색칠된 만큼 HP증가
    public bool IncAttackPower;   // 색칠된 만큼 주는 데미지 증가
    public bool IncDefPower;   // 색칠된 영웅이 LB실패 횟수당 일정량 방어 버프, 색칠된 만큼 증가
    public bool AutoCritical;  // 항상 크리티컬 발생

    /// <summary>
    /// Clears all four flags, so no paid buff stays active.
    /// </summary>
    public void Reset()
    {
        IncHp = false;
        IncAttackPower = false;
        IncDefPower = false;
        AutoCritical = false;
    }
};


/// --------------------------------------------------------------------------------------
public class SortDamageHero : IComparer<HeroActivityRecord>
{
    /// <summary>
    /// Orders by HitDamage ascending. A lower value returns -1 for x, a higher one returns 1, and
    /// equal damage returns 0.
    /// </summary>
    public int Compare(HeroActivityRecord x, HeroActivityRecord y)
    {
        int xcount = 0, ycount = 0;

        if (x.HitDamage > y.HitDamage)
            ycount++;
        if (x.HitDamage < y.HitDamage)
            xcount++;

        if (xcount > ycount)
            return -1;
        if (xcount < ycount)
            return 1;

        return 0;
    }
}
