public partial class CharObj : UnityEngine.MonoBehaviour
{
/// <summary>
/// Builds the path under Prefabs/Effect from effPath. For m_iVnum 3001 through 3007 it appends "_"
/// and the vnum, so "Hit" with vnum 3002 loads "Prefabs/Effect/Hit_3002". Any other vnum loads the
/// plain name. If no prefab loads, nothing is spawned.
/// </summary>
protected virtual void OnEffect(string effPath)
{
UnityEngine.GameObject effResource = null;
if (m_iVnum > 3000 && m_iVnum < 3008)
effResource = UnityEngine.Resources.Load("Prefabs/Effect/" + effPath + "_" + m_iVnum) as UnityEngine.GameObject;
else
effResource = UnityEngine.Resources.Load("Prefabs/Effect/" + effPath) as UnityEngine.GameObject;
if (effResource == null)
return;
// The effect spawns at this character's current position and rotation. It then gets an
// Fx_ParentDummy, reusing one already on the prefab or adding one. Reset runs before the fields
// are set, so values carried over from the prefab's component are replaced by this character,
// bDeadDestroy false and a 6 second LifeTime.
UnityEngine.GameObject o = UnityEngine.Object.Instantiate(effResource, myTransform.position, myTransform.rotation) as UnityEngine.GameObject;
Fx_ParentDummy fX_ParentDummy = o.GetComponent<Fx_ParentDummy>();
fX_ParentDummy = fX_ParentDummy ?? o.AddComponent<Fx_ParentDummy>();
fX_ParentDummy.Reset();
fX_ParentDummy.ParentDummy = myTransform;
fX_ParentDummy.ParentObj = this;
fX_ParentDummy.bDeadDestroy = false;
fX_ParentDummy.LifeTime = 6f;
}

/// <summary>
/// The base version does nothing and always returns true; subclasses override it to react to the
/// move animation event.
/// </summary>
protected virtual bool OnMove(int idx)
{
return true;
}

protected virtual void OnReturn(int idx)
{
}

/// <summary>
/// Animation event for a basic attack hit. Targets come from the attack slot's object list.
/// Registered notify handlers get the first chance at the hit, but only while
/// skillSideEffectsToken.IsExecute allows it.
/// </summary>
private void OnAttack(int idx)
{
System.Collections.Generic.List<CharObj> targets = baseObj.attackSlot.objList;
if (attackNotifyAction != null && skillSideEffectsToken.IsExecute()) // side effect
{
// The invocation list is read from the field again on each pass. A handler may change or clear
// attackNotifyAction, and the null check at the bottom stops the loop before the loop condition
// reads a null field.
for (int i = 0; i < attackNotifyAction.GetInvocationList().Length; i++)
{
System.Delegate[] invocationList = this.attackNotifyAction.GetInvocationList();
if (invocationList == null) break;
ActionNotifyEvent evt = invocationList[i] as ActionNotifyEvent;
// The first handler that returns true consumes the hit: SkillProcess and the token update below
// are skipped.
if (evt.Invoke(this, targets))
return;
if (attackNotifyAction == null)
{
break;
}

}
}

SkillProcess(baseObj.attackSlot, idx);
// After the hit is processed, the block token is set when the current clip is an attack clip. That
// token is what the IsExecute gate above reads. Abyss bosses use the attack1 to attack3 clip
// names; other characters use attack and attack_active.
if (bAbyssBoss)
{
if (anim.currentAnimation == EnumNames.GetName(AnimState.attack1) ||
anim.currentAnimation == EnumNames.GetName(AnimState.attack2) ||
anim.currentAnimation == EnumNames.GetName(AnimState.attack3))
{
//add this to conditional branch that want to cancel
skillSideEffectsToken.SetBolckToken();
}
}
else
{
if (anim.currentAnimation == EnumNames.GetName(AnimState.attack) ||
anim.currentAnimation == EnumNames.GetName(AnimState.attack_active))
{
//add this to conditional branch that want to cancel
skillSideEffectsToken.SetBolckToken();
}
}
}

/// <summary>
/// Same gate, handler loop and token pattern as OnAttack, but the targets are the AUTO1 skill's
/// objList and the token is set only while skill_auto1 is playing. OnSkillAuto2 and OnSkillAuto3
/// repeat this for AUTO2 and AUTO3.
/// </summary>
private void OnSkillAuto1(int idx)
{
ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO1);
if (auto1NotifyAction != null && skillSideEffectsToken.IsExecute()) // side effect
{
for (int i = 0; i < auto1NotifyAction.GetInvocationList().Length; i++)
{
System.Delegate[] invocationList = this.auto1NotifyAction.GetInvocationList();
if (invocationList == null) break;
ActionNotifyEvent evt = invocationList[i] as ActionNotifyEvent;
if (evt.Invoke(this, skill.objList))
return;
if (auto1NotifyAction == null)
{
break;
}

}
}

SkillProcess(skill, idx);
if (anim.currentAnimation == EnumNames.GetName(AnimState.skill_auto1))
{
//add this to conditional branch that want to cancel
skillSideEffectsToken.SetBolckToken();
}
}

