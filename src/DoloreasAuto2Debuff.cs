/*
 * Marks a target with 2 to 5 soul effects that wear off one at a time, each time the target's
 * attackNotifyAction fires. When the last soul goes, the caster hits the target with the skill,
 * and the damage grows with the starting count. CastBuffTo builds the debuff, draws the souls
 * except in Abyss and BossRaid stages, attaches the debuff and hooks DecCount onto
 * attackNotifyAction, which DeleteBuff unhooks. count is both the number of live souls and the
 * index of the next one to remove.
 */
using UnityEngine;
using System.Collections.Generic;

class DoloreasAuto2Debuff : VFXBuffAttribute, iDebuff {
    public int count;
    /// <summary>
    /// Starting count, kept for the damage bonus after count has run down.
    /// </summary>
    float selectedCount;

    ProtoSkill skill;

    GameObject[] soulVfxs = new GameObject[5];
    GameObject reaperObj;

    protected DoloreasAuto2Debuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar)
        : base( _skill, _caster, _attacedChar ) {

        if( _skill.effectPlayer.BuffEffGroup0.Length > 0 && _skill.effectPlayer.BuffEffGroup0[ 0 ] != null ) {
            VfxResource = _skill.effectPlayer.BuffEffGroup0[ 0 ].preResource;
        } else {
            VFXPath = "Skill/FX_209_Doloreas_Skill_Passive_02";
        }
        
        isPermanent = false;

        // Int Random.Range excludes its upper bound, so count is 2 to 5, which fits the five
        // soulVfxs slots.
        count = UnityEngine.Random.Range( 2, 6 );
        selectedCount = count;
    }

    protected override GameObject OnDrawBuff()
    {
        for( int i = 0 ; i < count; i++) {
            if( VfxResource != null ) {
                soulVfxs[i] = effectedTarget.CreateVFX( VfxResource, effectedTarget.transform.position, 600, true );
            } else {
                soulVfxs[i] = effectedTarget.CreateVFX( "Skill/FX_209_Doloreas_Skill_Passive_02", 600, true );
            }

            // Child 0 is moved to height 1.45 and given a random spin: Y speed 100 to 200, Z speed
            // -200 to 200.
            Vector3 pos = soulVfxs[i].transform.GetChild(0).position;
            pos.y = 1.45f;
            Fx_Rotate rotate = soulVfxs[i].transform.GetChild(0).GetComponent< Fx_Rotate >();
            rotate.rotationSpeedY = UnityEngine.Random.Range( 10f, 20f ) * 10;
            rotate.rotationSpeedZ = UnityEngine.Random.Range( -20f, 20f ) * 10;
            soulVfxs[i].transform.GetChild(0).position = pos;
        }

        return soulVfxs[0];
    }

    public static DoloreasAuto2Debuff CastBuffTo( ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget )
    { 
        if( CharObj.IsActiveChar( effectedTarget ) == false ) {
            return null;
        }
        // In a dragon battle, any target other than an abyss boss is replaced by the first enemy
        // in the enemy list.
        if ( effectedTarget.bAbyssBoss == false && BattleMgr.IsDragonBattle() == true ) {
            effectedTarget = BattleMgr.s_Instance.m_EnemyCharList[ 0 ];
        }
        DoloreasAuto2Debuff auto1Debuff = new DoloreasAuto2Debuff( skill, buffCaster, effectedTarget );

        if( auto1Debuff.CheckDispel() ) {
            if ( EpicTales.s_Instance.stageInfo.stageType != eStageType.Abyss && EpicTales.s_Instance.stageInfo.stageType != eStageType.BossRaid )
                auto1Debuff.OnDrawBuff();

            auto1Debuff.skill = skill;
            effectedTarget.AddBuffAttr( auto1Debuff );
            effectedTarget.attackNotifyAction += auto1Debuff.DecCount;
            return auto1Debuff;
        }

        return null;
    }

    public bool DecCount( CharObj recvChar, List<CharObj> hitTargets )
    {
        count--;

        if ( count <= 0 ) {
            List< CharObj > targetList = new List< CharObj >();
            targetList.Add( effectedTarget );

            // The bonus is 20% of val[0] for each soul above two: with selectedCount 5,
            // increaseDamage is 0.6 and tempDamage becomes 1.6 × val[0].
            float increaseDamage = 0.2f * ( selectedCount - 2 );
            skill.skillinfo.tempDamage = skill.skillinfo.val[ 0 ] + skill.skillinfo.val[0] * increaseDamage;
            Caster.SetSkillHit( targetList, skill );
            GameObject.Destroy( soulVfxs[ 0 ] );
            forceDestroy = true;
            return false;
        }else {
            // After the decrement, count indexes the highest remaining soul, so souls vanish top
            // down: a hit at count 4 removes slot 3.
            GameObject.Destroy( soulVfxs[count] );
        }

        return false;
    }

    public bool CheckDispel()
    {
        if ( BuffCastChecker.IsDeniedCastDebuff( this, effectedTarget ) ) {
            return false;
        }

        return true;
    }

    public override void DeleteBuff()
    {
        effectedTarget.attackNotifyAction -= DecCount;
        base.DeleteBuff();
    }
}
