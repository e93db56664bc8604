/*
 * A permanent buff that gives its holder a flat armor or attack bonus only when the holder has one
 * of a few specific m_iVnum values, and that can draw a short line effect between the holder and
 * another character. CastBuffTo builds the buff, lets BuffCastChecker veto it, then attaches it
 * with AddBuffAttr. After that, CalcArmor and CalcAttack are consulted through their interfaces,
 * and DrawVFXLine runs when called with the other character.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MarioPassiveBuff : VFXBuffAttribute, iArmorCalculate, iAttackCalculate, iBuff
{
    MarioPassiveBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget)
        : base(_skill, _caster, _effectTarget)
    {
        isPermanent = true;

        // Both effects come from BuffEffGroup0, which needs at least two entries: entry 1 becomes
        // the effect spawned at the far end and entry 0 the line prefab. With fewer entries,
        // VfxResource and lineVfx stay unset.
        if (_skill != null && _skill.effectPlayer != null && _skill.effectPlayer.BuffEffGroup0.Length >= 2)
        {
            VfxResource = _skill.effectPlayer.BuffEffGroup0[1].effect.GetValue();
            lineVfx = _skill.effectPlayer.BuffEffGroup0[0].effect.GetValue();
            liveVfxBone = effectedTarget.centerBone;
            isNeedRotation = false;
            isShowOnWorldPos = true;
        }

        isFixedPostion = true;
        vfxLifeTime = 1f;
    }

    #region Interface
    /// <summary>
    /// Returns mf_Value1 as a flat value instead of scaling armorVal, and only for the three listed
    /// m_iVnum values; every other holder gets 0.
    /// </summary>
    public float CalcArmor(CharObj attacker, float armorVal)
    {
        if(effectedTarget.m_iVnum == 12019 || effectedTarget.m_iVnum == 13033 || effectedTarget.m_iVnum == 15023)
            return buffData.mf_Value1;

        return 0f;
    }

    /// <summary>
    /// Follows the same pattern as CalcArmor: it returns mf_Value2 only when the holder's m_iVnum
    /// is 1207, otherwise 0, and never reads attack.
    /// </summary>
    public float CalcAttack(CharObj hitTarget, float attack)
    {
        if (effectedTarget.m_iVnum == 1207)
        {       
                return buffData.mf_Value2;
        }

        return 0f;
    }

    #endregion

    #region Static-CastMethod

    public static MarioPassiveBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        MarioPassiveBuff MarioPassiveBuff = new MarioPassiveBuff(skill, buffCaster, effectedTarget);

        if (BuffCastChecker.IsDeniedCastBuff(MarioPassiveBuff, effectedTarget))
            return null;

        effectedTarget.AddBuffAttr(MarioPassiveBuff);
        return MarioPassiveBuff;
    }

    #endregion

    #region VFX-Line-Path
    /// <summary>
    /// Line-Effect Method
    /// </summary>
    LineRenderer[] lineRenderer;
    GameObject lineVfx;

    public void DrawVFXLine(CharObj emiliy)
    {
        OnDrawBuff();

        if (emiliy == null)
            return;

        if (CharObj.IsActiveChar(emiliy) == true && liveVfx != null)
        {
            Vector3 characterHeadPos = emiliy.centerBone.position;
            // The far-end point takes the character's center-bone x and z but the live effect's
            // height.
            characterHeadPos.y = liveVfx.transform.position.y;

            #region SetRotation

            GameObject ToEmiliyVFX = UnityEngine.Object.Instantiate(VfxResource, characterHeadPos, Quaternion.identity) as GameObject;
            UnityEngine.Object.Destroy(ToEmiliyVFX, vfxLifeTime);

            // dir and retirndir point in opposite directions with y zeroed after normalizing. Each
            // line end is pulled 1 unit toward the other, so two characters 5 units apart at equal
            // height get a line about 3 units long.
            Vector3 dir = (characterHeadPos - effectedTarget.centerBone.position).normalized;
            dir.y = 0f;

            Vector3 retirndir = (effectedTarget.centerBone.position - characterHeadPos).normalized;
            retirndir.y = 0f;

            GameObject lineEffect = UnityEngine.Object.Instantiate(lineVfx, Vector3.zero, liveVfxRot) as GameObject;

            #endregion

            lineRenderer = lineEffect.GetComponentsInChildren<LineRenderer>();

            for (int i = 0; i < lineRenderer.Length; i++)
            {
                lineRenderer[i].SetPosition(0, characterHeadPos + retirndir * 1f);
                lineRenderer[i].SetPosition(1, effectedTarget.centerBone.position + dir * 1f);
            }

            // The line lasts half as long as the spawned effect: 0.5 s with the vfxLifeTime of 1
            // set in the constructor.
            UnityEngine.Object.Destroy(lineEffect, vfxLifeTime * 0.5f);
        }
    }
    #endregion

    public int BuffIndex
    {
        get { return 1; }
    }
}