private void OnSkillAuto2(int idx)
{
ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO2);
if (auto2NotifyAction != null && skillSideEffectsToken.IsExecute()) // side effect
{
for (int i = 0; i < auto2NotifyAction.GetInvocationList().Length; i++)
{
System.Delegate[] invocationList = this.auto2NotifyAction.GetInvocationList();
if (invocationList == null) break;
ActionNotifyEvent evt = invocationList[i] as ActionNotifyEvent;
if (evt.Invoke(this, skill.objList))
return;
if (auto2NotifyAction == null)
{
break;
}

}
}

SkillProcess(skill, idx);
if (anim.currentAnimation == EnumNames.GetName(AnimState.skill_auto2))
{
//add this to conditional branch that want to cancel
skillSideEffectsToken.SetBolckToken();
}
}

private void OnSkillAuto3(int idx)
{
ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO3);
if (auto3NotifyAction != null && skillSideEffectsToken.IsExecute()) // side effect
{
for (int i = 0; i < auto3NotifyAction.GetInvocationList().Length; i++)
{
System.Delegate[] invocationList = this.auto3NotifyAction.GetInvocationList();
if (invocationList == null) break;
ActionNotifyEvent evt = invocationList[i] as ActionNotifyEvent;
if (evt.Invoke(this, skill.objList))
return;
if (auto3NotifyAction == null)
{
break;
}

}
}

SkillProcess(skill, idx);

if (anim.currentAnimation == EnumNames.GetName(AnimState.skill_auto3))
{
//add this to conditional branch that want to cancel
skillSideEffectsToken.SetBolckToken();
}
}

/// <summary>
/// The active skill has no notify handlers and no side-effect token; it goes straight to
/// SkillProcess.
/// </summary>
private void OnSkillActive(int idx)
{
ProtoSkill skill = baseObj.GetSkill(eSkillType.ACTIVE);
SkillProcess(skill, idx);
}

/// <summary>
/// OnHide may have turned the shake transform off during the final skill, so it is switched back on
/// here when a battle is running.
/// </summary>
protected virtual void OnSkillFinal(int idx)
{
if (BattleMgr.s_Instance != null && !shakeTrans.gameObject.activeSelf)
{
shakeTrans.gameObject.SetActive(true);
}

ProtoSkill skill = baseObj.GetSkill(eSkillType.FINAL);

if (finishNotifyAction != null && skillSideEffectsToken.IsExecute()) // side effect
{
for (int i = 0; i < finishNotifyAction.GetInvocationList().Length; i++)
{
System.Delegate[] invocationList = this.finishNotifyAction.GetInvocationList();
if (invocationList == null) break;
ActionNotifyEvent evt = invocationList[i] as ActionNotifyEvent;

// For these three vnums, handlers whose target object is a DamerosObj are skipped, so they cannot
// consume this final skill.
if ((m_iVnum == 12021 || m_iVnum == 13035 || m_iVnum == 15025) && evt.Target is DamerosObj)
{
continue;
}

if (evt.Invoke(this, skill.objList))
{
// When a handler consumes the final skill for these vnums, invincible is cleared before returning.
// Otherwise the return would skip that reset.
if (m_iVnum == 11015 || m_iVnum == 12036 || m_iVnum == 14018)
{
this.invincible = false;
}
return;
}

if (finishNotifyAction == null)
{
break;
}

}
}


SkillProcess(skill, idx);
if (anim.currentAnimation == EnumNames.GetName(AnimState.skill_final))
{
//add this to conditional branch that want to cancel
skillSideEffectsToken.SetBolckToken();
}
}

/// <summary>
/// The death blow coroutine starts only when iAbyssTouchGage is zero or below.
/// </summary>
protected virtual void OnDeathBlow(int idx)
{
if (iAbyssTouchGage <= 0)
{
StartCoroutine(DeathBlowApply());
}
}

