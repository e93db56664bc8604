/// <summary>
/// Party buff that Doloreas gives allies: CastBuffTo returns the new buff only when
/// CompareAfterApply, given the target's fAttackByParty by reference, returns true, and null
/// otherwise.
/// </summary>
[System.Serializable]
class DoloreasPartyPassiveBuff : DevilTypePartyBuff {
    private DoloreasPartyPassiveBuff( ProtoSkill _skill, CharObj _caster, CharObj _attachChar )
        : base( _skill, _caster, _attachChar ) {
    }
    public static DoloreasPartyPassiveBuff CastBuffTo( ProtoSkill skill
        , CharObj buffCaster, CharObj effectedTarget ) {

        DoloreasPartyPassiveBuff attackUpBuff
            = new DoloreasPartyPassiveBuff( skill, buffCaster, effectedTarget );

        if( attackUpBuff.CompareAfterApply( skill, effectedTarget, ref effectedTarget.fAttackByParty ) ) {
            return attackUpBuff;
        }

        return null;
    }
}
