/*
 * Permanent debuff that lowers the target's max HP by the skill's val[0] and clamps current HP to
 * the new maximum. CastBuffTo undoes both changes if the cast is denied. RemoveBuff gives the max
 * HP back before release.
 */
using UnityEngine;

[System.Serializable]
class DoloreasPassive1Debuff : VFXBuffAttribute, iDebuff {
    float loseMaxHp;

    int _index = 1;

    protected DoloreasPassive1Debuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar)
        : base( _skill, _caster, _attacedChar ) {
        if( _skill.effectPlayer.BuffEffGroup0 != null 
            && _skill.effectPlayer.BuffEffGroup0.Length > 0 ) {
            VfxResource = _skill.effectPlayer.BuffEffGroup0[ 0 ].preResource;
        } else {
            VFXPath = "Skill/FX_209_Doloreas_Skill_Passive";
        }
        vfxLifeTime = 5;
        isPermanent = true;
        loseMaxHp = _skill.skillinfo.val[0];
        // Max HP is reduced in the constructor, before CheckDispel runs, so CastBuffTo gives it
        // back when the debuff is denied.
        effectedTarget.MaxHp = effectedTarget.MaxHp - loseMaxHp;
        if( effectedTarget.Hp > effectedTarget.MaxHp ) {
            effectedTarget.Hp = effectedTarget.MaxHp;
        }
    }
    
    public int buffIndex {
        get {
            return _index;
        }
    }

    public static DoloreasPassive1Debuff CastBuffTo( ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget )
    { 
        if( effectedTarget == null || effectedTarget.IsDead() == true ) {
            return null;
        }

        // HP is saved before the constructor clamps it. With MaxHp 1000, Hp 980 and val[0] 50, the
        // constructor leaves 950 and 950, and a denied cast restores 1000 and 980.
        var prevHp = effectedTarget.Hp;
        DoloreasPassive1Debuff auto1Debuff = new DoloreasPassive1Debuff( skill, buffCaster, effectedTarget );

        if( auto1Debuff.CheckDispel() ) {
            auto1Debuff.OnDrawBuff();
            effectedTarget.AddBuffAttr( auto1Debuff );
            return auto1Debuff;
        }

        effectedTarget.MaxHp += auto1Debuff.loseMaxHp;
        effectedTarget.Hp = prevHp;
        return null;
    }

    public void RemoveBuff()
    {
        // Only max HP is given back; current HP stays where it is.
        effectedTarget.MaxHp += loseMaxHp;
        ReleaseBuff();
    }

    public bool CheckDispel()
    {
        if ( BuffCastChecker.IsDeniedCastDebuff( this, effectedTarget ) ) {
            return false;
        }

        return true;
    }
}
