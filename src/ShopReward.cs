/*
 * Plain data for one summon result, read by both shop summon effects.
 */
using System;

[Serializable]
public class ShopReward
{
    public int Vnum = 0;
    public int Cnt = 0;
    public int oldGrade = 0;
    public int HeroPiece = 0;
    public int TotalHeroPiece; //이번에 뽑은거포함
    public bool bHaveHero = false;
    public CharSummonType_E getType;
}