/// <summary>
/// Hides the shake transform's object; OnShow, OnSkillFinal and VictroyAnim switch it back on.
/// </summary>
private void OnHide(int idx)
{
if (shakeTrans != null)
{
shakeTrans.gameObject.SetActive(false);
}
}

/// <summary>
/// Shows the translated text 2003 over the HUD and reports 0; subclasses can override the value.
/// </summary>
protected virtual float DoDodge()
{
if (myHud)
{
myHud.AddText(Translation.GetStr(2003), UnityEngine.Color.white, 0f, 0f, 0f);
}
return 0f;
}

/// <summary>
/// The event index picks the camera clip, so idx 2 plays "Camera_Shake2". This needs a BattleMgr
/// instance and a clip with that name. fShakeTime holds the clip's length.
/// </summary>
private void OnShake(int idx)
{
string animName = "Camera_Shake" + idx;
UnityEngine.AnimationClip clip = BattleMgr.s_Instance.cameraAnim.GetClip(animName);
BattleMgr.s_Instance.cameraAnim.clip = clip;
BattleMgr.s_Instance.cameraAnim.Play();
fShakeTime = BattleMgr.s_Instance.cameraAnim.clip.length;
}

private void OnShow(int idx)
{
if (shakeTrans != null)
{
shakeTrans.gameObject.SetActive(true);
}
}

protected virtual void OnTargetSelect(int idx)
{
}

private void OnAttackSound(int idx)
{
// Attack sounds are muted while bFinalForce is set; other sounds play whenever a sound player
// exists.
if (!bFinalForce && m_SoundPlayer != null)
{
m_SoundPlayer.PlayAttackSound(idx);
}
}

private void OnPlaySound(int idx)
{
if (m_SoundPlayer != null)
{
m_SoundPlayer.Sound_Play(idx);
}
}

private void OnDieSound(int idx)
{
if (m_SoundPlayer != null)
{
m_SoundPlayer.Sound_Die();
}
}

/// <summary>
/// Does nothing unless BattleMgr.bShowFinish is set. Renderers and the animation component are
/// fetched lazily, so this works even if called before they were cached.
/// </summary>
public void FinalAnimation(float _speed, bool bStop, bool bHigh, bool bEffect = false)
{
if (!BattleMgr.s_Instance.bShowFinish)
{
return;
}
if (myRenderer == null || myRenderer.Length == 0)
{
myRenderer = base.gameObject.GetComponentsInChildren<UnityEngine.Renderer>();
}
if (anim == null)
{
anim = base.GetComponent<RuntimeAnimAdder>();
}
// Only the first renderer's layer is compared. If it is already on the target layer, the whole
// loop and the ring child are skipped, so this relies on all renderers being moved together by
// these methods.
if (bHigh)
{
int layer = UnityEngine.LayerMask.NameToLayer("Highlight");
if (myRenderer.Length > 0 && myRenderer[0].gameObject.layer != layer)
{
for (int i = 0; i < myRenderer.Length; i++)
{
if (myRenderer[i] == null)
{
continue;
}
myRenderer[i].gameObject.layer = layer;
}
if (charRing)
{
charRing.transform.GetChild(0).gameObject.layer = layer;
}
}
if (myBuff)
{
myBuff.gameObject.SetActive(true);
}
if (myHud)
{
myHud.gameObject.SetActive(true);
}
}
else
{
int layer2 = UnityEngine.LayerMask.NameToLayer("Default");
if (myRenderer.Length > 0 && myRenderer[0].gameObject.layer != layer2)
{
for (int j = 0; j < myRenderer.Length; j++)
{
if (myRenderer[j] == null)
{
continue;
}
myRenderer[j].gameObject.layer = layer2;
}
if (charRing)
{
charRing.transform.GetChild(0).gameObject.layer = layer2;
}
}
// While m_iFinalSkillTime is above zero, characters not highlighted have their buff icons and HUD
// hidden; otherwise they are shown again.
if (BattleMgr.s_Instance.m_iFinalSkillTime > 0f)
{
if (myBuff)
{
myBuff.gameObject.SetActive(false);
}
if (myHud)
{
myHud.gameObject.SetActive(false);
}
}
else
{
if (myBuff)
{
myBuff.gameObject.SetActive(true);
}
if (myHud)
{
myHud.gameObject.SetActive(true);
}
}
}
m_bStateStop = bStop;
m_bShowEffect = bEffect;
m_bHighlight = bHigh;
// Speed is applied only while bStopMotion is off; the three flags above are stored either way.
if (!bStopMotion)
{
anim.AnimationSpeed(_speed);
}
// For these vnums this object is treated as a MarioObj, and its finalEmily object is hidden during
// the final sequence; SpecialAnimation shows it again.
if (m_iVnum == 12019 || m_iVnum == 13033 || m_iVnum == 15023)
{
MarioObj marioObj = this as MarioObj;
marioObj.finalEmily.SetActive(false);
}
}

