/*
 * Drives a battle character through Unity's lifecycle, from setup to its per-frame update. Awake
 * caches transforms, renderers and effect children, builds an AI object chosen by reflection from
 * the object name, and puts a shake bone between the root and the mesh. Start and InitCharacter
 * reset the action and animation flags, apply race buffs and stage-dependent HP and mana, register
 * the character with the battle manager and set up navigation. Each Update in battle runs
 * ProcessUpdate (timers, AI, facing), AnimUpdate (picks one layered animation state) and
 * UpdatePathFinding, in that order. CrossFade plays the chosen state, marks which kind of action
 * is in use and resolves skill targets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class CharObj : MonoBehaviour
{
	private void Awake()
	{
		// Start time, used only for the elapsed-seconds log at the end of Awake.
		float realtimeSinceStartup = TimeManager.realtimeSinceStartup;
		this.myTransform = base.transform;
		this.myRenderer = base.gameObject.GetComponentsInChildren<Renderer>();
		this.GetMySkinRender();
		// Unity appends "(Clone)" to instantiated objects, so stripping it gives the model child's
		// name: "Foo_Bar(Clone)" looks up child "Foo_Bar".
		Transform model = this.myTransform.FindChild(base.gameObject.name.Replace("(Clone)", string.Empty));
		if (model)
		{
			Transform runSmoke = model.FindChild("Run_Smoke");
			if (runSmoke)
			{
				this.runParticleSystem = runSmoke.GetComponent<ParticleSystem>();
				// Run smoke starts hidden; CrossFade reactivates it and sets it to loop whenever a
				// run state begins.
				this.runParticleSystem.gameObject.SetActive(false);
			}
			this.shadowTrans = model.FindChild("shadow_Plane");
			this.shadowTrans2 = model.FindChild("shadow_Plane2");
		}
		// A RuntimeAnimAdder must be on this object, because the next line dereferences it.
		this.anim = base.GetComponent<RuntimeAnimAdder>();
		this.anim.billboardEff = this.billboardEff;
		SoundPlayer soundPlayer = base.gameObject.GetComponent<SoundPlayer>();
		if (soundPlayer != null)
		{
			this.m_SoundPlayer = soundPlayer;
		}
		// Default visual variant: the normal and line1 objects are shown, and the change and line2
		// objects are hidden.
		if (this.normalObj != null)
		{
			this.normalObj.SetActive(true);
		}
		if (this.line1Obj != null)
		{
			this.line1Obj.SetActive(true);
		}
		if (this.changeObj != null)
		{
			this.changeObj.SetActive(false);
		}
		if (this.line2Obj != null)
		{
			this.line2Obj.SetActive(false);
		}
		// Reading .materials gives each renderer its own material instances, so turning the Toon
		// rim off here does not alter the shared asset.
		for (int i = 0; i < this.mySkinnedMeshRenderer.Length; i++)
		{
			SkinnedMeshRenderer skinnedMeshRenderer = this.mySkinnedMeshRenderer[i];
			for (int j = 0; j < skinnedMeshRenderer.materials.Length; j++)
			{
				Material material = skinnedMeshRenderer.materials[j];
				if (material.shader.name == "Toon/Toon")
				{
					material.SetInt("_Rim", 0);
				}
			}
		}
		// Everything below runs only in battle; without a BattleMgr instance the cooldown array,
		// AI, shake bone and HUD point stay unset.
		if (BattleMgr.s_Instance == null)
		{
			return;
		}
		// InitCharacter writes skillCoolTime[i] for each index of baseObj.skillSlot, so the
		// character is expected to have at most five slots.
		this.skillCoolTime = new float[5];
		if (this.m_FSMMgr == null)
		{
			this.AiStartForMonster();
		}
		// AI class name comes from the name parts after the first: "Hero_Fire_Mage(Clone)" splits
		// into Hero, Fire, Mage and gives "Fire_Mage_AI"; a name without '_' gives just "AI".
		string aiTypeName = string.Empty;
		string[] nameParts = base.gameObject.name.Replace("(Clone)", string.Empty).Split(new char[]
		{
			'_'
		});
		for (int k = 1; k < nameParts.Length; k++)
		{
			aiTypeName = aiTypeName + nameParts[k] + "_";
		}
		aiTypeName += "AI";
		// When no type of that name is found, the plain Base_AI is used.
		Type type = Type.GetType(aiTypeName);
		if (type == null)
		{
			this.ai_obj = new Base_AI();
		}
		else
		{
			this.ai_obj = (Activator.CreateInstance(type) as Base_AI);
		}
		// Heroinfo is reset, then passed through the AI's OnRoundInit, and the returned value is
		// kept.
		this.Heroinfo = default(sHeroInfo);
		this.Heroinfo.Init();
		this.Heroinfo = this.ai_obj.OnRoundInit(this.GetHeroInfo());
		// ShakeBone sits between the root and the mesh's parent, so shake and the scaling in
		// InitCharacter affect only the visual hierarchy, not the root transform.
		this.shakeTrans = new GameObject("ShakeBone").transform;
		this.shakeTrans.SetParent(this.myTransform);
		this.shakeTrans.localPosition = Vector3.zero;
		this.shakeTrans.localRotation = Quaternion.identity;
		if (this.mySkinnedMeshRenderer.Length > 0)
		{
			Transform parent = this.mySkinnedMeshRenderer[0].transform.parent;
			// Reparenting through .parent keeps the world position; only the local rotation is
			// reset to line up with the shake bone.
			parent.parent = this.shakeTrans;
			parent.localRotation = Quaternion.identity;
		}
		this.hudPoint = this.myTransform.FindChild("HudPoint");
		// Except for abyss bosses, the HUD point is raised 0.5 units before it is passed through
		// ShakeTransByLocalPos.
		if (!this.bAbyssBoss && this.hudPoint != null && this.shakeTrans != null)
		{
			this.hudPoint.localPosition = this.ShakeTransByLocalPos(this.hudPoint.localPosition + new Vector3(0f, 0.5f, 0f));
		}
		this.NuluHealPoint = this.myTransform.FindChild("NuluHealPoint");
		DBG.Log(string.Concat(new object[]
		{
			this.m_iVnum,
			") CharObj Awake End totalSec :",
			TimeManager.realtimeSinceStartup - realtimeSinceStartup
		}));
	}

	/// <summary>
	/// The HUD and buff display are separate objects that follow this object's active state.
	/// </summary>
	private void OnEnable()
	{
		if (this.myHud)
		{
			this.myHud.gameObject.SetActive(true);
		}
		if (this.myBuff)
		{
			this.myBuff.gameObject.SetActive(true);
		}
	}

	private void OnDisable()
	{
		if (this.myHud)
		{
			this.myHud.gameObject.SetActive(false);
		}
		if (this.myBuff)
		{
			this.myBuff.gameObject.SetActive(false);
		}
	}

	public Base_AI GetCharAI()
	{
		return this.ai_obj;
	}

	/// <summary>
	/// True only for vnums 4001 to 4005; these count as summon-animation characters and are also on
	/// the Update root-bone list.
	/// </summary>
	private bool GetEarthDragon()
	{
		return this.m_iVnum == 4001 || this.m_iVnum == 4002 || this.m_iVnum == 4003 || this.m_iVnum == 4004 || this.m_iVnum == 4005;
	}

	/// <summary>
	/// Vnums that play the summon animation when they appear.
	/// </summary>
	private bool GetSummonAni()
	{
		return this.m_iVnum == 1009 || this.m_iVnum == 1010 || this.m_iVnum == 1011 || this.m_iVnum == 1012 || this.m_iVnum == 1013 || this.m_iVnum == 1019 || this.m_iVnum == 1103 || this.m_iVnum == 1104 || this.m_iVnum == 1102 || this.m_iVnum == 1105 || this.m_iVnum == 1110 || this.m_iVnum == 1118 || this.m_iVnum == 1208 || this.m_iVnum == 1003 || this.m_iVnum == 1306;
	}

	public virtual void Start()
	{
		this.m_bUsingAttack = false;
		this.m_bUsingSkill = false;
		this.m_bUsingUserSkill = false;
		this.bStopMotion = false;
		this.bSleepMotion = false;
		this.bStunMotion = false;
		this.m_bStateStop = false;
		this.m_bAttackCancel = false;
		this.topAnimState = AnimState.none;
		this.baseAnimState = AnimState.stand;
		// Summon-animation characters begin in the summon temp state and run SkeletonSummon;
		// isSummonAni also keeps UpdatePathFinding from moving them.
		if (this.GetSummonAni() || this.GetEarthDragon())
		{
			this.isSummonAni = true;
			this.tempAnimState = AnimState.summon;
			base.StartCoroutine(this.SkeletonSummon());
		}
		else
		{
			this.tempAnimState = AnimState.none;
		}
		this.skillAnimState = AnimState.none;
		if (BattleMgr.s_Instance != null)
		{
			// Races not listed here get no race buff.
			switch (this.baseObj.m_eHeroRace)
			{
			case eHeroRace.Human:
				HumanRelation.CastBuffTo(this);
				break;
			case eHeroRace.Devil:
				DevilRelation.CastBuffTo(this);
				break;
			case eHeroRace.Beast:
				BeastRelation.CastBuffTo(this);
				break;
			case eHeroRace.Spirit:
				SpiritRelation.CastBuffTo(this);
				break;
			}
			this.recordMinHp = this.Hp;
			if (this.IsSummon())
			{
				// Summons share their owner's activity record, so what a summon does is counted
				// for its owner.
				this._activityRecord = this.ownerObj.activityRecord;
			}
			else
			{
				this._activityRecord = new HeroActivityRecord();
			}
		}
		// Collects Toon/OutLine materials from renderers whose object name contains "line",
		// skipping shadow_Plane.
		this.outlineShadingMaterial = new List<Material>();
		for (int i = 0; i < this.mySkinnedMeshRenderer.Length; i++)
		{
			SkinnedMeshRenderer skinnedMeshRenderer = this.mySkinnedMeshRenderer[i];
			string name = skinnedMeshRenderer.gameObject.name;
			if (name != "shadow_Plane")
			{
				if (name == "line" || name.Contains("line"))
				{
					for (int j = 0; j < skinnedMeshRenderer.materials.Length; j++)
					{
						Material material = skinnedMeshRenderer.materials[j];
						if (material.shader.name == "Toon/OutLine")
						{
							this.outlineShadingMaterial.Add(material);
						}
					}
				}
			}
		}
		if (BattleMgr.s_Instance != null)
		{
			// Players take the ally damage decrease and everyone else the enemy one, only when
			// that value is positive; fAttackDecByTokko is passed by ref so CompareAfterApply can
			// update it.
			if (this.IsPlayer() && BattleMgr.s_Instance.allyDamageDec > 0f)
			{
				TokkoBuffCaster.CompareAfterApply(BattleMgr.s_Instance.allyDamageDec, ref this.fAttackDecByTokko);
			}
			else if (!this.IsPlayer() && BattleMgr.s_Instance.enemyDamageDec > 0f)
			{
				TokkoBuffCaster.CompareAfterApply(BattleMgr.s_Instance.enemyDamageDec, ref this.fAttackDecByTokko);
			}
			TokkoBuffCaster.DrawAtkDownVFX(this);
		}
	}

	/// <summary>
	/// Rebuilds deadNotifyAction so that handlers owned by this character run first and the rest
	/// follow in ascending order of their owner's deadEventIdx. Example: other owners with indices
	/// 3, 1, 2 arrive in that order: [3], then 1 goes before 3 giving [1,3], then 2 goes before 3
	/// giving [1,2,3].
	/// </summary>
	private void OrderDeadEvent()
	{
		if (this.deadNotifyAction != null)
		{
			DBG.Log("Player: " + base.name + " Deletage order start --------------");
			CharObj.ActionNotifyEventBasic reordered = null;
			CharObj.ActionNotifyEventBasic ownHandlers = null;
			Delegate[] invocationList = this.deadNotifyAction.GetInvocationList();
			List<CharObj.ActionNotifyEventBasic> ordered = new List<CharObj.ActionNotifyEventBasic>();
			for (int i = 0; i < invocationList.Length; i++)
			{
				CharObj.ActionNotifyEventBasic handler = invocationList[i] as CharObj.ActionNotifyEventBasic;
				CharObj owner = null;
				// A handler's owner is its target when that is a CharObj, or the buff's caster
				// when the target is an iBuffAttribute.
				if (handler.Target is CharObj)
				{
					owner = (handler.Target as CharObj);
				}
				else if (handler.Target is iBuffAttribute)
				{
					iBuffAttribute buff = handler.Target as iBuffAttribute;
					owner = buff.Caster;
				}
				if (owner == this)
				{
					// This character's own handlers are combined into one multicast delegate, so
					// together they take the single slot at index 0.
					ownHandlers = (CharObj.ActionNotifyEventBasic)Delegate.Combine(ownHandlers, handler);
				}
				else if (ordered.Count == 0)
				{
					ordered.Add(handler);
				}
				else
				{
					DBG.Log("Iter is: " + owner.name);
					for (int j = 0; j < ordered.Count; j++)
					{
						CharObj.ActionNotifyEventBasic queued = ordered[j];
						int queuedIdx = 0;
						if (queued.Target is CharObj)
						{
							queuedIdx = ((CharObj)queued.Target).deadEventIdx;
						}
						else if (queued.Target is iBuffAttribute)
						{
							queuedIdx = ((iBuffAttribute)queued.Target).Caster.deadEventIdx;
						}
						// Inserting only before a strictly greater index puts equal indices after
						// those already queued, keeping their arrival order.
						if (queuedIdx > owner.deadEventIdx)
						{
							ordered.Insert(j, handler);
							break;
						}
						// No queued handler had a greater index, so this one goes at the end.
						if (j == ordered.Count - 1)
						{
							ordered.Add(handler);
							break;
						}
					}
				}
			}
			if (ownHandlers != null)
			{
				ordered.Insert(0, ownHandlers);
			}
			for (int k = 0; k < ordered.Count; k++)
			{
				reordered = (CharObj.ActionNotifyEventBasic)Delegate.Combine(reordered, ordered[k]);
				if (ordered[k].Target is CharObj)
				{
					DBG.Log("ordering delegate: " + (ordered[k].Target as CharObj).name);
				}
				else if (ordered[k].Target is iBuffAttribute)
				{
					DBG.Log("ordering delegate: " + (ordered[k].Target as iBuffAttribute).Caster.name);
				}
			}
			// Combining the ordered list yields a flat invocation list in that order; this
			// character's own handlers keep their original relative order.
			this.deadNotifyAction = reordered;
			DBG.Log("Player: " + base.name + " order end --------------");
		}
	}

	/// <summary>
	/// Sends FindEffectPlayer down the hierarchy for the basic attack and each learned skill;
	/// DontRequireReceiver lets objects without a matching method ignore it.
	/// </summary>
	public virtual void InitSkillEffectPlayer()
	{
		if (this.baseObj.attackSlot != null)
		{
			base.gameObject.BroadcastMessage(FindEffectPlayer, this.baseObj.attackSlot, SendMessageOptions.DontRequireReceiver);
		}
		for (int i = 0; i < this.baseObj.skillSlot.Length; i++)
		{
			if (this.baseObj.skillSlot[i] != null)
			{
				if (!this.baseObj.skillSlot[i].learnSkill)
				{
					continue;
				}
				base.gameObject.BroadcastMessage(FindEffectPlayer, this.baseObj.skillSlot[i], SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Depends on Awake having run in battle, since skillCoolTime and shakeTrans are created there.
	/// </summary>
	public void InitCharacter()
	{
		float realtimeSinceStartup = TimeManager.realtimeSinceStartup;
		if (!this.bAbyssBoss)
		{
			this.isSpawn = false;
		}
		if (this.shakeTrans != null)
		{
			// Scale is multiplied, not set: abyss boss ×2, others ×1.44, then ×m_fBigger. From
			// scale 1 with m_fBigger 1.25, a normal character ends at 1.8; a second call would
			// compound it.
			if (this.bAbyssBoss)
			{
				this.shakeTrans.localScale *= 2f;
			}
			else
			{
				this.shakeTrans.localScale *= 1.44f;
			}
			this.shakeTrans.localScale *= this.baseObj.m_fBigger;
			this.originScale = this.shakeTrans.localScale;
		}
		this.m_bUsingAttack = false;
		this.m_bUsingSkill = false;
		this.m_bUsingUserSkill = false;
		this.m_bStateStop = false;
		this.bSleepMotion = false;
		this.bStopMotion = false;
		this.bStunMotion = false;
		this.m_bAttackCancel = false;
		this.topAnimState = AnimState.none;
		this.baseAnimState = AnimState.stand;
		// Unlike Start, this checks isSummonAni first, so a summon coroutine that Start already
		// began is not started again.
		if (!this.isSummonAni && (this.GetSummonAni() || this.GetEarthDragon()))
		{
			this.isSummonAni = true;
			this.tempAnimState = AnimState.summon;
			base.StartCoroutine(this.SkeletonSummon());
		}
		else
		{
			this.tempAnimState = AnimState.none;
		}
		this.skillAnimState = AnimState.none;
		this.AttackDistance = this.baseObj.m_fAttackRange;
		this.Sight = 999f;
		this.AttackSpeed = this.baseObj.m_fAttackSpeed;
		this.AttackDelay = this.AttackSpeed;
		// Players and heroes attack almost at once; others get a random first delay so they do not
		// all swing together, and abyss bosses a fixed one: with AttackDelay 1.5 and no bonus, 1.5
		// + 3 = 4.5 seconds.
		if (this.IsPlayer() || EpicTales.s_Instance.IsHero(this.m_iVnum))
		{
			this.m_fAttackRandomDelayTime = 0.01f;
		}
		else
		{
			this.m_fAttackRandomDelayTime = UnityEngine.Random.Range(0.01f, this.AttackDelay + this.fAddAttackSpeed);
			if (this.bAbyssBoss)
			{
				this.m_fAttackRandomDelayTime = this.AttackDelay + this.fAddAttackSpeed + 3f;
			}
		}
		this.MaxHp = this.baseObj.heroStatus.HitPoint;
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
		{
			// Hero story keeps HP as a percentage: MaxHp 2000 with m_HeroStoryHp 40 starts at 800.
			this.Hp = this.MaxHp * (this.baseObj.m_HeroStoryHp / 100f);
			if (this.IsPlayer())
			{
				this.ManaPoint = this.MaxManaPoint * (this.baseObj.m_HeroStoryMp / 100f);
			}
		}
		else if ((EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid || EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid) && this.bAbyssBoss)
		{
			// An abyss boss in a raid is assumed to be a DragonObj; its boss HP fields come from
			// the raid state and Hp is not set in this branch.
			DragonObj dragonObj = this as DragonObj;
			dragonObj.bossHp = EpicTales.s_Instance.m_CurrentRaidBossHp;
			dragonObj.bossStartHp = EpicTales.s_Instance.m_CurrentRaidBossHp;
			dragonObj.bossMaxHp = EpicTales.s_Instance.m_MaxRaidBossHP;
		}
		else
		{
			this.Hp = this.MaxHp;
		}
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure || EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon)
		{
			// In adventure and dungeon stages, upgraded hero-type monsters start with half mana,
			// and players get 10% of max mana plus their recovery and party bonus.
			if (this.IsMonster() && this.baseObj.m_iUpgrade > 0 && this.baseObj.IsCharType() == eCharType.Hero)
			{
				this.ManaPoint = this.MaxManaPoint / 2f;
			}
			if (this.IsPlayer())
			{
				float incMPPoint = this.baseObj.heroStatus.MPRecovery + this.fIncManaRecoverByParty;
				this.AddMana(this.MaxManaPoint * 0.1f + incMPPoint, true);
			}
		}
		if (this.baseObj.attackSlot != null)
		{
			this.baseObj.attackSlot.SetSkillInfo(this);
		}
		for (int i = 0; i < this.baseObj.skillSlot.Length; i++)
		{
			if (this.baseObj.skillSlot[i] != null)
			{
				this.baseObj.skillSlot[i].SetSkillInfo(this);
				// Skills other than FINAL and ACTIVE start on full cooldown; FINAL and ACTIVE keep
				// the array's zero and are ready at once.
				if (this.baseObj.skillSlot[i].m_eSkillType != eSkillType.FINAL && this.baseObj.skillSlot[i].m_eSkillType != eSkillType.ACTIVE)
				{
					this.skillCoolTime[i] = this.baseObj.skillSlot[i].m_fSkillCooltime;
				}
			}
		}
		this.InitSkillEffectPlayer();
		this.InitPathFinding();
		if (BattleMgr.s_Instance != null)
		{
			if (this.IsPlayer())
			{
				BattleMgr.s_Instance.arrPlayerList.Add(this);
				base.gameObject.tag = "Player";
			}
			else if (this.IsMonster())
			{
				// Abyss bosses are tagged Monster but are not added to the monster list and get no
				// ring.
				if (!this.bAbyssBoss)
				{
					BattleMgr.s_Instance.arrMonsterList.Add(this);
				}
				base.gameObject.tag = "Monster";
				if (!this.bDummyMon && !this.bAbyssBoss)
				{
					this.charRing = this.CreateRing(this.baseObj.m_bBoss);
				}
			}
		}
		this._effectResistLevel = this.baseObj.m_iHeroLevel;
		this.IsInitDone = true;
		DBG.Log(string.Concat(new object[]
		{
			this.m_iVnum,
			") CharObj-InitCharacter End totalSec :",
			TimeManager.realtimeSinceStartup - realtimeSinceStartup
		}));
	}

	/// <summary>
	/// Makes a ground ring just above y = 0 under the character, green for players and red
	/// otherwise, parented so it follows the character; returns null when the prefab fails to load.
	/// </summary>
	private GameObject CreateRing(bool bBoss = false)
	{
		GameObject ringPrefab = null;
		if (bBoss)
		{
			ringPrefab = (BundleResources.Load("Prefabs/Battle/Boss_Ring") as GameObject);
		}
		else
		{
			ringPrefab = (BundleResources.Load("Prefabs/Battle/Char_Ring") as GameObject);
		}
		if (ringPrefab == null)
		{
			return null;
		}
		Vector3 position = new Vector3(this.myTransform.position.x, 0.001f, this.myTransform.position.z);
		GameObject ring = UnityEngine.Object.Instantiate(ringPrefab, position, this.myTransform.rotation) as GameObject;
		Renderer ringRenderer = ring.GetComponentInChildren<Renderer>();
		if (this.IsPlayer())
		{
			ringRenderer.materials[0].SetColor("_TintColor", new Color(0f, 1f, 0f));
		}
		else
		{
			ringRenderer.materials[0].SetColor("_TintColor", new Color(1f, 0f, 0f));
		}
		ring.transform.SetParent(this.myTransform);
		return ring;
	}

	private void InitPathFinding()
	{
		// Summons without bump take no part in navigation, and the same guard skips the Disable,
		// Stop and Start methods below.
		if (this.IsSummon() && !this.summonData.bBump)
		{
			return;
		}
		if (this.agent == null)
		{
			this.agent = base.gameObject.AddComponent<SimpleAgent>();
		}
		this.agent.speed = this.m_fmoveSpeed;
		if (this.obstacle == null)
		{
			this.obstacle = base.gameObject.AddComponent<NavMeshObstacle>();
		}
		// A carving capsule of radius 0.7 that starts disabled; the code keeps the agent and this
		// obstacle from both being turned on.
		this.obstacle.shape = NavMeshObstacleShape.Capsule;
		this.obstacle.radius = 0.7f;
		this.obstacle.carving = true;
		this.obstacle.enabled = false;
		this.obstacle.carveOnlyStationary = false;
	}

	private void DisablePathFinding()
	{
		if (this.IsSummon() && !this.summonData.bBump)
		{
			return;
		}
		if (this.agent != null)
		{
			this.agent.enabled = false;
		}
		if (this.obstacle != null)
		{
			this.obstacle.enabled = false;
		}
	}

	/// <summary>
	/// Switches from agent to obstacle so others path around the stationary character; wasDisabled
	/// makes the next StartPathFinding only drop the obstacle, and the agent comes back on the call
	/// after.
	/// </summary>
	public void StopPathFinding()
	{
		if (this.IsSummon() && !this.summonData.bBump)
		{
			return;
		}
		if (this.agent != null && this.agent.enabled)
		{
			this.agent.Stop();
			this.agent.enabled = false;
		}
		if (this.obstacle != null && !this.obstacle.enabled)
		{
			this.obstacle.enabled = true;
		}
		this.wasDisabled = true;
	}

	protected void StartPathFinding()
	{
		if (this.IsSummon() && !this.summonData.bBump)
		{
			// Non-bumping summons have no agent and simply step forward while the run animation
			// plays.
			if (this.anim.currentAnimation == EnumNames.GetName(AnimState.run))
			{
				this.myTransform.position += this.myTransform.forward * this.m_fmoveSpeed * Time.deltaTime;
			}
			return;
		}
		if (this.agent == null)
		{
			return;
		}
		if (this.wasDisabled)
		{
			this.wasDisabled = false;
			if (this.obstacle != null && this.obstacle.enabled)
			{
				this.obstacle.enabled = false;
			}
			return;
		}
		if (this.obstacle != null && this.obstacle.enabled)
		{
			this.obstacle.enabled = false;
		}
		if (this.agent != null && !this.agent.enabled)
		{
			this.agent.enabled = true;
		}
	}

	/// <summary>
	/// While the agent is enabled it chases the main target, or holds at its own position when
	/// stopped, when the target is dead or forced-moved, or when this character is forced-moved.
	/// </summary>
	private void UpdatePathFinding()
	{
		if (this.bAbyssBoss)
		{
			return;
		}
		if (this.IsSummon() && !this.summonData.bMove)
		{
			return;
		}
		if (this.IsSummon() && !this.summonData.bBump)
		{
			return;
		}
		if (this.isSummonAni)
		{
			return;
		}
		if (this.agent == null)
		{
			return;
		}
		if (this.agent.enabled)
		{
			if (!this.m_bStateStop && this.m_MainTarget != null && !this.m_MainTarget.IsDead() && !this.m_MainTarget.IsForcedMove && !this.IsForcedMove)
			{
				this.agent.SetDestination(this.m_MainTarget.transform.position, false);
			}
			else
			{
				this.agent.SetDestination(this.myTransform.position, true);
			}
			// A hit reaction is cleared while the agent is moving the character.
			if (this.tempAnimState == AnimState.hit)
			{
				this.tempAnimState = AnimState.none;
			}
		}
	}

	/// <summary>
	/// Same as StopPathFinding but without the summon guard.
	/// </summary>
	public void PathFindDiable()
	{
		if (this.agent != null && this.agent.enabled)
		{
			this.agent.Stop();
			this.agent.enabled = false;
		}
		if (this.obstacle != null && !this.obstacle.enabled)
		{
			this.obstacle.enabled = true;
		}
		this.wasDisabled = true;
	}

	public virtual void Update()
	{
		// One-time root-bone fix: for the listed vnums the skinned meshes are re-rooted to this
		// transform once local x reaches -8 in battle, or at once outside battle; other characters
		// just clear the flag.
		if (this.bRootBone)
		{
			if (this.m_iVnum == 10005 || this.m_iVnum == 12033 || this.m_iVnum == 14013 || this.m_iVnum == 12015 || this.m_iVnum == 13026 || this.m_iVnum == 15018 || this.m_iVnum == 11015 || this.m_iVnum == 12036 || this.m_iVnum == 14018 || this.m_iVnum == 12008 || this.m_iVnum == 13016 || this.m_iVnum == 15010 || this.m_iVnum == 12021 || this.m_iVnum == 13035 || this.m_iVnum == 15025 || this.m_iVnum == 10006 || this.m_iVnum == 12035 || this.m_iVnum == 14015 || this.m_iVnum == 14034 || this.m_iVnum == 15043 || this.m_iVnum == 14037 || this.m_iVnum == 15046 || this.GetEarthDragon())
			{
				if (BattleMgr.s_Instance != null)
				{
					if (this.myTransform.localPosition.x >= -8f)
					{
						this.bRootBone = false;
						for (int i = 0; i < this.mySkinnedMeshRenderer.Length; i++)
						{
							SkinnedMeshRenderer skinnedMeshRenderer = this.mySkinnedMeshRenderer[i];
							skinnedMeshRenderer.rootBone = this.myTransform;
						}
					}
				}
				else
				{
					this.bRootBone = false;
					for (int j = 0; j < this.mySkinnedMeshRenderer.Length; j++)
					{
						SkinnedMeshRenderer skinRenderer = this.mySkinnedMeshRenderer[j];
						skinRenderer.rootBone = this.myTransform;
					}
				}
			}
			else
			{
				this.bRootBone = false;
			}
		}
		if (BattleMgr.s_Instance != null)
		{
			// Runs each frame while applyPartyBuffStatus is false; death handlers are reordered
			// right after the party buff is applied.
			if (!this.applyPartyBuffStatus)
			{
				this.ApplyPartyBuff();
				this.OrderDeadEvent();
			}
			this.ProcessUpdate();
			this.AnimUpdate();
			this.UpdatePathFinding();
		}
	}

	private void ProcessUpdate()
	{
		// After the round clears, non-summons still in a run animation keep walking forward and
		// skip the rest.
		if (!this.IsSummon() && BattleMgr.s_Instance != null && BattleMgr.s_Instance.IsRoundClear() && (this.anim.currentAnimation == EnumNames.GetName(AnimState.run) || this.anim.currentAnimation == EnumNames.GetName(AnimState.run_active)))
		{
			this.myTransform.position += this.myTransform.forward * this.m_fmoveSpeed * Time.deltaTime;
			return;
		}
		if (this.IsDead())
		{
			return;
		}
		// While state-stopped, run smoke is paused and nothing else updates; the next unstopped
		// frame resumes it.
		if (this.m_bStateStop)
		{
			if (this.runParticleSystem != null && this.runParticleSystem.isPlaying)
			{
				this.runParticleSystem.Pause();
			}
			return;
		}
		if (this.runParticleSystem != null && this.runParticleSystem.isPaused)
		{
			this.runParticleSystem.Play();
		}
		if (BattleMgr.s_Instance.IsPlaying())
		{
			this.BuffReduction();
			if (this.m_fAttackRandomDelayTime >= 0f)
			{
				this.m_fAttackRandomDelayTime -= Time.deltaTime;
			}
			if (this.fCcRecoverTime > 0f)
			{
				this.fCcRecoverTime -= Time.deltaTime;
			}
			// Cooldowns tick only while m_iFinalSkillTime is at most 1.
			if (BattleMgr.s_Instance.m_iFinalSkillTime <= 1f)
			{
				this.CoolTimeReduction();
			}
		}
		// AI runs in any state except game-ready, even when not playing.
		if (!BattleMgr.s_Instance.IsGameReadyState())
		{
			this.ExecuteAI();
		}
		this.AniReduction();
		// Turns toward the target only while not attacking, casting or cancelled, so an action's
		// facing is not overridden.
		if (this.m_MainTarget && !this.m_MainTarget.IsDead() && !this.m_bUsingUserSkill && !this.m_bUsingAttack && !this.m_bUsingSkill && !this.m_bAttackCancel)
		{
			RotateToTarget(this, this.m_MainTarget, 0f);
		}
	}

	/// <summary>
	/// Priority is die, then top, then skill, then temp, then base. A top state cancels any action
	/// and restarts the full attack delay; a skill state clears temp.
	/// </summary>
	private void AnimUpdate()
	{
		if (this.m_bStateStop)
		{
			return;
		}
		if (this.baseAnimState == AnimState.die)
		{
			this.CrossFade(this.baseAnimState);
			return;
		}
		if (this.topAnimState != AnimState.none)
		{
			this.CrossFade(this.topAnimState);
			this.m_bUsingAttack = false;
			this.m_bUsingSkill = false;
			this.m_bUsingUserSkill = false;
			this.skillAnimState = AnimState.none;
			this.tempAnimState = AnimState.none;
			this.m_fAttackRandomDelayTime = this.AttackDelay + this.fAddAttackSpeed;
		}
		else if (this.skillAnimState != AnimState.none)
		{
			this.CrossFade(this.skillAnimState);
			this.m_bUsingAttack = false;
			this.m_bUsingSkill = false;
			this.tempAnimState = AnimState.none;
		}
		else if (this.tempAnimState != AnimState.none)
		{
			this.CrossFade(this.tempAnimState);
		}
		else
		{
			this.CrossFade(this.baseAnimState);
		}
	}

	/// <summary>
	/// Attack states play only when bAttack is set, which this consumes; any other state plays only
	/// if it differs from the current animation. Blend is 0.05, or 0.1 for stand states, and the
	/// returned time is scaled by animDeplayRatio except for skill_final.
	/// </summary>
	private void CrossFade(AnimState state)
	{
		if (state == AnimState.none)
		{
			return;
		}
		ProtoSkill protoSkill = null;
		float animationPercent = 0.05f;
		if (state == AnimState.run && !this.isSpawn)
		{
			this.isSpawn = true;
		}
		if (state == AnimState.attack || state == AnimState.attack_active || state == AnimState.attack1 || state == AnimState.attack2 || state == AnimState.attack3)
		{
			if (this.bAttack)
			{
				this.skillSideEffectsToken.ChangeContext();
				this.bAttack = false;
				this.m_fAttackRandomDelayTime -= Time.deltaTime;
				this.m_fPlayAniTime = this.anim.Play(EnumNames.GetName(state), animationPercent, true) * this.animDeplayRatio;
				this.m_bUsingSkill = false;
				this.m_bUsingUserSkill = false;
				this.m_bUsingAttack = true;
				protoSkill = this.baseObj.attackSlot;
				if (this.runParticleSystem)
				{
					this.runParticleSystem.loop = false;
				}
			}
		}
		else if (this.anim.currentAnimation != EnumNames.GetName(state))
		{
			this.skillSideEffectsToken.ChangeContext();
			this.hasOnCritical = false;
			if (state == AnimState.run || state == AnimState.run_active)
			{
				if (this.runParticleSystem)
				{
					this.runParticleSystem.gameObject.SetActive(false);
					this.runParticleSystem.loop = true;
					this.runParticleSystem.gameObject.SetActive(true);
				}
			}
			else if (this.runParticleSystem)
			{
				this.runParticleSystem.loop = false;
			}
			// Returning to stand drops any manual target position and switches trail effects off.
			if (state == AnimState.stand || state == AnimState.stand_active || state == AnimState.stand_pose)
			{
				animationPercent = 0.1f;
				this.targetPos = Vector3.zero;
				if (this.trailController != null)
				{
					this.trailController.OffTrailVFX(0);
				}
			}
			if (state == AnimState.skill_final)
			{
				this.m_fPlayAniTime = this.anim.Play(EnumNames.GetName(state), animationPercent, true);
			}
			else
			{
				this.m_fPlayAniTime = this.anim.Play(EnumNames.GetName(state), animationPercent, true) * this.animDeplayRatio;
			}
			if (state == AnimState.attack || state == AnimState.attack_active || state == AnimState.attack1 || state == AnimState.attack2 || state == AnimState.attack3)
			{
				this.m_bUsingSkill = false;
				this.m_bUsingUserSkill = false;
				this.m_bUsingAttack = true;
				protoSkill = this.baseObj.attackSlot;
			}
			else if (state == AnimState.skill_auto1 || state == AnimState.skill_auto2 || state == AnimState.skill_auto3)
			{
				this.m_bUsingAttack = false;
				this.m_bUsingUserSkill = false;
				this.m_bUsingSkill = true;
				if (state == AnimState.skill_auto1)
				{
					protoSkill = this.baseObj.GetSkill(eSkillType.AUTO1);
				}
				else if (state == AnimState.skill_auto2)
				{
					protoSkill = this.baseObj.GetSkill(eSkillType.AUTO2);
				}
				else if (state == AnimState.skill_auto3)
				{
					protoSkill = this.baseObj.GetSkill(eSkillType.AUTO3);
				}
			}
			else if (state == AnimState.skill_active || state == AnimState.skill_final)
			{
				this.m_bUsingUserSkill = true;
				this.m_bUsingAttack = false;
				this.m_bUsingSkill = false;
				if (state == AnimState.skill_active)
				{
					protoSkill = this.baseObj.GetSkill(eSkillType.ACTIVE);
				}
				else if (state == AnimState.skill_final)
				{
					protoSkill = this.baseObj.GetSkill(eSkillType.FINAL);
				}
			}
		}
		// When an action starts, GetHitPlayer fills the skill's targets from this side's and the
		// opposite side's lists.
		if (protoSkill != null)
		{
			List<CharObj> arrMyObjList = new List<CharObj>();
			List<CharObj> arrOppObjList = new List<CharObj>();
			if (this.IsPlayer())
			{
				arrMyObjList = BattleMgr.s_Instance.arrPlayerList;
				arrOppObjList = BattleMgr.s_Instance.arrMonsterList;
			}
			else if (this.IsMonster())
			{
				arrMyObjList = BattleMgr.s_Instance.arrMonsterList;
				arrOppObjList = BattleMgr.s_Instance.arrPlayerList;
			}
			protoSkill.GetHitPlayer(this.m_MainTarget, arrMyObjList, arrOppObjList);
			bool bFinalTarget = false;
			if (protoSkill.m_eSkillType == eSkillType.FINAL)
			{
				// For a final skill, a set targetPos or a non-empty finalTargetList replaces the
				// computed targets, and finalTargetList is emptied once used.
				if (protoSkill.m_eTargetKind == eTargetKind.POSITION || protoSkill.m_eTargetKind == eTargetKind.RECT || protoSkill.m_eTargetKind == eTargetKind.ANGLE)
				{
					if (this.targetPos != Vector3.zero)
					{
						bFinalTarget = true;
						protoSkill.objList.Clear();
					}
				}
				if (this.finalTargetList.Count > 0)
				{
					bFinalTarget = true;
					protoSkill.objList.Clear();
					if (this.finalTargetList.Count > 1)
					{
						for (int i = 0; i < this.finalTargetList.Count; i++)
						{
							protoSkill.objList.Add(this.finalTargetList[i]);
						}
					}
					else
					{
						protoSkill.objList.Add(this.finalTargetList[0]);
					}
					this.finalTargetList.Clear();
				}
				this.SetFinalAnimationTargets(bFinalTarget, protoSkill);
			}
			if (protoSkill.m_eTargetKind == eTargetKind.POSITION || protoSkill.m_eTargetKind == eTargetKind.RECT || protoSkill.m_eTargetKind == eTargetKind.ANGLE)
			{
				// With a manual target position the character faces it and returns, skipping the
				// target-list facing below.
				if (this.targetPos != Vector3.zero)
				{
					Vector3 dir = this.targetPos - this.myTransform.position;
					this.RotateToDir(dir, 0f);
					return;
				}
			}
			if (protoSkill.objList.Count > 0)
			{
				Vector3 skillDir = protoSkill.targetPos - this.myTransform.position;
				this.RotateToDir(skillDir, 0f);
				// Vnum 1019 also takes the first hit target as its main target.
				if (this.m_iVnum == 1019)
				{
					this.m_MainTarget = protoSkill.objList[0];
				}
			}
		}
	}
}
