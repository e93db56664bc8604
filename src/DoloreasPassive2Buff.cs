/*
 * Self buff that raises attack as souls gather. CalcAttack adds mf_Value1 plus mf_Value2 for each
 * soul after the first. Drawing registers the buff with the target's BuffMgr and places the effect
 * for the current soulCount slot, at a height of 0.2 per soul. SoulCountInc raises the count up to
 * 4 and draws again. ClaerBluff destroys every soul effect and zeros the count without removing
 * the buff, while DeleteBuff destroys them on removal.
 */
using UnityEngine;

[System.Serializable]
class DoloreasPassive2Buff : VFXBuffAttribute, iAttackCalculate, iBuff {
    
    public int soulCount;
    float incAttackVal;
    GameObject[] soulVfxs = new GameObject[5];

    int _buffIndex = 1;

    private DoloreasPassive2Buff(ProtoSkill _skill, CharObj _caster, CharObj _attachChar)
        : base( _skill, _caster, _attachChar ) {
        incAttackVal = buffData.mf_Value1;
    }

    public static DoloreasPassive2Buff CastBuffTo( ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget ) {
        DoloreasPassive2Buff buff = new DoloreasPassive2Buff( skill, effectedTarget, buffCaster );
        if ( BuffCastChecker.IsDeniedCastBuff( buff, effectedTarget ) ) {
            return null;
        }
                
        buff.OnDrawBuff();
        effectedTarget.AddBuffAttr( buff );

        return buff;
    }

    public float CalcAttack( CharObj hitTarget, float attack )
    {
        attack += buffData.mf_Value1;
        
        // The loop starts at 1: with soulCount 3 attack gains mf_Value1 + 2 × mf_Value2, and with
        // 0 or 1 it gains only mf_Value1.
        for( int i = 1; i < soulCount; i++ ) {
            attack += buffData.mf_Value2;
        }
        
        return attack;
    }
    
    public int BuffIndex
    {
        get
        {
            return _buffIndex;
        }
    }

    override protected GameObject OnDrawBuff()
    {
        BuffMgr myBuffMgr = effectedTarget.myBuff;
        if( myBuffMgr != null ) {
            myBuffMgr.InjectNewBuff( ( iAttackCalculate )this, isDebuff );
        }

        // Each call draws one effect into slot soulCount, so slots 0 to 4 fill one per soul.
        soulVfxs[ soulCount ] = effectedTarget.CreateVFX("Skill/FX_209_Doloreas_Skill_Passive_02", 600, true );
        Fx_Rotate rotate = soulVfxs[ soulCount ].transform.GetChild(0).GetComponent< Fx_Rotate >();
        rotate.rotationSpeedY = UnityEngine.Random.Range( 10f, 20f ) * 10;
        Vector3 pos = soulVfxs[ soulCount ].transform.GetChild(0).position;
        pos.y = soulCount * 0.2f;
        soulVfxs[ soulCount ].transform.GetChild(0).position = pos;

        return soulVfxs[soulCount];
    }

    public void SoulCountInc()
    { 
        // The cap at Length - 1 keeps soulCount a valid slot index, so it is 4 at most.
        if( soulCount >= soulVfxs.Length - 1 )
            return;

        soulCount++;
        OnDrawBuff();
    }

    public void ClaerBluff()
    {
        soulCount = 0;
        for( int i = 0; i < soulVfxs.Length; i++ ) {
            GameObject.Destroy( soulVfxs[ i ] );
        }
    }

    public override void DeleteBuff()
    {
        base.DeleteBuff();

        for( int i = 0; i < soulVfxs.Length; i++ ) {
            GameObject.Destroy( soulVfxs[ i ] );
        }
    }
}