/// <summary>
/// Short form: speed 0 stops and highlights the character (a unit the aimed final skill will hit),
/// any other speed lets it play on without highlight (the caster once its final skill is over).
/// </summary>
public void FinalAnimation(float _speed)
{
FinalAnimation(_speed, _speed == 0f, _speed == 0f);
}

/// <summary>
/// Moves renderers and the ring child to the "Special" layer, using the same first-renderer check
/// as FinalAnimation. It leaves m_bHighlight and animation speed as they are. Effects are shown and
/// state stop is released.
/// </summary>
public void SpecialAnimation()
{
if (myRenderer == null || myRenderer.Length == 0)
{
myRenderer = base.gameObject.GetComponentsInChildren<UnityEngine.Renderer>();
}
int layer = UnityEngine.LayerMask.NameToLayer("Special");
if (myRenderer.Length > 0 && myRenderer[0].gameObject.layer != layer)
{
for (int i = 0; i < myRenderer.Length; i++)
{
if (myRenderer[i] == null)
{
continue;
}
myRenderer[i].gameObject.layer = layer;
}
if (charRing)
{
charRing.transform.GetChild(0).gameObject.layer = layer;
}
}
m_bStateStop = false;
m_bShowEffect = true;
if (m_iVnum == 12019 || m_iVnum == 13033 || m_iVnum == 15023)
{
MarioObj marioObj = this as MarioObj;
marioObj.finalEmily.SetActive(true);
}
}

public virtual void RoundClear(bool gameEnd = true)
{
this.m_MainTarget = null;
this.m_MarkTarget = null;
this.invincible = false;

// Players and heroes get a 0.01 delay, so they attack almost at once next round. Other units wait
// AttackDelay plus fAddAttackSpeed; for example 1.5 + 0.2 gives 1.7.
if (IsPlayer() || EpicTales.s_Instance.IsHero(baseObj.m_iVnum))
this.m_fAttackRandomDelayTime = 0.01f;
else
this.m_fAttackRandomDelayTime = this.AttackDelay + this.fAddAttackSpeed;

// A character still running when the round ends is put back to stand.
if (anim.currentAnimation == EnumNames.GetName(AnimState.run) || anim.currentAnimation == EnumNames.GetName(AnimState.run_active))
{
baseAnimState = AnimState.stand;
}
InitBuff();

// Living summons are removed with no attacker, so SetExtinction spawns no ghost effect for them.
for (int i = 0; i < summonList.Count; i++)
{
if (!summonList[i].IsDead())
{
summonList[i].SetExtinction(null);
}
}

// At game end every TransformCharObj cancels its transformation; between rounds only these three
// vnums do.
if (gameEnd)
{
TransformCharObj transformCharObj = this as TransformCharObj;
if (transformCharObj != null)
{
transformCharObj.ChangeCancel();
}
}
else if (m_iVnum == 12018 || m_iVnum == 13032 || m_iVnum == 15022)
{
TransformCharObj transformCharObj = this as TransformCharObj;
if (transformCharObj != null)
{
transformCharObj.ChangeCancel();
}
}

if (m_iVnum == 12016 || m_iVnum == 13029 || m_iVnum == 15019)
{
ArcaneObj arcaneObj = this as ArcaneObj;
if (arcaneObj.orbRemmoveAction != null && arcaneObj.orbRemmoveAction.Target != null)
{
arcaneObj.orbRemmoveAction();
}
}
else if (m_iVnum == 10001 || m_iVnum == 12028 || m_iVnum == 14004)
{
MikaObj mikaObj = this as MikaObj;
if (mikaObj != null)
{
mikaObj.OnRelease();
}
}
else if (m_iVnum == 11009 || m_iVnum == 13012 || m_iVnum == 15007)
{
RokTauObj rokTauObj = this as RokTauObj;
if (rokTauObj != null)
{
rokTauObj.OnRelease();
}
}
else if (m_iVnum == 10009 || m_iVnum == 12039 || m_iVnum == 14023)
{
GlaurungObj glaurungObj = this as GlaurungObj;
if (glaurungObj != null)
{
glaurungObj.glaurungFinal = false;
}
}

// The list is walked from the end so indexes stay valid if removing a buff shrinks it. Only buffs
// that are not permanent are removed, through RemoveBuff when the buff supports it and ReleaseBuff
// otherwise.
for (int i = this.buffAttrList.Count - 1; i >= 0; i--)
{
if (this.buffAttrList[i] is iRemoveAbleBuff)
{
iRemoveAbleBuff removeAbleBuff = this.buffAttrList[i] as iRemoveAbleBuff;
if (this.buffAttrList[i].isPermanent == false)
{
removeAbleBuff.RemoveBuff();
}
}
else
{
if (this.buffAttrList[i].isPermanent == false)
{
this.buffAttrList[i].ReleaseBuff();
}
}
}

}

