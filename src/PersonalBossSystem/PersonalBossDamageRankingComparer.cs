/*
 * Sorts damage rankings by totalDamage, highest first. When damage is equal, the earlier lastDate
 * comes first, and entries equal on both give 0. Neither argument is checked for null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Util;
using Locus.NetMessage;
using UnityEngine;
using Random = UnityEngine.Random;

namespace PersonalBossSystem
{
    /// <summary>
    /// 개인보스 랭킹 정렬 클래스
    /// </summary>
    public class PersonalBossDamageRankingComparer : Comparer<PersonalBossDamageRanking>
    {
        public override int Compare(PersonalBossDamageRanking x, PersonalBossDamageRanking y)
        {
            if (x.totalDamage > y.totalDamage)
            {
                return -1;
            }
            if (x.totalDamage == y.totalDamage)
            {
                if (x.lastDate > y.lastDate)
                    return 1;
                if (x.lastDate == y.lastDate)
                    return 0;

                return -1;
            }
            return 1;
        }
    }
}
