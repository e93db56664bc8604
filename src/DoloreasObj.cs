/*
 * Character logic for Doloreas. On battle start it hooks its death handler onto living allies and
 * enemies, gives allies the party buff, then routes each skill either to a bullet shooter or to
 * direct effects. Each death of a watched non-summon feeds a self buff: the first death creates it
 * and each later death adds one soul. Auto attacks that land also cut the hit characters' max HP
 * through DoloreasPassive1Debuff, and the AUTO2 skill places DoloreasAuto2Debuff. Hooks are
 * removed when Doloreas dies. The soul buff is released at round clear, its count is reset next
 * round, and enemy hooks are then set again.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoloreasObj : CharObj {
    GameObject normalScythe;
    GameObject passiveScythe;
    /// <summary>
    /// Soul buff on this character; it stays null until the first qualifying death.
    /// </summary>
    DoloreasPassive2Buff captureBuff;
    public bool isActivatePassive = true;
    Dictionary< CharObj, DoloreasAuto2Debuff > auto1DebuffStore = new Dictionary< CharObj, DoloreasAuto2Debuff >();

    public override void Start()
    {
        base.Start();
        // Without a battle manager no death hooks, party buffs or scythe prefabs are set up.
        if(BattleMgr.s_Instance == null ) { return; }
        deadEventIdx = 2;
        SetAllyDeadEvent();
        SetEnemyDeadEvent();

        normalScythe 
            = Resources.Load< GameObject >( "Prefabs/Effect/Skill/FX_209_Doloreas_Attack" );
        passiveScythe
            = Resources.Load< GameObject >( "Prefabs/Effect/Skill/FX_209_Doloreas_Passive_Attack" );
    }

    void SetAllyDeadEvent()
    {
        List<CharObj> charObjs = GetAllyPlayerList();

        for ( int i = 0; i < charObjs.Count; i++ ) {
            CharObj partyCharObj = charObjs[i];
            if ( partyCharObj == null || partyCharObj.IsDead() == true ) { continue; }

            // Only allies other than Doloreas are watched for deaths, but the party buff below
            // also goes to Doloreas itself.
            if( baseObj.GetSkillLearned( eSkillType.PASSIVE ) &&
                !partyCharObj.Equals( this )  )  {
                partyCharObj.OnDeadEvent += ReceiveOnDeadEvent;
            }

            ProtoSkill party = baseObj.GetSkill( eSkillType.PARTY );
            // This continue only skips the party buff; the death hook above is already set by this
            // point.
            if( party == null || party.learnSkill == false ) { continue; }
            DoloreasPartyPassiveBuff
                .CastBuffTo( party, this, partyCharObj );
        }
    }

    public void SetEnemyDeadEvent()
    { 
        // Called at start and again from OnNextRoundAwake, so enemies present in a new round are
        // watched too.
        List< CharObj > charObjs = GetEnemyPlayerList();

        for ( int i = 0; i < charObjs.Count; i++ ) {
            CharObj enemyCharObj = charObjs[i];
            if ( enemyCharObj == null || enemyCharObj.IsDead() == true || enemyCharObj.Equals( this ) ) { continue; }

            if( baseObj.GetSkillLearned( eSkillType.PASSIVE ) ) {
                enemyCharObj.OnDeadEvent += ReceiveOnDeadEvent;
            }
        }
    }

    public void AttackCheck( int idx )
    { 
        ProtoSkill auto = baseObj.GetSkill( eSkillType.AUTO1 );
        // val[1] works as a percent chance: with val[1] = 30, rolls below 30 on the 0 to 100 range
        // trigger the extra auto attack, about 30% of the time.
        float rand = UnityEngine.Random.Range( 0, 100.0f );
        if( auto.skillinfo.val[1] > rand ) {
            EffectStartProcess( auto );
            PlayForceAuto1Anim();
        }
    }
   
    public override void SkillProcess( ProtoSkill skill, int iEffectIdx = 0 )
    {
        if( skill == null ) { return; }
        bool playEffect = true;

        // With a battle manager, skills that have a shooter fire bullets. Without one, AUTO2
        // places debuffs and other types hit directly, and both then fall through to
        // EffectSkillProcess at the end.
        if (BattleMgr.s_Instance != null) { 
            BulletShooter bulletShooter = null;
            if( ( shooterDic.TryGetValue( GetShooterTypeBySkill( skill ), out bulletShooter ) ) == false ) {
                playEffect = false;
            }

            // A copy, so shooters and debuff casting work on a list apart from skill.objList.
            List< CharObj > hitTarget 
                = new List< CharObj >( skill.objList );

            if( playEffect ) {
                switch ( skill.m_eSkillType ) {
                case eSkillType.ATTACK: {
                    if( hitTarget.Count > 0 ) {
                        bulletShooter.ShootBullet( ( CharObj )this, skill.targetPos, hitTarget
                            , skill, SetAttackHit );
                    }
                } break;
                case eSkillType.AUTO1: {
                    // Picks a random target within AttackDistance that is neither summoned nor
                    // dead, discarding each rejected candidate. target is not reset after a
                    // rejection, so when none qualify it still holds the last candidate examined.
                    List< CharObj > randTargets = new List< CharObj >( hitTarget );
                    CharObj target = null;
                    while ( randTargets.Count > 0 ) {
                        int randIndex = UnityEngine.Random.Range( 0, randTargets.Count );

                        target = randTargets[ randIndex ];
                        float distance = Vector3.Distance( transform.position, target.transform.position );
                        if ( ( distance <= AttackDistance ) && ( randTargets[ randIndex ].IsSummon() == false ) && ( randTargets[ randIndex ].IsDead() == false ) ) {
                            break;
                        }

                        randTargets.Remove( target );
                    }

                    // target stays null only when hitTarget was empty, and in that case processing
                    // ends here.
                    if( target == null ) {
                        if ( hitTarget.Count == 0 )
                            return;

                        target = hitTarget[ 0 ];
                    }

                    bulletShooter.ShootBullet( this, target.transform.position, hitTarget
                        , skill, SetAuto1AttackHit );
                } break;
                case eSkillType.FINAL: {
                    bulletShooter.positioningType = eBulletInitPositionType.WorldBase;
                    // The aim point is the camera's x at ground level, just in front of targetPos
                    // on z.
                    Vector3 theirCenter = new Vector3( BattleMgr.s_Instance.cameraPos.x, 0, targetPos.z - 0.2f );
                    bulletShooter.InjectAvailable = true;

                    if ( EpicTales.s_Instance.stageInfo.stageType != eStageType.Abyss ) {
                        if ( IsPlayer() ) {
                            // The player side sweeps from 10 units left of that point to 10 units
                            // right; the enemy side below sweeps the other way.
                            Vector3 myCenter = theirCenter + Vector3.right * -10;
                            Vector3 initPoint = theirCenter + Vector3.right * 10;
                            bulletShooter.startWorldPosition = myCenter;
                            bulletShooter.ShootBullet( ( CharObj )this, initPoint, hitTarget
                            , skill, SetSkillHit );
                        }
                        else {
                            Vector3 myCenter = theirCenter + Vector3.right * 10;
                            Vector3 initPoint = theirCenter + Vector3.right * -10;
                            bulletShooter.startWorldPosition = myCenter;
                            bulletShooter.ShootBullet( ( CharObj )this, initPoint, hitTarget
                            , skill, SetSkillHit );
                        }
                    }
                    else {
                        // In Abyss stages only a player-side Doloreas fires, along its own forward
                        // axis from 10 units behind to 10 units ahead.
                        if ( IsPlayer() ) {
                            Vector3 myCenter = transform.position + transform.forward * -10;
                            Vector3 theirCenter2 = transform.position + transform.forward * 10;
                            bulletShooter.startWorldPosition = myCenter;
                            bulletShooter.ShootBullet( ( CharObj )this, theirCenter2, hitTarget
                                , skill, SetSkillHit );
                        }
                    }
                } break;
                }
            } else {
                switch( skill.m_eSkillType ) {
                case eSkillType.AUTO2: {
                    for( int i = 0; i < hitTarget.Count; i++ ) {
                        if( CharObj.IsActiveChar( hitTarget[i] ) == false )
                            continue;

                        // CastBuffTo sends non-abyss-boss targets in a dragon battle to the first
                        // enemy, so the loop stops after one cast there.
                        DoloreasAuto2Debuff
                            .CastBuffTo( skill, this, hitTarget[i] );
                        if( hitTarget[ i ].bAbyssBoss == false && BattleMgr.IsDragonBattle() == true ) {
                            break;
                        }
                    }
                } break;
                default: {
                    SetSkillHit( hitTarget, skill );
                } break;
                }
            }
        }
        else {
            // Viewer path: only ATTACK and FINAL map to shooters. Any other type looks up None,
            // and playEffect turns false if no shooter is stored for it.
            eShooterType bType = eShooterType.None;
            switch ( skill.m_eSkillType ) {
            case eSkillType.ATTACK: {
                bType = eShooterType.Attack;
            } break;
            case eSkillType.FINAL:
                bType = eShooterType.Final;
                break;
            }

            BulletShooter bulletShooter = null;
            if( ( shooterDic.TryGetValue( bType, out bulletShooter ) ) == true ) {
                bulletShooter.ShootBulletInViewer( this, null );
            }
            else {
                playEffect = false;
            }
        }

        if( playEffect == false ) {
            if( skill == null ) { return; }
            EffectSkillProcess( skill, iEffectIdx );
        }
    }

    bool ReceiveOnDeadEvent( CharObj recvChar )
    {
        // Acts only when the watched character is dead and Doloreas is alive, and ignores summons.
        // The first death creates the soul buff; later deaths add a soul while soulCount is below
        // 4, the buff's own cap.
        if ( recvChar.IsDead() && !IsDead() ) {
            if ( recvChar.IsSummon() ) { return EVENT_NON_BLOCK; }
            ProtoSkill passive = baseObj.GetSkill( eSkillType.PASSIVE );
            if( passive != null && passive.learnSkill ) {
                if( captureBuff == null ) {
                    captureBuff = DoloreasPassive2Buff
                    .CastBuffTo( passive, this, this );
                }
                else if( captureBuff.soulCount < 4 ) {
                    captureBuff.SoulCountInc();
                }
            }
        }
        return EVENT_NON_BLOCK ;
    }

    public bool SetAuto1AttackHit( List< CharObj > enemyList, ProtoSkill skill )
    {
        // The Passive1 debuff follows only when SetAttackHit reports a hit, and goes to each hit
        // character that is still active.
        bool isHit = SetAttackHit( enemyList, skill );
        if( isHit == true ) {
            ProtoSkill passive = baseObj.GetSkill( eSkillType.PASSIVE );
            for( int i = 0; i < enemyList.Count; i++ ) {
                CharObj hitChar = enemyList[ i ];
                if( CharObj.IsActiveChar( hitChar ) == false ) { continue; }
                DoloreasPassive1Debuff
                    .CastBuffTo( passive, this, hitChar );
            }
        }
        return isHit;
    }

    public override bool SetDead(bool notifyAction = true)
    {
        bool isDead = base.SetDead( notifyAction );

        // On death, the handler is removed from living others; characters already dead are skipped
        // by both loops.
        if( isDead == true )
        {
            List<CharObj> charObjs1 = GetAllyPlayerList();
            List<CharObj> charObjs2 = GetEnemyPlayerList();

            for ( int i = 0; i < charObjs1.Count; i++ ) {
                CharObj allyCharObj = charObjs1[i];
                if ( allyCharObj == null || allyCharObj.IsDead() == true || allyCharObj.Equals( this ) ) { continue; }

                allyCharObj.OnDeadEvent -= ReceiveOnDeadEvent;
            }

            for ( int i = 0; i < charObjs2.Count; i++ ) { 
                CharObj enemyCharObj = charObjs2[i];
                if ( enemyCharObj == null || enemyCharObj.IsDead() == true || enemyCharObj.Equals( this ) ) { continue; }

                enemyCharObj.OnDeadEvent -= ReceiveOnDeadEvent;
            }
        } else if( captureBuff != null ) {
            captureBuff.ClaerBluff();
        }

        return isDead;
    }
    
    public override void RoundClear( bool gameEnd )
    {
        base.RoundClear( gameEnd );

        // The buff is released but the reference is kept, so later deaths call SoulCountInc on it
        // instead of casting a new buff.
        if( captureBuff != null )
            captureBuff.ReleaseBuff();
    }

    public override void OnNextRoundAwake()
    {
        base.OnNextRoundAwake();

        // Each round starts with zero souls, then the new round's enemies are watched.
        if( captureBuff != null ) {
            captureBuff.soulCount = 0;
        }

        SetEnemyDeadEvent();
    }
}