public void SetHeroinfo()
{
// Refreshes the shared info through GetHeroInfo, lets the AI adjust it for the new round, and
// stores the AI's result.
Heroinfo = ai_obj.OnRoundInit(GetHeroInfo());
}

public virtual void OnNextRoundAwake()
{
// Resets facing to a 90 degree yaw for the next round.
base.transform.localRotation = UnityEngine.Quaternion.Euler(0f, 90f, 0f);
}

public virtual void VictroyAnim(int iPos, bool bVictorySnd = false)
{
if (shakeTrans != null)
{
shakeTrans.gameObject.SetActive(true);
}
StartCoroutine(CoVictoryApply(iPos, bVictorySnd));
}

/// <summary>
/// Waits until BattleMgr reports every unit standing, giving up after about 5 seconds of frame
/// time, then pauses one more second.
/// </summary>
private System.Collections.IEnumerator CoVictoryApply(int iPos, bool bVictorySnd)
{
float fTime = 5f;
while (!BattleMgr.s_Instance.IsAllStand(true))
{
yield return null;
fTime -= UnityEngine.Time.deltaTime;
if (fTime <= 0f)
{
break;
}
}
yield return new UnityEngine.WaitForSeconds(1f);

// 흑용족 스토리는 승리 음악이 나오지 않는다.
if (bVictorySnd && !BattleMgr.IsDragonBattle())
{
BattleMgr.s_Instance.SetVictoryBg();
}

// In hero story stages the victory heals by the same formula as RoundClearHpRecover.
if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
{
float hpRecover = this.baseObj.heroStatus.HPRecovery + this.fIncHpRecoverByParty;
this.AddHp(this, this.baseObj.heroStatus.HitPoint * 0.1f + hpRecover);
float recoverMana = this.baseObj.heroStatus.MPRecovery + this.fIncManaRecoverByParty;
this.AddMana(this.MaxManaPoint * 0.1f + recoverMana);
}
topAnimState = AnimState.none;
skillAnimState = AnimState.none;
tempAnimState = AnimState.none;
baseAnimState = AnimState.run;
// Walks toward this slot's victory point at 2.5 times move speed, turning to face it each frame.
// The loop has no timeout and ends only when IsOnVictoryPoint succeeds.
while (true)
{
UnityEngine.Vector3 destDelta = BattleMgr.s_Instance.victoryPoints[iPos].transform.position - myTransform.position;
myTransform.position += destDelta.normalized * m_fmoveSpeed * UnityEngine.Time.deltaTime * 2.5f;
RotateToDir(destDelta, 0f);
yield return null;
if (IsOnVictoryPoint(BattleMgr.s_Instance.victoryPoints[iPos].transform.position))
{
baseAnimState = AnimState.stand;
break;
}
}

// A summon is placed beside its owner, 0.5 lower on x and 0.5 higher on z, instead of at its own
// point.
if (ownerObj != null && IsSummon())
{
myTransform.position = new UnityEngine.Vector3(ownerObj.transform.position.x - 0.5f, ownerObj.transform.position.y, ownerObj.transform.position.z + 0.5f);
}

// Turns toward the camera on the horizontal plane only, since the character's own height is kept.
myTransform.LookAt(new UnityEngine.Vector3(UnityEngine.Camera.main.transform.position.x, myTransform.position.y, UnityEngine.Camera.main.transform.position.z));
// The victory pose plays only if the clip exists; otherwise the character just stands.
if (anim.IsAnimClip(EnumNames.GetName(AnimState.victory)))
{
if (bVictorySnd)
{
if (EpicTales.s_Instance.m_bBgmSoundPaly)
{
EpicTales.s_Instance.m_audioBoxMgr.AHPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.maxHighCutoffFrequency;
EpicTales.s_Instance.m_audioBoxMgr.ALPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.minLowCutoffFrequency;
}
if (m_SoundPlayer != null)
{
m_SoundPlayer.Sound_Victory(false);
}
}
topAnimState = AnimState.victory;
skillAnimState = AnimState.none;
tempAnimState = AnimState.none;
baseAnimState = AnimState.stand;
yield return new UnityEngine.WaitForSeconds(anim.GetClipPlayTime(EnumNames.GetName(AnimState.victory)));
// The pose is cleared only if nothing replaced topAnimState during the wait.
if (topAnimState == AnimState.victory)
{
topAnimState = AnimState.none;
}
}
else
{
topAnimState = AnimState.none;
skillAnimState = AnimState.none;
tempAnimState = AnimState.none;
baseAnimState = AnimState.stand;
}
}

