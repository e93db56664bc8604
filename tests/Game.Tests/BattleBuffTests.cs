/*
 * Each test starts a fresh battle with GameWorld.StartBattle and spawns fighters by hero id and
 * level, where a third argument of false puts the fighter on the other side from the caster. Buffs
 * are cast either through an OnAttackController rider or by calling a buff's CastBuffTo or
 * AddBuffAttr directly. Time is advanced only through GameWorld.TickBuffs on a single carrier with
 * an explicit number of seconds, so each duration check is a sum of those ticks. Results are read
 * back from buffAttrList, Hp, AttackDelay and the carrier's flags.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle buff framework on fighters spawned from the hero prefabs: crowd control (level roll,
/// duration, replacement), damage over time, shields, party buffs and race matchups.
/// </summary>
public class BattleBuffTests : GameTest
{
    /// <summary>
    /// The race comments matter: the party-buff and race-circle tests depend on these heroes being
    /// of these races.
    /// </summary>
    const int Elin = 14001;     // Human
    const int Garrow = 15001;   // Devil
    const int Torgan = 14015;   // Beast
    const int Sena = 14021;     // Spirit

    /// <summary>
    /// Each call adds another OnAttackController to the attacker. Percent 100 makes the rider
    /// always fire, so the only chance left in a stun is the level-against-resistance roll.
    /// </summary>
    static OnAttackController Rider(CharObj attacker, BasicCCType type, float seconds)
    {
        OnAttackController rider = attacker.gameObject.AddComponent<OnAttackController>();
        rider.ccType = type;
        rider.percent = 100f;
        rider.durationTime = seconds;
        return rider;
    }

    /// <summary>
    /// Counts by runtime type with `is`, so subclasses are counted too; a LaterShield would count
    /// as a ShieldAttr.
    /// </summary>
    static int Count<T>(CharObj fighter) where T : iBuffAttribute
    {
        return fighter.buffAttrList.Count(b => b is T);
    }

    [Fact]
    public void StunLandsByLevelAgainstResistanceAndHoldsForItsTime()
    {
        GameWorld.StartBattle();
        CharObj strong = GameWorld.Spawn(Elin, 30);
        CharObj target = GameWorld.Spawn(Garrow, 10, false);
        // At level 10 the target's effect resistance level is 10, the same as its level; a
        // level-30 stun is therefore at or above it.
        Assert.Equal(10f, target.effectResistLevel);

        // A level at or above the resistance always lands; the carrier is stunned until the time runs out.
        Rider(strong, BasicCCType.Stun, 2f).SetEffect(strong, target);
        Assert.Equal(1, Count<StunAttr>(target));
        Assert.True(target.bStunMotion);
        // After 1 s the 2 s stun still holds; four more ticks make 5 s, well past its end.
        GameWorld.TickBuffs(target, 1f);
        Assert.True(target.bStunMotion);
        for (int i = 0; i < 4; i++)
            GameWorld.TickBuffs(target, 1f);
        Assert.False(target.bStunMotion);
        Assert.Equal(0, Count<StunAttr>(target));

        // Far below the resistance it lands only now and then (resist 200, level 1: about 17%).
        CharObj weak = GameWorld.Spawn(Torgan, 1);
        CharObj tough = GameWorld.Spawn(Sena, 250, false);
        // Level 250 is capped at MAX_RESIST_LEVEL.
        Assert.Equal(CharObj.MAX_RESIST_LEVEL, tough.effectResistLevel);
        OnAttackController rider = Rider(weak, BasicCCType.Stun, 2f);
        const int tries = 300;
        // No TickBuffs runs between tries, so stuns replaced by newer ones stay on the list, and
        // the count equals the number that landed.
        for (int i = 0; i < tries; i++)
            rider.SetEffect(weak, tough);
        int landed = Count<StunAttr>(tough);
        // The bound of 1 to 120 (40% of 300) leaves a wide margin around the roughly 51 expected,
        // so chance alone rarely fails the test.
        Assert.InRange(landed, 1, tries * 40 / 100);
    }

    [Fact]
    public void NewerStunReplacesTheOlderWithoutFreeingTheCarrier()
    {
        GameWorld.StartBattle();
        CharObj attacker = GameWorld.Spawn(Elin, 30);
        CharObj target = GameWorld.Spawn(Garrow, 10, false);
        OnAttackController rider = Rider(attacker, BasicCCType.Stun, 3f);
        int freed = 0;
        // Counts each crowd-control release the carrier reports.
        target.releaseCCNotifyAction += c => { freed++; return true; };

        rider.SetEffect(attacker, target);
        GameWorld.TickBuffs(target, 1f);
        // Single also proves that exactly one stun is on the carrier after the first cast.
        StunAttr first = (StunAttr)target.buffAttrList.Single(b => b is StunAttr);

        rider.SetEffect(attacker, target);
        // The older stun stops counting as effected at once, but it leaves the list only on the
        // next tick.
        Assert.False(first.IsEffected);
        Assert.True(target.bStunMotion);
        GameWorld.TickBuffs(target, 0.1f);
        Assert.Equal(1, Count<StunAttr>(target));
        Assert.DoesNotContain(first, target.buffAttrList);
        Assert.True(target.bStunMotion);
        // Swapping one stun for another never releases the carrier, so no release is reported.
        Assert.Equal(0, freed);

        // The newer one runs its full 3 s from its own start, then lets go.
        GameWorld.TickBuffs(target, 2.5f);
        Assert.True(target.bStunMotion);
        for (int i = 0; i < 3; i++)
            GameWorld.TickBuffs(target, 1f);
        Assert.False(target.bStunMotion);
        Assert.Equal(1, freed);
        Assert.Equal(0, Count<StunAttr>(target));
    }

    [Fact]
    public void StunIsRefusedToInvincibleAndDeadCarriers()
    {
        GameWorld.StartBattle();
        CharObj attacker = GameWorld.Spawn(Elin, 30);
        CharObj target = GameWorld.Spawn(Garrow, 10, false);
        OnAttackController rider = Rider(attacker, BasicCCType.Stun, 3f);

        // An invincible carrier gets no stun at all; the stun motion is not started either.
        target.invincible = true;
        rider.SetEffect(attacker, target);
        Assert.Equal(0, Count<StunAttr>(target));
        Assert.False(target.bStunMotion);

        target.invincible = false;
        // With Hp at zero the carrier counts as dead, and the stun is refused as well.
        target.Hp = 0f;
        rider.SetEffect(attacker, target);
        Assert.Equal(0, Count<StunAttr>(target));
    }

    [Fact]
    public void RespawnInvincibilityTakesNoDamageForSixSeconds()
    {
        GameWorld.StartBattle();
        CharObj supporter = GameWorld.Spawn(Sena, 1);
        // The caster is null here; the carrier is both the source and the target of the hit check.
        RespawnInvicibleBuff.CastBuffTo(null, supporter);   // as BattleMgr hands it to a called-in hero
        // A 50-point physical hit is reduced to 0 while the buff holds.
        Assert.Equal(0f, supporter.buffAttrList.OfType<RespawnInvicibleBuff>().Single().CalcPhysicalAttackedkBy(supporter, 50f));

        // At 5 s the buff is still on and at 8 s it is gone, so its end falls in between.
        for (int i = 0; i < 5; i++)
            GameWorld.TickBuffs(supporter, 1f);
        Assert.Equal(1, Count<RespawnInvicibleBuff>(supporter));
        for (int i = 0; i < 3; i++)
            GameWorld.TickBuffs(supporter, 1f);
        Assert.Equal(0, Count<RespawnInvicibleBuff>(supporter));
    }

    [Fact]
    public void BleedingTicksEverySecondThenEnds()
    {
        GameWorld.StartBattle();
        CharObj attacker = GameWorld.Spawn(Elin, 20);
        CharObj target = GameWorld.Spawn(Garrow, 10, false);
        float full = target.Hp;

        Rider(attacker, BasicCCType.Bleeding, 3f).SetEffect(attacker, target);
        Assert.Equal(1, target.buffAttrList.Count(b => b is DoTAttr));

        // No damage at 0.5 s; the first tick comes at 1 s, and 1.5 s brings nothing new.
        GameWorld.TickBuffs(target, 0.5f);
        Assert.Equal(full, target.Hp);
        GameWorld.TickBuffs(target, 0.5f);
        float tick = full - target.Hp;
        Assert.True(tick > 0f);
        GameWorld.TickBuffs(target, 0.5f);
        Assert.Equal(full - tick, target.Hp);
        GameWorld.TickBuffs(target, 0.5f);
        // Later Hp checks compare at precision 0, which allows for float rounding as ticks add up.
        Assert.Equal(full - 2 * tick, target.Hp, 0);

        // Three ticks in the 3 s (+0.2 s) it lasts, then it leaves the carrier.
        for (int i = 0; i < 8; i++)
            GameWorld.TickBuffs(target, 0.5f);
        Assert.Equal(full - 3 * tick, target.Hp, 0);
        Assert.Equal(0, target.buffAttrList.Count(b => b is DoTAttr));
    }

    [Fact]
    public void GraylordShockSlowsAttacksOnlyWhileItLasts()
    {
        GameWorld.StartBattle();
        CharObj caster = GameWorld.Spawn(Elin, 20);
        CharObj target = GameWorld.Spawn(Garrow, 10, false);
        // The caster's AUTO1 skill is passed to each shock as its source skill.
        ProtoSkill skill = caster.baseObj.GetSkill(eSkillType.AUTO1);
        float delay = target.AttackDelay;

        // Two hits in a row: each shock slows by 0.5 s, and each gives it back when it ends.
        Assert.NotNull(GraylordObj.GraylordShock.CastBuffTo(skill, caster, target));
        Assert.NotNull(GraylordObj.GraylordShock.CastBuffTo(skill, caster, target));
        // Shocks stack rather than replace each other: two casts add 2 × 0.5 = 1 s to the target's
        // AttackDelay.
        Assert.Equal(delay + 1f, target.AttackDelay, 3);
        // The 60-tick cap (30 s) stops the loop even if a shock never ends.
        for (int i = 0; i < 60 && target.buffAttrList.Any(b => b is GraylordObj.GraylordShock); i++)
            GameWorld.TickBuffs(target, 0.5f);
        Assert.Equal(0, Count<GraylordObj.GraylordShock>(target));
        Assert.Equal(delay, target.AttackDelay, 3);

        // A shock that does not land does not slow.
        target.IsReviveTarget = true;
        Assert.Null(GraylordObj.GraylordShock.CastBuffTo(skill, caster, target));
        Assert.Equal(delay, target.AttackDelay, 3);
    }

    [Fact]
    public void ShieldAbsorbsItsShareOfEachHitUntilUsedUp()
    {
        GameWorld.StartBattle();
        CharObj attacker = GameWorld.Spawn(Elin, 20);
        CharObj target = GameWorld.Spawn(Garrow, 20, false);
        float full = target.Hp;

        // DamageDecRatio 50 lets the shield take half of each hit, up to what it has left. Over
        // the three hits the carrier loses 40 + 140 + 50 = 230.
        ShieldAttr shield = new ShieldAttr(null, attacker, target) { shieldAmount = 100f, DamageDecRatio = 50f };
        Assert.True(shield.IsEffected(target));
        target.AddBuffAttr(shield);

        target.AddHp(attacker, -80f);               // 40 absorbed
        Assert.Equal(full - 40f, target.Hp);
        Assert.Equal(60f, shield.shieldAmount);
        target.AddHp(attacker, -200f);              // 100 wanted, 60 left: the shield breaks
        Assert.Equal(full - 40f - 140f, target.Hp);
        Assert.False(((iBuffAttribute)shield).IsEffected);
        target.AddHp(attacker, -50f);               // nothing left to absorb
        Assert.Equal(full - 230f, target.Hp);

        // A new shield of the same kind takes the place of the one still on the carrier.
        ShieldAttr second = new ShieldAttr(null, attacker, target) { shieldAmount = 100f };
        Assert.True(second.IsEffected(target));
        target.AddBuffAttr(second);
        ShieldAttr third = new ShieldAttr(null, attacker, target) { shieldAmount = 10f };
        Assert.True(third.IsEffected(target));
        target.AddBuffAttr(third);
        Assert.False(((iBuffAttribute)second).IsEffected);
        target.AddHp(attacker, -30f);               // only the 10 of the newest shield
        Assert.Equal(full - 250f, target.Hp);
    }

    /// <summary>
    /// Differs from ShieldAttr only by _index = 1; with it, the two shields stay on the carrier
    /// together rather than the newer one replacing the older.
    /// </summary>
    class LaterShield : ShieldAttr
    {
        public LaterShield(CharObj caster, CharObj target) : base(null, caster, target) { _index = 1; }
    }

    [Fact]
    public void HitLargerThanTheFirstShieldGoesOnToTheNextShield()
    {
        GameWorld.StartBattle();
        CharObj attacker = GameWorld.Spawn(Elin, 20);
        CharObj target = GameWorld.Spawn(Garrow, 20, false);
        float full = target.Hp;

        ShieldAttr first = new ShieldAttr(null, attacker, target) { shieldAmount = 10f };
        Assert.True(first.IsEffected(target));
        target.AddBuffAttr(first);
        LaterShield next = new LaterShield(attacker, target) { shieldAmount = 100f };
        Assert.True(next.IsEffected(target));
        target.AddBuffAttr(next);

        target.AddHp(attacker, -50f);               // 10 from the first shield, the other 40 from the next
        Assert.Equal(full, target.Hp);
        // The first shield is used up and the 40 left over come out of the next one, 100 − 40 =
        // 60, so Hp is untouched.
        Assert.Equal(60f, next.shieldAmount);
    }

    [Fact]
    public void RacePartyBuffReachesOnlyItsRaceAndKeepsTheStrongest()
    {
        GameWorld.StartBattle();
        CharObj leader = GameWorld.Spawn(Elin, 20);
        // A second human hero, so the race-limited buff has a target of its own race.
        CharObj human = GameWorld.Spawn(14011, 20);
        CharObj devil = GameWorld.Spawn(Garrow, 20);

        // The skill's value 30 becomes the human's fResistByParty, while the devil gets nothing
        // and CastBuffTo returns null.
        Assert.NotNull(VanDarkPartyBUff.CastBuffTo(PartySkill(30f), leader, human));
        Assert.Equal(30f, human.fResistByParty);
        Assert.Null(VanDarkPartyBUff.CastBuffTo(PartySkill(30f), leader, devil));
        Assert.Equal(0f, devil.fResistByParty);

        // Party buffs on one stat do not add up: a weaker one changes nothing, a stronger one replaces.
        Assert.Null(VanDarkPartyBUff.CastBuffTo(PartySkill(20f), leader, human));
        Assert.Equal(30f, human.fResistByParty);
        Assert.NotNull(VanDarkPartyBUff.CastBuffTo(PartySkill(45f), leader, human));
        Assert.Equal(45f, human.fResistByParty);
    }

    /// <summary>
    /// val[0] of the skill info carries the buff strength; the tests read it back as
    /// fResistByParty.
    /// </summary>
    static ProtoSkill PartySkill(float value)
    {
        ProtoSkill skill = new ProtoSkill(Elin, 4);
        skill.skillinfo = new ProtoSkillInfo();
        skill.skillinfo.val[0] = value;
        return skill;
    }

    [Fact]
    public void RaceCircleRaisesAndLowersAttack()
    {
        GameWorld.StartBattle();
        CharObj human = GameWorld.Spawn(Elin, 10);
        CharObj devil = GameWorld.Spawn(Garrow, 10, false);
        CharObj spirit = GameWorld.Spawn(Sena, 10, false);
        CharObj beast = GameWorld.Spawn(Torgan, 10, false);
        // CalcAttack returns the attack change for a base of 100: +20 against a devil, −20 against
        // a beast and 0 against a spirit.
        HumanRelation.CastBuffTo(human);

        Assert.Equal(20f, human.raceRelation.CalcAttack(devil, 100f), 3);
        Assert.Equal(-20f, human.raceRelation.CalcAttack(beast, 100f), 3);
        Assert.Equal(0f, human.raceRelation.CalcAttack(spirit, 100f), 3);
        // GetSuperiority is asked directly by race, without spawned fighters, and the matchup
        // reads one way for each side.
        Assert.Equal(eSuperiorityType.Superiority, RaceRelations.GetSuperiority(eHeroRace.Devil, eHeroRace.Spirit));
        Assert.Equal(eSuperiorityType.Inferiority, RaceRelations.GetSuperiority(eHeroRace.Spirit, eHeroRace.Devil));
    }
}
