/*
 * Holds one battle character's stats, status flags, cached bone transforms and notification
 * delegates, and applies every HP and mana change to it. AddHp, AddDotHp and the StealHp overloads
 * scale damage for tutorial and bGStar modes, clamp HP to zero and MaxHp, and return the amount
 * actually applied, which can be less than the amount requested. DrawHud shows that change as
 * floating text. AddMana keeps each positive gain inside a band that depends on MaxManaPoint, and
 * MaxManaPoint grows with baseObj's hero level. The model, head, spine and center transforms are
 * each looked up by name the first time they are needed and then cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class CharObj : MonoBehaviour
{
	protected const string FindEffectPlayer = "FindEffectPlayer";

	public int mulPoint = 1;

	public string aniPath = string.Empty;

	public float fViewScale = 1f;

	protected static bool EVENT_BLOCK = true;

	protected static bool EVENT_NON_BLOCK = false;

	public List<BuffData> BuffDataList = new List<BuffData>();

	public List<iBuffAttribute> buffAttrList = new List<iBuffAttribute>();

	public Dictionary<eShooterType, BulletShooter> shooterDic = new Dictionary<eShooterType, BulletShooter>();

	public bool isSpawn = true;

	private float m_fSearchTime = 0.2f;

	private float m_fmoveSpeed = 3.5f;

	public bool bDummyMon;

	public bool bAbyssBoss;

	public bool bFriendHero;

	private bool _pointMon;

	public GameObject billboardEff;

	public int finalAniNum;

	private AnimState topAnimState = AnimState.none;

	private AnimState tempAnimState = AnimState.none;

	private AnimState skillAnimState = AnimState.none;

	/// <summary>
	/// Upper bound of the clamp in effectResistLevel.
	/// </summary>
	public static float MAX_RESIST_LEVEL = 200f;

	public float fViewYPoint;

	public float fTutoYPoint;

	public int m_iVnum;

	public CharObj m_MainTarget;

	public CharObj m_MarkTarget;

	public CharObj ownerObj;

	public bool bSummon;

	public float animDeplayRatio = 1f;

	public List<CharObj> summonList = new List<CharObj>();

	public Vector3 targetPos = Vector3.zero;

	public List<string> animNameList;

	public List<CharObj> finalTargetList = new List<CharObj>();

	/// <summary>
	/// StealHp grants the attacker hit mana only while IsExecute returns true, then blocks the
	/// token with SetBolckToken.
	/// </summary>
	public ContextChangeToken skillSideEffectsToken = new ContextChangeToken();

	public MyStateSkillDic m_MyStateSkillDic = new MyStateSkillDic();

	public HudMgr myHud;

	public BuffMgr myBuff;

	public BaseObj baseObj;

	public sHeroInfo Heroinfo;

	protected Transform shakeTrans;

	private Transform modelTransform;

	protected Transform shadowTrans;

	protected Transform shadowTrans2;

	public bool m_bCriticalMotion;

	public bool m_bUsingAttack;

	public bool m_bUsingSkill;

	public bool mb_UsingUserSkill;

	public bool m_bStateStop;

	public bool m_bShowEffect;

	public bool m_bHighlight;

	public bool m_bAttackCancel;

	protected float m_fAttackRandomDelayTime;

	private FSMMgr m_FSMMgr;

	private AnimState baseAnimState;

	public RuntimeAnimAdder anim;

	protected float m_fPlayAniTime;

	private float _fPlayAniTime;

	/// <summary>
	/// Indexed by baseObj.GetSkillIndex; IsMaxMana reads the FINAL skill's slot.
	/// </summary>
	public float[] skillCoolTime;

	protected Transform myTransform;

	private Renderer[] myRenderer;

	private SkinnedMeshRenderer[] mySkinnedMeshRenderer;

	private Base_AI ai_obj;

	public float fAddHp;

	public float fAddResist;

	public float fAddBeastResist;

	public float fAddMana;

	public float fAddMaxHp;

	public float fAddAttackSpeed;

	public RaceRelations raceRelation;

	public float fAttackByParty;

	public float fHitByParty;

	public float fAbilityByParty;

	public float fArmorByParty;

	public float fResistByParty;

	public float fIncMaxHpByParty;

	public float fIncHpRecoverByParty;

	public float fIncManaRecoverByParty;

	public float fResistReductionByParty;

	public float fArmorPenetrationByParty;

	public float fDodgeByParty;

	public float fSilenceResistByParty;

	public float fSubAttackByParty;

	public float fCriticalChanceByParty;

	public float fAttackByTokko;

	public float fAttackDecByTokko;

	public float fArmorByTokko;

	public float fManaGainIncByTokko;

	public float fPointByTokko;

	public float fIncCriticalDmgPer;

	public float fManaDecPerDec;

	public float fHpHealInc;

	public float fHealAmountChange;

	public float fAddHpSteal;

	public bool bWeakCritical;

	public float fSilenceTime;

	public bool bStopMotion;

	public bool bStunMotion;

	public bool bSleepMotion;

	public bool isTornado;

	public bool isVineRestriction;

	public bool isCaptivate;

	public bool isFreeze;

	public bool isOnHealDisturb;

	public bool isStandPosition;

	public bool bForcedCritical;

	private float fCcRecoverTime;

	private float fStunAniTime;

	private float fParalyzeTime;

	private float fFreezeTime;

	private float fSleepTime;

	private float _effectResistLevel;

	/// <summary>
	/// Both this public field and the AddedEffectResistLevel property write the same value.
	/// </summary>
	public float _addedEffectResistLevel;

	public float HpStealResistPer;

	public float fGoodDelResistPer;

	public float reviveDisturbPer;

	public float criticalResistPer;

	public bool isSummonAni;

	public float fDevilFromEffectResistPer;

	public bool bSelfPassive;

	public float fSelfPassiveTime;

	public bool guardUpBuff;

	public bool glaurungFinal;

	public bool bEmilyPossesion;

	public float fAddAttackDistance;

	public bool yuiHide;

	public bool invincible;

	public float straussHp;

	public SummonData summonData;

	public int m_iEffectIdx;

	public int m_iSkillIdx;

	public ParticleSystem runParticleSystem;

	public GameObject normalObj;

	public GameObject line1Obj;

	public GameObject changeObj;

	public GameObject line2Obj;

	public GameObject chasePoint1;

	public GameObject chasePoint2;

	public float maxRatio;

	public int iAbyssTouchGage;

	public int iAbyssInitTouchGage;

	public int iAbyssAtkCnt;

	public bool bTutoSkill;

	private HeroActivityRecord _activityRecord;

	protected ActionNotifyEventBasic deadNotifyAction;

	protected ActionNotifyEvent finishNotifyAction;

	public ActionNotifyEvent attackNotifyAction;

	public ActionNotifyEvent auto1NotifyAction;

	public ActionNotifyEvent auto2NotifyAction;

	public ActionNotifyEvent auto3NotifyAction;

	public ActionNotifyEvent hitNotifyAction;

	public ActionNotifyEvent2 realAttackNotifyAction;

	public ActionNotifyEventSteal straussNotifyAciton;

	public ActionNotifyEventSetBuff setOnBuffNotifyAction;

	public ActionNotifyEventBasic releaseCCNotifyAction;

	public ActionNotifyEvent hitOnFinalSkillNotifyAction;

	protected short deadEventIdx;

	public float _Hp;

	private bool isManaAuraEnable;

	private bool isForcedMove;

	private float _ManaPoint;

	private float _AttackDistance;

	private float _AttackDelay;

	private float _AttackSpeed;

	private float _Sight;

	public bool hasOnCritical;

	private List<Material> outlineShadingMaterial;

	/// <summary>
	/// _MaxManaPoint is a per-level base. MaxManaPoint multiplies it by the hero level, so 100 at
	/// level 5 gives 500.
	/// </summary>
	private float _MaxHp = 100f;

	private float _MaxManaPoint = 100f;

	public Vector3 originScale = Vector3.one;

	public bool bRootBone = true;

	private bool wasDisabled = true;

	private OnTrailController trailController;

	public Transform hudPoint;

	[SerializeField]
	private Transform _headBone;

	private Transform _spineBone;

	[SerializeField]
	private Transform centerDummyLink;

	public Transform NuluHealPoint;

	public SoundPlayer m_SoundPlayer;

	public bool IsInitDone;

	public GameObject charRing;

	private SimpleAgent agent;

	private NavMeshObstacle obstacle;

	private bool applyPartyBuffStatus;

	public bool IsReviveTarget;

	/// <summary>
	/// Lowest HP recorded by StealHp. Damage that takes HP below this floor counts fully toward the
	/// victim's mana gain, and damage above it counts half.
	/// </summary>
	private float recordMinHp;

	public bool bDamageMinimun;

	public bool isActiveRolandLeader;

	private bool isDeportation;

	public bool bFinalForce;

	private IEnumerator followMoveUpdate;

	protected bool bAttack;

	public List<CharObj> targetList = new List<CharObj>();

	private float fShakeTime;

	protected short reviveCount;

	public float fTotemHealTime;

	public float ogongLeftTime;

	public float incManaGainVal;

	private GameObject _reflectVfx;

	private float tempTickness;

	protected float dragonHabitRatio = 5f;

	private OnAttackController basicAttackCC;

	/// <summary>
	/// A handler whose target is a DamerosObj is put at the front of the invocation list, so it
	/// runs before the existing handlers. Any other handler is added at the end.
	/// </summary>
	public event ActionNotifyEvent OnFinalSkillEvent
	{
		add
		{
			finishNotifyAction = (value.Target is DamerosObj) ? ((ActionNotifyEvent)Delegate.Combine(value, finishNotifyAction)) : (finishNotifyAction + value);
		}
		remove
		{
			finishNotifyAction -= value;
		}
	}

	/// <summary>
	/// One subscription attaches the handler to all five attack and finish delegates. Remove
	/// detaches it from all five, so the same delegate instance must be passed to both.
	/// </summary>
	public event ActionNotifyEvent OnAllAttackEvent
	{
		add
		{
			attackNotifyAction = (ActionNotifyEvent)Delegate.Combine(attackNotifyAction, value);
			auto1NotifyAction = (ActionNotifyEvent)Delegate.Combine(auto1NotifyAction, value);
			auto2NotifyAction = (ActionNotifyEvent)Delegate.Combine(auto2NotifyAction, value);
			auto3NotifyAction = (ActionNotifyEvent)Delegate.Combine(auto3NotifyAction, value);
			finishNotifyAction = (ActionNotifyEvent)Delegate.Combine(finishNotifyAction, value);
		}
		remove
		{
			attackNotifyAction = (ActionNotifyEvent)Delegate.Remove(attackNotifyAction, value);
			auto1NotifyAction = (ActionNotifyEvent)Delegate.Remove(auto1NotifyAction, value);
			auto2NotifyAction = (ActionNotifyEvent)Delegate.Remove(auto2NotifyAction, value);
			auto3NotifyAction = (ActionNotifyEvent)Delegate.Remove(auto3NotifyAction, value);
			finishNotifyAction = (ActionNotifyEvent)Delegate.Remove(finishNotifyAction, value);
		}
	}

	public event ActionNotifyEventBasic OnDeadEvent
	{
		add
		{
			deadNotifyAction = (ActionNotifyEventBasic)Delegate.Combine(deadNotifyAction, value);
		}
		remove
		{
			deadNotifyAction = (ActionNotifyEventBasic)Delegate.Remove(deadNotifyAction, value);
		}
	}

	public bool bPointMon
	{
		get
		{
			return _pointMon;
		}
		set
		{
			_pointMon = value;
		}
	}

	/// <summary>
	/// The list allows duplicates. SetProtectHp scans it for active shields.
	/// </summary>
	public void AddBuffAttr(iBuffAttribute _addBuff)
	{
		buffAttrList.Add(_addBuff);
	}

	public void DeleteBuffAttr(iBuffAttribute _removeBuff)
	{
		// Removes only the first matching entry.
		buffAttrList.Remove(_removeBuff);
	}

	/// <summary>
	/// Maps a point local to the model into world space. The model is the child whose name is this
	/// object's name minus its last seven characters, so "Knight(Clone)" looks for "Knight". The
	/// search runs under shakeTrans when that is set, otherwise under this transform. The name must
	/// have at least seven characters.
	/// </summary>
	public Vector3 ShakeTransByLocalPos(Vector3 localPos)
	{
		if (modelTransform == null)
		{
			if (shakeTrans != null)
			{
				modelTransform = shakeTrans.FindChild(base.name.Substring(0, base.name.Length - 7));
			}
			else
			{
				modelTransform = base.transform.FindChild(base.name.Substring(0, base.name.Length - 7));
			}
		}
		if (modelTransform == null)
		{
			// When no model child is found, shakeTrans is cached instead, and that fallback also
			// serves later ShakeTranScale calls.
			if (!bDummyMon)
			{
				DBG.LogWarning("not found model transform (name: " + base.name + ")");
			}
			modelTransform = shakeTrans;
		}
		return modelTransform.localToWorldMatrix.MultiplyPoint(localPos);
	}

	/// <summary>
	/// Uses the same lookup and cache as ShakeTransByLocalPos, but falls back to this object's own
	/// transform. Whichever member fills the cache first decides which transform both of them use.
	/// </summary>
	public Vector3 ShakeTranScale
	{
		get
		{
			if (modelTransform == null)
			{
				if (shakeTrans != null)
				{
					modelTransform = shakeTrans.FindChild(base.name.Substring(0, base.name.Length - 7));
				}
				else
				{
					modelTransform = base.transform.FindChild(base.name.Substring(0, base.name.Length - 7));
				}
			}
			if (modelTransform == null)
			{
				modelTransform = base.transform;
			}
			return modelTransform.lossyScale;
		}
	}

	public bool m_bUsingUserSkill
	{
		get
		{
			return mb_UsingUserSkill;
		}
		set
		{
			mb_UsingUserSkill = value;
			// Clearing the flag on an abyss boss also clears BattleMgr's m_bAbyssFinalSkill.
			// Setting the flag to true leaves BattleMgr unchanged.
			if (BattleMgr.s_Instance != null && bAbyssBoss && !mb_UsingUserSkill)
			{
				BattleMgr.s_Instance.m_bAbyssFinalSkill = mb_UsingUserSkill;
			}
		}
	}

	protected float MoveSpeed
	{
		get
		{
			return m_fmoveSpeed;
		}
		set
		{
			// agent must already be assigned, because the setter writes its speed as well.
			m_fmoveSpeed = value;
			agent.speed = value;
		}
	}

	protected SkinnedMeshRenderer[] MySkinnedMeshRenderer
	{
		set
		{
			mySkinnedMeshRenderer = value;
		}
	}

	public float effectResistLevel
	{
		get
		{
			// Clamped to the range 1 to MAX_RESIST_LEVEL. A base of 150 plus an added 80 returns
			// 200, and a base of -5 with nothing added returns 1.
			float value = Mathf.Clamp(_effectResistLevel + _addedEffectResistLevel, 1f, MAX_RESIST_LEVEL);
			return value;
		}
	}

	public float AddedEffectResistLevel
	{
		get
		{
			return _addedEffectResistLevel;
		}
		set
		{
			_addedEffectResistLevel = value;
		}
	}

	public HeroActivityRecord activityRecord
	{
		get
		{
			return _activityRecord;
		}
		set
		{
			_activityRecord = value;
		}
	}

	public float MaxHp
	{
		get
		{
			return _MaxHp;
		}
		set
		{
			_MaxHp = value;
		}
	}

	public float Hp
	{
		get
		{
			return _Hp;
		}
		set
		{
			_Hp = value;
		}
	}

	public bool IsManaAuraEnable
	{
		get
		{
			return isManaAuraEnable;
		}
	}

	public bool IsForcedMove
	{
		get
		{
			return isForcedMove;
		}
		set
		{
			isForcedMove = value;
		}
	}

	public float ManaPoint
	{
		get
		{
			return _ManaPoint;
		}
		set
		{
			_ManaPoint = value;
		}
	}

	public float MaxManaPoint
	{
		get
		{
			return _MaxManaPoint * (float)baseObj.m_iHeroLevel;
		}
	}

	public float AttackDistance
	{
		get
		{
			// The getter adds the bonus but the setter stores only the base, so after setting 4
			// with an fAddAttackDistance of 1, reading returns 5.
			return _AttackDistance + fAddAttackDistance;
		}
		set
		{
			_AttackDistance = value;
		}
	}

	public float AttackDelay
	{
		get
		{
			return _AttackDelay;
		}
		set
		{
			_AttackDelay = value;
		}
	}

	public float AttackSpeed
	{
		get
		{
			return _AttackSpeed + fAddAttackSpeed;
		}
		set
		{
			_AttackSpeed = value;
		}
	}

	public float Sight
	{
		get
		{
			return _Sight;
		}
		set
		{
			_Sight = value;
		}
	}

	/// <summary>
	/// Only one trail controller is kept; a later call replaces the earlier one.
	/// </summary>
	public void SignInController(OnTrailController recver)
	{
		trailController = recver;
	}

	public void OffTrailController()
	{
		if (trailController != null)
		{
			trailController.OffTrailVFX();
		}
	}

	public void AddManaHitTick(eBattleType hitType)
	{
		// Characters whose grade is 0 never gain mana, here or in AddMana.
		if (baseObj.m_iGrade == 0)
		{
			return;
		}
		float val = GainManaValue(1f);
		AddMana(val, false);
	}

	/// <summary>
	/// Returns the mana actually added or removed. Dead characters and grade-0 characters get 0.
	/// </summary>
	public virtual float AddMana(float manaVal, bool show = true)
	{
		if (IsDeadHp())
		{
			return 0f;
		}
		if (baseObj.m_iGrade == 0)
		{
			return 0f;
		}
		if (BattleMgr.s_Instance.bGStar && manaVal > 0f)
		{
			manaVal *= 2f;
		}
		// Positive gains are doubled in bGStar mode, then clamped to between 0.1% and 20% of
		// MaxManaPoint. With a MaxManaPoint of 500, a gain of 150 becomes 100. The tutorial's ×0.1
		// comes after the clamp, so that gain ends at 10, below the usual floor. Negative values
		// skip this block.
		if (manaVal > 0f)
		{
			manaVal = Mathf.Clamp(manaVal, MaxManaPoint * 0.001f, MaxManaPoint * 0.2f);
			if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
			{
				manaVal *= 0.1f;
			}
		}
		float gained = 0f;
		gained = manaVal;
		float added = manaVal;
		ManaPoint += added;
		// When the gain overflows, only the part that fit is reported. At 450/500, adding 100
		// gives 550, so the reported gain is 500 − 450 = 50.
		if (ManaPoint > MaxManaPoint)
		{
			gained = MaxManaPoint - (ManaPoint - added);
			ManaPoint = MaxManaPoint;
		}
		// When mana would go negative, the reported loss is trimmed. At 20 mana, adding −50 gives
		// −30, so the reported change is −50 + 30 = −20.
		if (ManaPoint < 0f)
		{
			gained -= ManaPoint;
			ManaPoint = 0f;
		}
		if (show && ((gained < 0f || gained > 0f) && myHud))
		{
			myHud.AddManaText(gained, Color.blue, 0f, 0f, 0f);
		}
		return gained;
	}

	public virtual float HealMana(float healVal, bool show = true)
	{
		float result = AddMana(healVal, show);
		// The mana effect plays even when nothing was gained.
		CreateVFX("Common/FX_Mana", 3f, true);
		return result;
	}

	public bool IsMaxMana()
	{
		// Uses an exact equality test, which holds after AddMana caps mana at the maximum. It also
		// requires that no final skill is running in BattleMgr, no abyss final skill is active and
		// the character is not under CC.
		bool flag = ManaPoint == MaxManaPoint && BattleMgr.s_Instance.m_iFinalSkillTime <= 0f && !BattleMgr.s_Instance.m_bAbyssFinalSkill && !IsOnCC;
		// A character with a FINAL skill also needs that skill's cooldown to have reached 0.
		if (baseObj.GetSkillIndex(eSkillType.FINAL) != -1)
		{
			flag = flag && skillCoolTime[baseObj.GetSkillIndex(eSkillType.FINAL)] <= 0f;
		}
		return flag;
	}

	/// <summary>
	/// The bar uses the current Hp, while the text uses the hp and addHp arguments as passed.
	/// </summary>
	public void DrawHud(bool heal, float hp, float addHp = 0f)
	{
		if (myHud == null)
		{
			return;
		}
		myHud.SetPoint(Hp / MaxHp);
		string text = string.Empty;
		// A negative addHp shows both parts as rounded absolute values. hp −120.4 and addHp −30.6
		// give "120+31".
		if (addHp < 0f)
		{
			text = string.Format("{0}+{1}", Mathf.Abs(Mathf.RoundToInt(hp)), Mathf.Abs(Mathf.RoundToInt(addHp)));
		}
		else
		{
			text = string.Format("{0}", Mathf.Abs(Mathf.RoundToInt(hp)));
		}
		Color color = Color.white;
		if (heal)
		{
			color = Color.green;
			myHud.AddHealText("+" + text, color, 0f, 0f, 0f);
		}
		else
		{
			color = Color.red;
			myHud.AddDamageText(text, color, 0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Works like the three-argument overload, except that heals are yellow and critical hits get
	/// their own style.
	/// </summary>
	public void DrawHud(bool heal, float hp, float addHp, bool hitCritical)
	{
		if (myHud == null)
		{
			return;
		}
		myHud.SetPoint(Hp / MaxHp);
		string text = string.Empty;
		if (addHp < 0f)
		{
			text = string.Format("{0}+{1}", Mathf.Abs(Mathf.RoundToInt(hp)), Mathf.Abs(Mathf.RoundToInt(addHp)));
		}
		else
		{
			text = string.Format("{0}", Mathf.Abs(Mathf.RoundToInt(hp)));
		}
		Color color = Color.white;
		if (heal)
		{
			color = Color.yellow;
			myHud.AddHealText("+" + text, color, 0f, 0f, 0f);
		}
		else if (hitCritical)
		{
			// With m_bDamageEff set, the raw numbers go to the critical-damage text in white.
			// Otherwise the already formatted text is shown in yellow.
			if (EpicTales.s_Instance.m_bDamageEff)
			{
				myHud.AddSkillCirtDmgText(hp, addHp, color, 0f, 0f, 0.5f);
			}
			else
			{
				color = Color.yellow;
				myHud.AddDamageText(text, color, 0f, 0f, 0.5f);
			}
		}
		else
		{
			color = Color.red;
			myHud.AddDamageText(text, color, 0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Only negative (damage) values are processed; zero and heals return unchanged. Shields that
	/// are currently in effect are sorted by ascending BuffIndex, and each receives the damage left
	/// over by the one before it.
	/// </summary>
	public void SetProtectHp(CharObj attacker, ref float calcedDamage, ref float subDamage)
	{
		if (calcedDamage > 0f)
		{
			return;
		}
		List<iProtectByShield> shieldList = new List<iProtectByShield>();
		for (int i = 0; i < buffAttrList.Count; i++)
		{
			iBuffAttribute buffAttribute = buffAttrList[i];
			if (buffAttribute.IsEffected)
			{
				iProtectByShield shield = buffAttribute as iProtectByShield;
				if (shield != null)
				{
					shieldList.Add(shield);
				}
			}
		}
		shieldList.Sort((iProtectByShield x, iProtectByShield y) => x.BuffIndex.CompareTo(y.BuffIndex));
		float remaining = calcedDamage;
		for (int i = 0; i < shieldList.Count; i++)
		{
			shieldList[i].CalcProtectShield(remaining, subDamage, out remaining);
			// The first shield that returns a non-negative remainder ends the chain, and that
			// remainder becomes the damage. subDamage is handed to each shield but is never
			// changed here.
			if (remaining >= 0f)
			{
				calcedDamage = remaining;
				return;
			}
		}
		calcedDamage = remaining;
	}

	/// <summary>
	/// Returns 0 for dummy monsters, dead characters and revive targets.
	/// </summary>
	public virtual float AddHp(CharObj attacker, float hpVal, float subHpVal = 0f)
	{
		if (bDummyMon || IsDead() || IsReviveTarget)
		{
			return 0f;
		}
		// bDamageMinimun caps each damage part at −1; heals pass through.
		if (bDamageMinimun && hpVal < -1f)
		{
			hpVal = -1f;
		}
		if (bDamageMinimun && subHpVal < -1f)
		{
			subHpVal = -1f;
		}
		// The tutorial (for players) and bGStar each cut damage to a tenth, so when both apply,
		// damage is cut to a hundredth.
		if (IsPlayer() && EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
		{
			if (hpVal < 0f)
			{
				hpVal *= 0.1f;
			}
			if (subHpVal < 0f)
			{
				subHpVal *= 0.1f;
			}
		}
		if (BattleMgr.s_Instance.bGStar)
		{
			if (hpVal < 0f)
			{
				hpVal *= 0.1f;
			}
			if (subHpVal < 0f)
			{
				subHpVal *= 0.1f;
			}
		}
		if (attacker != null && hpVal < 0f)
		{
			SetProtectHp(attacker, ref hpVal, ref subHpVal);
		}
		float change = 0f;
		change = hpVal + subHpVal;
		// Hp changes by the rounded sum, but the value returned starts from the unrounded sum.
		int rounded = Mathf.RoundToInt(change);
		Hp += rounded;
		// Damage is credited to the attacker's activity record, or to its owner's record when the
		// attacker is a summon.
		if (rounded < 0 && attacker != null)
		{
			if (attacker.IsSummon() && attacker.ownerObj != null)
			{
				attacker.ownerObj.activityRecord.HitDamage = rounded;
			}
			else
			{
				attacker.activityRecord.HitDamage = rounded;
			}
		}
		// Whether this counts as a heal depends on hpVal alone. At 950/1000 HP, a heal of 80 gives
		// 1030, so the returned change becomes 1000 − 950 = 50. A result below 0.01 is reported as
		// 0.
		if (hpVal > 0f)
		{
			if (Hp > MaxHp)
			{
				change = MaxHp - (Hp - change);
				if (change < 0.01f)
				{
					change = 0f;
				}
				Hp = MaxHp;
			}
			DrawHud(true, hpVal, subHpVal);
		}
		else
		{
			// At 30 HP, a change of −50 gives −20, so Hp is set to 0 and the returned change
			// becomes −30.
			if (Hp < 0f)
			{
				change -= Hp;
				Hp = 0f;
			}
			if (!(hpVal >= 0f))
			{
				if (attacker != null && attacker.hasOnCritical)
				{
					DrawHud(false, hpVal, subHpVal, true);
				}
				else
				{
					DrawHud(false, hpVal, subHpVal);
				}
			}
			else if (hpVal == 0f)
			{
				DrawHud(true, 0f, 0f);
			}
		}
		return change;
	}

	/// <summary>
	/// Unlike AddHp, this skips shields, damage credit to the attacker and subHp.
	/// </summary>
	public virtual float AddDotHp(float hpVal, bool bCritical = false)
	{
		// A dummy monster forwards the change to the first enemy in the list when that enemy's
		// m_iVnum is at least 4000. Otherwise the change is dropped and 0 is returned. This
		// happens before the dead check.
		if (bDummyMon)
		{
			CharObj dragon = BattleMgr.s_Instance.m_EnemyCharList[0];
			if (dragon.m_iVnum >= 4000)
			{
				return dragon.AddDotHp(hpVal);
			}
			DBG.Log("not found dragon");
			return 0f;
		}
		if (bDummyMon || IsDead() || IsReviveTarget)
		{
			return 0f;
		}
		if (bDamageMinimun && hpVal < -1f)
		{
			hpVal = -1f;
		}
		if (IsPlayer() && EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial && hpVal < 0f)
		{
			hpVal *= 0.1f;
		}
		if (BattleMgr.s_Instance.bGStar && hpVal < 0f)
		{
			hpVal *= 0.1f;
		}
		float change = 0f;
		change = hpVal;
		int rounded = Mathf.RoundToInt(change);
		Hp += rounded;
		if (hpVal > 0f)
		{
			if (Hp > MaxHp)
			{
				// Overflow here is measured against the rounded change.
				change = MaxHp - (Hp - (float)rounded);
				if (change < 0.01f)
				{
					change = 0f;
				}
				Hp = MaxHp;
			}
			DrawHud(true, hpVal);
		}
		else
		{
			if (Hp < 0f)
			{
				change -= Hp;
				Hp = 0f;
			}
			DrawHud(false, hpVal, 0f, bCritical);
		}
		return change;
	}

	/// <summary>
	/// Returns the positive amount drained. A resisted steal shows a text message and returns 0.
	/// </summary>
	public virtual float StealHp(float stealAmount, bool bCritical = false)
	{
		if (IsDead())
		{
			return 0f;
		}
		float stolen = 0f;
		if (!IsEffectResist(HpStealResistPer))
		{
			// The amount is forced negative whatever sign the caller passes.
			stealAmount = 0f - Mathf.Abs(stealAmount);
			if (m_iVnum == 1105)
			{
				stealAmount = -1f;
			}
			// The target always keeps at least 1 HP. With 50 HP and a steal of 80, remaining is
			// −30, so stealAmount becomes −80 + 30 + 1 = −49 and Hp ends at 1. At 1 HP, the steal
			// becomes 0 and nothing is applied.
			float remaining = Hp + (float)Mathf.RoundToInt(stealAmount);
			if (remaining <= 0f)
			{
				stealAmount = (float)Mathf.RoundToInt(stealAmount) - remaining + 1f;
			}
			if (stealAmount < 0f)
			{
				stolen += 0f - AddDotHp(stealAmount, bCritical);
			}
			// Every steal handler is called with the amount drained, including 0.
			if (straussNotifyAciton != null)
			{
				for (int i = 0; i < straussNotifyAciton.GetInvocationList().Length; i++)
				{
					Delegate[] invocationList = straussNotifyAciton.GetInvocationList();
					if (invocationList == null)
					{
						break;
					}
					ActionNotifyEventSteal stealHandler = invocationList[i] as ActionNotifyEventSteal;
					stealHandler(this, stolen);
				}
			}
		}
		else if (myHud != null)
		{
			myHud.AddText(Translation.GetStr(295), Color.white, 0f, 0f, 0f);
		}
		return stolen;
	}

	/// <summary>
	/// Applies one skill's damage to each target, keeps every target at 1 HP or more, and returns
	/// the total damage dealt.
	/// </summary>
	public virtual float StealHp(List<CharObj> stealTargets, ProtoSkill skill, float stealAmount)
	{
		if (IsDead())
		{
			return 0f;
		}
		float totalStolen = 0f;
		if (stealTargets.Count > 0)
		{
			HitFinalCritical(skill);
		}
		for (int i = 0; i < stealTargets.Count; i++)
		{
			// In a dragon battle, an attacker that is not an abyss boss hits only the first entry
			// in the list.
			if (!bAbyssBoss && BattleMgr.IsDragonBattle() && i > 0)
			{
				break;
			}
			if (stealTargets[i].invincible)
			{
				continue;
			}
			float damage = 0f;
			float dealt = 0f;
			float manaRatio = 0f;
			float prevHp = 0f;
			bool forceHit = false;
			CharObj target = stealTargets[i];
			if (target == null || target.IsDead())
			{
				continue;
			}
			// A dummy target is replaced by the first enemy in the list.
			if (target.bDummyMon)
			{
				target = BattleMgr.s_Instance.m_EnemyCharList[0];
			}
			if (!IsActiveChar(target))
			{
				continue;
			}
			prevHp = target.Hp;
			if (stealAmount > 0f)
			{
				float outDefended;
				bool isBreakArmor;
				damage = GetSkillDamage(target, skill, stealAmount, skill.m_fDamageDiv, out outDefended, out isBreakArmor);
				// A skill that deals zero damage plays its hit effect and shows a message, which
				// differs for IlliaObj targets. Mana, effects and sound are then skipped for that
				// target.
				if (damage == 0f && target is IlliaObj)
				{
					skill.effectPlayer.PlayHitEffect(target);
					target.myHud.AddText(Translation.GetStr(2011), Color.white, 0f, 0f, 0f);
					continue;
				}
				if (damage == 0f)
				{
					skill.effectPlayer.PlayHitEffect(target);
					target.myHud.AddText(Translation.GetStr(10233), Color.white, 0f, 0f, 0f);
					continue;
				}
				dealt = (float)(-Mathf.RoundToInt(target.AddDotHp(0f - damage, hasOnCritical)));
				activityRecord.HitDamage = 0 - Mathf.Abs((int)dealt);
				if (target.Hp <= 0f)
				{
					target.Hp = 1f;
				}
				totalStolen += dealt;
				target.Heroinfo = target.GetCharAI().OnHit(target.GetHeroInfo());
			}
			// Hitting an abyss boss gives the attacker mana only from skills other than final and
			// passive ones, and only through the token gate. The boss itself gains no mana here.
			if (dealt > 0f && target.bAbyssBoss)
			{
				if (skill.m_eSkillType != eSkillType.FINAL && skill.m_eSkillType != eSkillType.PASSIVE && skillSideEffectsToken.IsExecute())
				{
					AddMana(GainManaValue(1f), false);
					skillSideEffectsToken.SetBolckToken();
				}
			}
			else if (dealt > 0f && m_MainTarget == target && skill.m_eSkillType != eSkillType.FINAL && skill.m_eSkillType != eSkillType.PASSIVE)
			{
				if (skillSideEffectsToken.IsExecute())
				{
					AddMana(GainManaValue(1f), false);
					skillSideEffectsToken.SetBolckToken();
				}
				// The target's mana share counts HP lost below recordMinHp fully and HP lost above
				// it at half. With MaxHp 1000, recordMinHp 800, prevHp 900 and 700 HP after the
				// hit, the ratio is (100 + 100 / 2) / 1000 = 0.15.
				manaRatio = (Mathf.Max(target.recordMinHp - target.Hp, 0f) + (prevHp - Mathf.Max(target.recordMinHp, target.Hp)) / 2f) / target.MaxHp;
				target.recordMinHp = Mathf.Min(target.recordMinHp, target.Hp);
				target.AddMana(target.GainManaValueByToTMana(manaRatio), false);
			}
			if (dealt > 0f && target.bAbyssBoss)
			{
				target.StartCoroutine(target.HitColorApply());
			}
			if (dealt > 0f)
			{
				SetEffectApply(skill, target);
			}
			EffectHitProcess(target, skill);
			// Region buffs skip the hit reactions; final skills also get FinalHitApply.
			if (dealt > 0f || forceHit)
			{
				if (skill.skillinfo.buffType != eBuffType.Region)
				{
					target.StartCoroutine(target.HitApply());
				}
				if (skill.m_eSkillType == eSkillType.FINAL && skill.skillinfo.buffType != eBuffType.Region)
				{
					target.StartCoroutine(target.FinalHitApply());
				}
			}
			if (target.m_SoundPlayer != null && m_SoundPlayer != null)
			{
				EpicTales.s_Instance.m_audioBoxMgr.Sound_Hit(m_SoundPlayer.GetHitSoundClip(skill.m_iVnum));
			}
		}
		return totalStolen;
	}

	/// <summary>
	/// Drains mana but leaves at least 1. At 30 mana, a steal of 50 becomes −29, so mana ends at 1
	/// and 29 is returned. Dummy monsters forward the steal in the same way AddDotHp does.
	/// </summary>
	public virtual float StealMp(float stealAmount)
	{
		if (IsDead())
		{
			return 0f;
		}
		if (bDummyMon)
		{
			CharObj dragon = BattleMgr.s_Instance.m_EnemyCharList[0];
			if (dragon.m_iVnum >= 4000)
			{
				return dragon.StealMp(stealAmount);
			}
			DBG.Log("not found dragon");
			return 0f;
		}
		float result = 0f;
		stealAmount = 0f - Mathf.Abs(stealAmount);
		// The check uses the rounded amount, but when it passes, the unrounded amount is applied.
		// At 30 mana, a steal of 10.4 leaves 19.6.
		float remaining = ManaPoint + (float)Mathf.RoundToInt(stealAmount);
		if (remaining <= 0f)
		{
			stealAmount = (float)Mathf.RoundToInt(stealAmount) - remaining + 1f;
		}
		if (stealAmount < 0f)
		{
			ManaPoint += stealAmount;
			result = Mathf.Abs(stealAmount);
		}
		return result;
	}

	protected void OnDrawGizmos()
	{
	}

	/// <summary>
	/// Tries "Bip01 Head" under shakeTrans, then "HudPoint" and then "b_head" under this transform.
	/// It falls back to shakeTrans while a BattleMgr exists and to this transform otherwise. The
	/// first result is cached.
	/// </summary>
	public Transform headBone
	{
		get
		{
			if (_headBone == null)
			{
				_headBone = FindChildTransformByName(shakeTrans, "Bip01 Head");
				if (_headBone == null)
				{
					_headBone = FindChildTransformByName(base.transform, "HudPoint");
				}
				if (_headBone == null)
				{
					_headBone = FindChildTransformByName(base.transform, "b_head");
				}
				if (_headBone == null)
				{
					if (BattleMgr.s_Instance != null)
					{
						_headBone = shakeTrans;
					}
					else
					{
						_headBone = base.transform;
					}
				}
			}
			return _headBone;
		}
	}

	/// <summary>
	/// Searches only under shakeTrans. A miss leaves the field null, so the next call searches
	/// again.
	/// </summary>
	public Transform spineBone
	{
		get
		{
			if (_spineBone == null)
			{
				_spineBone = FindChildTransformByName(shakeTrans, "Bip01 Pelvis");
			}
			return _spineBone;
		}
	}

	/// <summary>
	/// Falls back to myTransform when no "Center_Dummy" child exists.
	/// </summary>
	public Transform centerBone
	{
		get
		{
			if (centerDummyLink == null)
			{
				centerDummyLink = FindChildTransformByName(base.transform, "Center_Dummy");
				if (centerDummyLink == null)
				{
					centerDummyLink = myTransform;
				}
			}
			return centerDummyLink;
		}
	}

	/// <summary>
	/// Depth-first pre-order search that returns the first transform, the root included, whose name
	/// contains the given text. For example, "Bip01 Head" also matches a name that only begins with
	/// it. A null root returns null.
	/// </summary>
	private Transform FindChildTransformByName(Transform child, string name)
	{
		if (child == null)
		{
			return null;
		}
		if (child.childCount == 0)
		{
			if (child.name.Contains(name))
			{
				return child;
			}
			return null;
		}
		if (child.name.Contains(name))
		{
			return child;
		}
		for (int i = 0; i < child.childCount; i++)
		{
			Transform transform = FindChildTransformByName(child.GetChild(i), name);
			if (transform != null)
			{
				return transform;
			}
		}
		return null;
	}
}