public void RunAnim(bool hpRecovery = true)
{
DisablePathFinding();
myTransform.localRotation = UnityEngine.Quaternion.Euler(myTransform.localRotation.x, 90f, myTransform.localRotation.z);
// These vnums run with run_active while guardUpBuff is set; all others use run.
if (((m_iVnum == 12005 || m_iVnum == 13010 || m_iVnum == 15006) && guardUpBuff) || ((m_iVnum == 14035 || m_iVnum == 15044) && guardUpBuff))
{
baseAnimState = AnimState.run_active;
}
else
{
baseAnimState = AnimState.run;
}
if (hpRecovery)
{
RoundClearHpRecover();
}
}

/// <summary>
/// Restores a tenth of max HP plus HPRecovery plus the party bonus. For example, 1000 HitPoint, 20
/// HPRecovery and 5 bonus gives 125 HP. Mana uses the same formula with MaxManaPoint.
/// </summary>
public void RoundClearHpRecover()
{
float hpRecover = baseObj.heroStatus.HPRecovery + fIncHpRecoverByParty;
AddHp(this, baseObj.heroStatus.HitPoint * 0.1f + hpRecover);
float recoverMana = baseObj.heroStatus.MPRecovery + fIncManaRecoverByParty;
AddMana(MaxManaPoint * 0.1f + recoverMana);
}

/// <summary>
/// Only one shooter per shooterType is kept; a second one with the same type is logged and ignored,
/// and the first stays.
/// </summary>
public void SignInShooter(BulletShooter recvShooter)
{
if (shooterDic.ContainsKey(recvShooter.shooterType))
{
DBG.LogError(name + "'s shooter type " + recvShooter.shooterType + " is overwrite");
return;
}
shooterDic.Add(recvShooter.shooterType, recvShooter);
}
/// <summary>
/// Outside a battle the stored info is returned as it is. In battle the owner, main target and auto
/// flag are refreshed first. Players follow BattleMgr's auto setting, monsters are always auto, and
/// any other unit keeps its previous value.
/// </summary>
public sHeroInfo GetHeroInfo()
{
if (BattleMgr.s_Instance == null)
{
return Heroinfo;
}
Heroinfo.heroObj = this;
Heroinfo.targetObj = m_MainTarget;
if (IsPlayer())
{
Heroinfo.autoBattle = BattleMgr.s_Instance.m_bAutoBattle;
}
else if (IsMonster())
{
Heroinfo.autoBattle = true;
}
return Heroinfo;
}
/// <summary>
/// Removes a summon without dying, and only when summonData.bExtinction is set. Unlike SetDead it
/// calls no dead handlers, plays no die animation, gives no rewards and despawns through
/// CoSummonDeSpawn.
/// </summary>
public void SetExtinction(CharObj attacker = null)
{
if (!summonData.bExtinction)
{
return;
}

// Removing one of these summons puts the owner's AUTO2 skill on its full cooldown.
if (m_iVnum == 1010 || m_iVnum == 1011 || m_iVnum == 1012 || m_iVnum == 1013)
{
if (ownerObj != null)
{
int iAutoSkill = ownerObj.baseObj.GetSkillIndex(eSkillType.AUTO2);
ownerObj.skillCoolTime[iAutoSkill] = ownerObj.baseObj.skillSlot[iAutoSkill].m_fSkillCooltime;
}
}

if (IsSummon())
{
Hp = 0f;
if (myHud)
{
myHud.SetPoint(0f);
}
}
if (attacker != null)
{
CreateVFX("Common/Fx_Ghost", attacker, 0f);
}
base.gameObject.tag = "Died";
DisablePathFinding();
baseAnimState = AnimState.stand;
tempAnimState = AnimState.none;
topAnimState = AnimState.none;
skillAnimState = AnimState.none;
m_bAttackCancel = false;
m_bUsingAttack = false;
m_bUsingSkill = false;
m_bUsingUserSkill = false;
fAddAttackDistance = 0f;
fSilenceTime = 0f;
m_MainTarget = null;
m_MarkTarget = null;
m_fAttackRandomDelayTime = AttackDelay + fAddAttackSpeed;
InitBuff();
StartCoroutine(CoSummonDeSpawn());
}

