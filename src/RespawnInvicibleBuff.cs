/*
 * Invincibility after respawn. For a lifetime of 6, the character takes zero physical and magic
 * damage, wears the blight skin and is flagged as spawning. A character holds at most one at a
 * time, no effect object is drawn, and DeleteBuff turns the skin back off.
 */
using UnityEngine;
using System;

[Serializable]
public class RespawnInvicibleBuff : VFXBuffAttribute, iPhysicalAttackedBy, iMagicAttackedBy, iBuff
{
    int _index = 0;

    protected RespawnInvicibleBuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar)
        :base(_skill, _caster, _attacedChar)
    {
        // Construction already sets the blight skin and isSpawn on the target, before CastBuffTo's
        // checks run.
        isPermanent = false;
        lifeTime = 6;

        _attacedChar.SetBlightSkin(true);

        _attacedChar.isSpawn = true;
    }

    public int BuffIndex
    {
        get { return _index; }
    }

    public static RespawnInvicibleBuff CastBuffTo(ProtoSkill skill, CharObj effectedTarget)
    {
        // The target is its own caster.
        RespawnInvicibleBuff newBattleContinuousHPRec = new RespawnInvicibleBuff(skill, effectedTarget, effectedTarget);

        if (BuffCastChecker.IsDeniedCastBuff(newBattleContinuousHPRec, effectedTarget))
            return null;

        if (newBattleContinuousHPRec.CompareAfterApply(skill, effectedTarget) == false)
            return null;

        newBattleContinuousHPRec.OnDrawBuff();
        return newBattleContinuousHPRec;
    }

    protected override GameObject OnDrawBuff()
    {
        return null;
    }

    public float CalcPhysicalAttackedkBy(CharObj attacker, float physicalDmg)
    {
        // Multiplying by zero turns any physical hit into 0; e.g. 350 gives 0. Magic damage is
        // zeroed the same way.
        physicalDmg *= 0;
        return physicalDmg;
    }

    public float CalcMagicAttackedBy(CharObj attacker, float magicDmg, ProtoSkill skill)
    {
        magicDmg *= 0;
        return magicDmg;
    }

    /// <summary>
    /// Returns false as soon as the target already holds one, without adding anything. Otherwise it
    /// adds this buff and returns true, so a second respawn buff is rejected while the first lasts.
    /// </summary>
    public bool CompareAfterApply(ProtoSkill skill, CharObj effectedChar)
    {
        for (int i = 0; i < effectedChar.buffAttrList.Count; ++i)
        {
            if (effectedChar.buffAttrList[i] is RespawnInvicibleBuff)
            {
                RespawnInvicibleBuff debuff = effectedChar.buffAttrList[i] as RespawnInvicibleBuff;
                return false;
            }
        }

        effectedChar.AddBuffAttr(this);

        return true;
    }

    public override void DeleteBuff()
    {
        base.DeleteBuff();
        effectedTarget.SetBlightSkin(false);
    }
}