public virtual bool SetDead(bool notifyAction = true)
{
// Dead notify handlers can stop the death. The first that returns true makes SetDead return false
// before any state changes.
if (notifyAction && this.deadNotifyAction != null)
{
System.Delegate[] invocationList = this.deadNotifyAction.GetInvocationList();
for (int i = 0; i < invocationList.Length; i++)
{
ActionNotifyEventBasic evt = invocationList[i] as ActionNotifyEventBasic;
if (evt.Invoke(this))
{
return false;
}
}
}

if (m_iVnum == 1207 && bEmilyPossesion == false)
{
MarioObj marioObj = this.ownerObj as MarioObj;
if (BattleMgr.s_Instance.fRoundTime > 0f)
{
marioObj.MarioPassive2();
}
}

if (m_iVnum == 1010 || m_iVnum == 1011 || m_iVnum == 1012 || m_iVnum == 1013)
{
if (ownerObj != null)
{
int iAutoSkill = ownerObj.baseObj.GetSkillIndex(eSkillType.AUTO2);
ownerObj.skillCoolTime[iAutoSkill] = ownerObj.baseObj.skillSlot[iAutoSkill].m_fSkillCooltime;
}
}

if (IsSummon())
{
Hp = 0f;
if (myHud)
{
myHud.SetPoint(0f);
}
}

base.gameObject.tag = "Died";
DisablePathFinding();

// Abyss bosses keep their current base animation instead of switching to die.
if (!bAbyssBoss)
{
baseAnimState = AnimState.die;
}
tempAnimState = AnimState.none;
topAnimState = AnimState.none;
skillAnimState = AnimState.none;
m_bAttackCancel = false;
m_bUsingAttack = false;
m_bUsingSkill = false;
m_bUsingUserSkill = false;
fAddAttackDistance = 0f;
fSilenceTime = 0f;
m_MainTarget = null;
m_MarkTarget = null;
m_fAttackRandomDelayTime = AttackDelay + fAddAttackSpeed;

InitBuff();

if (trailController != null)
{
trailController.OffTrailVFX(0);
}
// ReleaseBuff is called only while IsDead reports true, but the list is emptied afterwards either
// way.
for (int i = buffAttrList.Count - 1; i >= 0; i--)
{
if (IsDead() == true)
{
buffAttrList[i].ReleaseBuff();
}
}

this.buffAttrList.Clear();

// Summons flagged bWithDead die with their owner through a call back into SetDead.
if (summonList.Count > 0)
{
for (int i = 0; i < summonList.Count; i++)
{
CharObj cobj = summonList[i];
if (cobj == null || cobj.IsDead() == true || cobj.summonData.bWithDead == false)
{
continue;
}
cobj.SetDead(true);
}
}

// The keys are copied first so the dictionary is not enumerated while shooters release their
// pools.
System.Collections.Generic.List<eShooterType> shooterKeylist = new System.Collections.Generic.List<eShooterType>(shooterDic.Keys);
for (int i = 0; i < shooterKeylist.Count; i++)
{
shooterDic[shooterKeylist[i]].ReleasePool();
}
if (IsMonster() && !IsSummon())
{
// In these stage types each monster death updates the counts. When the dead count equals the
// round's dead[0], spawn group 0 is called; when it equals dead[1], group 1 is called. For
// example, with dead[0] = 3, the third kill spawns group 0.
if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon || (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && BattleMgr.s_Instance.GetCameraMove()) || EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial || EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland || EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland || EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting || EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
{
BattleMgr.s_Instance.iTotalMonster--;
BattleMgr.s_Instance.iDaedMonster++;
if (BattleMgr.s_Instance.iTotalMonster > 0)
{
if (BattleMgr.s_Instance.iDaedMonster == EpicTales.s_Instance.stageInfo.GetNowRoundData(BattleMgr.s_Instance.roundCount).dead[0])
{
BattleMgr.s_Instance.MonsterSpawn(0);
}
else if (BattleMgr.s_Instance.iDaedMonster == EpicTales.s_Instance.stageInfo.GetNowRoundData(BattleMgr.s_Instance.roundCount).dead[1])
{
BattleMgr.s_Instance.MonsterSpawn(1);
}
}
if (EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland)
{
BattleMgr.s_Instance.IncRankEventMonster(this.baseObj.m_bBoss);
}
}
else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
{
BattleMgr.s_Instance.MonsterSpawn(0);
BattleMgr.s_Instance.IncKillMonster(this.bPointMon, this);
}
if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure || EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon || EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland || EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting || EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
{
// On the last round the stage counts as cleared only if every enemy slot is empty or dead. A
// cleared stage calls the reward drop with the true flag, and otherwise it uses the normal drop.
if (BattleMgr.s_Instance.roundCount + 1 >= EpicTales.s_Instance.stageInfo.roundInfo.Count)
{
bool bClearStage = true;
for (int j = 0; j < BattleMgr.s_Instance.m_EnemyCharList.Length; j++)
{
CharObj o = BattleMgr.s_Instance.m_EnemyCharList[j];
if (o == null || o.IsDead())
{
continue;
}
bClearStage = false;
}

if (bClearStage && EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && !BattleMgr.s_Instance.GetCameraMove())
{
EpicTales.s_Instance.CheckRewardItemDrop(myTransform.position, true);
BattleMgr.s_Instance.SetBattleGold(true);
}
else if (bClearStage && BattleMgr.s_Instance.iTotalMonster <= 0)
{
EpicTales.s_Instance.CheckRewardItemDrop(myTransform.position, true);
BattleMgr.s_Instance.SetBattleGold(true);
}
else
{
EpicTales.s_Instance.CheckRewardItemDrop(myTransform.position);
BattleMgr.s_Instance.SetBattleGold(false);
}
}
else
{
EpicTales.s_Instance.CheckRewardItemDrop(myTransform.position);
BattleMgr.s_Instance.SetBattleGold(false);
}
BattleMgr.s_Instance.SetRewardMoneyDrop(myTransform.position, BattleMgr.s_Instance.iMonGold);
}
}
if (charRing)
{
charRing.gameObject.SetActive(false);
}
if (BattleMgr.s_Instance != null)
{
// Despawning starts only inside a battle; the method returns true to report the death went
// through.
StartCoroutine(CoDeSpawn());
}

return true;
}

public void DeleteBuff(eBuffType buffType, float buffLevel)
{
// Deleting good buffs can be resisted by chance through fGoodDelResistPer, shown as floating text.
if (buffType == eBuffType.Good && IsEffectResist(this.fGoodDelResistPer))
{
if (this.myHud)
{
myHud.AddText("Good Clear Resist", UnityEngine.Color.white, 0.1f, 0f, 0f);
}
return;
}

System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
for (int i = 0; i < BuffDataList.Count; i++)
{
if (BuffDataList[i].clearType && BuffDataList[i].buffType == buffType)
{
list.Add(i);
}
}
if (list.Count <= 0)
{
return;
}
// Random.Range with integers never returns its upper bound, so one matching clearable buff index
// is chosen uniformly. Its attacker level is then tested against buffLevel with IsSkillActivate.
int index = UnityEngine.Random.Range(0, list.Count);
float attLevel = BuffDataList[list[index]].attackerLevel;
int num = 0;
if (IsSkillActivate(attLevel, buffLevel))
{
num++;
}
}

/// <summary>
/// Calls RemoveBuff on every buff that implements iRemoveAbleBuff, permanent or not; other buffs
/// are left in place.
/// </summary>
public void InitBuff()
{
for (int i = 0; i < buffAttrList.Count; i++)
{
iRemoveAbleBuff removeAbleBuff = buffAttrList[i] as iRemoveAbleBuff;
if (removeAbleBuff != null)
{
removeAbleBuff.RemoveBuff();
}
}
}
}
