/*
 * Plays a character's final-skill cutscene through one scene-wide instance. For a player outside
 * the Arena without the auto-critical buff, it also runs a timing gauge whose ring grows, holds
 * and then shrinks while the game runs in slow motion. Callers use InitCharBg to show the hero
 * background, then InitMaxFinal to bind the character, mute other sounds and pick the gauge
 * thresholds, then InitFinalTime to start the countdown; InitFinalTime reads charObj, so
 * InitMaxFinal must run first. Update drives two phases off finalTime: a gauge phase, where
 * OnClick grades the ring size as Fail, Great or Perfect and writes charObj.maxRatio, and a short
 * result phase that ends by playing the final animation and disabling the object. OnDisable resets
 * the shared flags and unmutes sounds, so disabling the object is how a run is torn down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MaxFinalSkillMgr : MonoBehaviour {

	/// <summary>
	/// Holds the most recent instance, set in Awake and cleared in OnDestroy.
	/// </summary>
	public static MaxFinalSkillMgr s_Instance = null;

	public Animation anim;
	public GameObject magicCircle;	
	public GameObject magicRing;
    public RectTransform magicLine1;
    public RectTransform magicLine2;
    public GameObject magicHole;
    public GameObject skillNameObj;

	public GameObject descObj;
	/// <summary>
	/// Result labels indexed 0 for Fail, 1 for Great and 2 for Perfect, as used by Update, OnClick
	/// and HeroBattle.
	/// </summary>
	public GameObject[] maxTextObj;
	public Image maxBg;
	public Image maxBg2;
	public GameObject maxPerObj;
	public Image maxPerText;
	/// <summary>
	/// Indexed by (int)(ratio / 10) - 2, so the ratios 20, 30, 40, 50 and 60 set in InitMaxFinal
	/// read entries 0 to 4; the array needs at least five entries.
	/// </summary>
	public Sprite[] maxPerTextSpr;
	public Image maxPerBg;

    public Text skillName;
	
    /// <summary>
    /// Only entry 2 is read, as the background for a Perfect result.
    /// </summary>
    public Sprite[] maxBgSpr;
	/// <summary>
	/// Entry 0 backs a Great result and entry 1 a Perfect one.
	/// </summary>
	public Sprite[] maxPerSpr;

	/// <summary>
	/// True from InitFinalTime until the result phase ends; while it is false, Update only follows
	/// the character.
	/// </summary>
	public bool finalSkill = false;	
    public GuideAnimation tutorialFrame;

	/// <summary>
	/// Filled in Start in the order the Animation component enumerates its states, and indexed by
	/// CharObj.finalAniNum.
	/// </summary>
	List<string> clipNames = new List<string>();
	/// <summary>
	/// Countdown in real seconds: 2 for the player gauge or 0.2 otherwise, then 0.5 for the result
	/// phase.
	/// </summary>
	private float finalTime = 1f;
	/// <summary>
	/// True during the gauge phase and false during the result phase that starts the first time
	/// finalTime reaches zero.
	/// </summary>
	private bool bFirstTime = true;
	private Vector3 originRing = new Vector3(1, 1, 1);

	private CharObj charObj;
	/// <summary>
	/// Set by the first accepted OnClick, so only one click is graded per gauge and Update stops
	/// scaling the ring.
	/// </summary>
	private bool isClick = false;
    /// <summary>
    /// Gate for OnClick; it is false only for the two tutorial characters, until Update pauses the
    /// game at the target ring size.
    /// </summary>
    private bool isTutoClick = false;
	/// <summary>
	/// One-shot guard so the result UI is hidden only once in the result phase.
	/// </summary>
	private bool bMagicHide = false;
	/// <summary>
	/// One-shot guard so the missed-click result is applied only once per gauge.
	/// </summary>
	private bool bMagicFail = false;
	private eGaugeType gaugeType;
    /// <summary>
    /// Becomes true once the ring starts shrinking; OnClick ignores input before that, so a click
    /// during growth or hold is not graded.
    /// </summary>
    private bool bFinalAction = false;
    /// <summary>
    /// Ring-scale thresholds set in InitMaxFinal: a scale in (fFail, fPerfect] is Perfect, a scale
    /// in (fPerfect, fGreat] is Great, and anything else is Fail.
    /// </summary>
    private float fFail;
    private float fGreat;
    private float fPerfect;
    /// <summary>
    /// Values written to charObj.maxRatio for Great and Perfect results.
    /// </summary>
    private float fGreatRatio;
    private float fPerfectRatio;

    public GameObject CharBg;
    public MeshRenderer[] CharImg;

	void Awake()
	{
		// DestroyImmediate removes the previous instance's component, so only one instance answers
		// through s_Instance.
		if(s_Instance)	DestroyImmediate(s_Instance);
		s_Instance = this;

        // CharBg is enabled first because GetComponentsInChildren skips renderers on inactive
        // objects; it is disabled again below once CharImg is cached.
        CharBg.gameObject.SetActive(true);
        CharImg = CharBg.transform.FindChild("illust").gameObject.GetComponentsInChildren<MeshRenderer>();
		magicCircle.SetActive(false);
        magicHole.SetActive(false);
        skillNameObj.SetActive(false);
		for(int i = 0; i < maxTextObj.Length; ++i)
		{
			maxTextObj[i].SetActive(false);
		}		
		maxBg.gameObject.SetActive(false);
		maxBg2.gameObject.SetActive(false);
		maxPerObj.SetActive(false);
		descObj.SetActive(false);
        CharBg.SetActive(false);
		bMagicHide = false;
		bMagicFail = false;
	}

	void OnDestroy()
	{
		s_Instance = null;
	}

	/// <summary>
	/// Tears down whatever state a run left, whether it ended normally in Update or the object was
	/// disabled early: flags, UI, the tutorial flag on a living character, and the sound mutes set
	/// by InitMaxFinal.
	/// </summary>
	void OnDisable()
	{
		if(charObj != null && !charObj.IsDead()) charObj.bTutoSkill = false;

		bFirstTime = true;
		finalSkill = false;
        bFinalAction = false;
		isClick = false;
        isTutoClick = false;
        magicCircle.SetActive(false);
        magicHole.SetActive(false);
        skillNameObj.SetActive(false);

		for(int i = 0; i < maxTextObj.Length; ++i)
		{
			maxTextObj[i].SetActive(false);
		}		
		maxBg.gameObject.SetActive(false);
		maxBg2.gameObject.SetActive(false);
		maxPerObj.SetActive(false);
		descObj.SetActive(false);
		CharBg.SetActive(false);
		bMagicHide = false;
		bMagicFail = false;

		// Undoes the muting from InitMaxFinal for every non-null player and, outside dragon
		// battles, every non-null monster, the caster included.
		if(BattleMgr.s_Instance != null)
		{ 		
			for(int i = 0; i < BattleMgr.s_Instance.arrPlayerList.Count; i++)
			{
				if(BattleMgr.s_Instance.arrPlayerList[i] == null)	continue;
				if(BattleMgr.s_Instance.arrPlayerList[i].m_SoundPlayer != null)
					BattleMgr.s_Instance.arrPlayerList[i].m_SoundPlayer.SoundMute(false);			
			}

            // In a dragon battle InitMaxFinal muted only the first enemy character, so only that
            // character is unmuted here.
            if (BattleMgr.IsDragonBattle() && BattleMgr.s_Instance.m_EnemyCharList.Length > 0 && BattleMgr.s_Instance.m_EnemyCharList[0] != null)
            {
                BattleMgr.s_Instance.m_EnemyCharList[0].m_SoundPlayer.SoundMute(false);                
            }
            else
            {
                for (int i = 0; i < BattleMgr.s_Instance.arrMonsterList.Count; i++)
                {
                    if (BattleMgr.s_Instance.arrMonsterList[i] == null) continue;
                    if (BattleMgr.s_Instance.arrMonsterList[i].m_SoundPlayer != null)
                        BattleMgr.s_Instance.arrMonsterList[i].m_SoundPlayer.SoundMute(false);
                }
            }
        }

		EpicTales.s_Instance.m_audioBoxMgr.HitSoundMute (false);
	}

	// Use this for initialization
	void Start () 
	{
		// Start runs on the first enable; it records the clip names and then hides the object
		// until InitMaxFinal or InitCharBg activates it.
		foreach (AnimationState state in anim) {
			clipNames.Add(state.name);
		}
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Keeps the effect on the caster every frame, even outside a skill run.
		if( charObj != null)
		{
            this.gameObject.transform.position = charObj.gameObject.transform.position;
            this.gameObject.transform.rotation = charObj.gameObject.transform.rotation;
		}

		if( finalSkill == false)	return;

		// When BattleMgr.CheckGameState returns false, the countdown is frozen and any timeScale
		// of 1 or below, including slow motion and the tutorial pause, is set back to 1.
		if (BattleMgr.s_Instance != null && ! BattleMgr.s_Instance.CheckGameState()) 
		{
			if (Time.timeScale <= 1f) Time.timeScale = 1f;
			return;		
		}

		// Dividing by timeScale turns scaled deltaTime back into real time, so the gauge lasts 2
		// real seconds despite slow motion at 0.1. For example, a 1/60 s frame gives deltaTime of
		// about 0.00167, and dividing by 0.1 gives about 0.0167. At timeScale 0, the tutorial
		// pause, finalTime does not move.
		if(Time.timeScale > 0)    finalTime -= Time.deltaTime/ Time.timeScale ;

		// Only a player's gauge outside the Arena animates the ring; monsters and Arena runs reach
		// HeroBattle through the missed-click branch below.
		if(charObj.IsPlayer() && EpicTales.s_Instance.stageInfo.stageType != eStageType.Arena)
		{
            // Each gauge type scales the ring in three windows of finalTime: it grows from 0 to
            // full, holds at full, then shrinks back to 0 at finalTime 0.4. For Type1A, the scale
            // at 1.65 is (2 - 1.65) / 0.7 = 0.5, from 1.3 to 0.9 it is 1, and at 0.65 it is (0.65
            // - 0.4) / 0.5 = 0.5. Entering the shrink window sets bFinalAction, which lets OnClick
            // grade.
            if (gaugeType == eGaugeType.Type1A)
            {
                if (isClick == false && bFirstTime == true && finalTime <= 2f && finalTime > 1.3f)
                    magicRing.transform.localScale = originRing * (2 - finalTime) / 0.7f;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.3f && finalTime > 0.9f)
                    magicRing.transform.localScale = originRing;
                else if (isClick == false && bFirstTime == true && finalTime <= 0.9f && finalTime >= 0.4f)
                {
                    magicRing.transform.localScale = originRing * (finalTime - 0.4f) / 0.5f;
                    bFinalAction = true;
                }
            }
            else if (gaugeType == eGaugeType.Type1B)
            {
                if (isClick == false && bFirstTime == true && finalTime <= 2f && finalTime > 1.4f)
                    magicRing.transform.localScale = originRing * (2 - finalTime) / 0.6f;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.4f && finalTime > 0.8f)
                    magicRing.transform.localScale = originRing;
                else if (isClick == false && bFirstTime == true && finalTime <= 0.8f && finalTime >= 0.4f)
                {
                    magicRing.transform.localScale = originRing * (finalTime - 0.4f) / 0.4f;
                    bFinalAction = true;
                }
            }
            else if (gaugeType == eGaugeType.Type1C)
            {
                if (isClick == false && bFirstTime == true && finalTime <= 2f && finalTime > 1.2f)
                    magicRing.transform.localScale = originRing * (2 - finalTime) / 0.8f;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.2f && finalTime > 0.8f)
                    magicRing.transform.localScale = originRing;
                else if (isClick == false && bFirstTime == true && finalTime <= 0.8f && finalTime >= 0.4f)
                {
                    magicRing.transform.localScale = originRing * (finalTime - 0.4f) / 0.4f;
                    bFinalAction = true;
                }
            }
            else if (gaugeType == eGaugeType.Type2A)
            {
                if (isClick == false && bFirstTime == true && finalTime <= 2f && finalTime > 1.4f)
                    magicRing.transform.localScale = originRing * (2 - finalTime) / 0.6f;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.4f && finalTime > 1f)
                    magicRing.transform.localScale = originRing;
                else if (isClick == false && bFirstTime == true && finalTime <= 1f && finalTime >= 0.4f)
                {
                    magicRing.transform.localScale = originRing * (finalTime - 0.4f) / 0.6f;
                    bFinalAction = true;
                }
            }
            else if (gaugeType == eGaugeType.Type2B)
            {
                if (isClick == false && bFirstTime == true && finalTime <= 2f && finalTime > 1.6f)
                    magicRing.transform.localScale = originRing * (2 - finalTime) / 0.4f;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.6f && finalTime > 1.2f)
                    magicRing.transform.localScale = originRing;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.2f && finalTime >= 0.4f)
                {
                    magicRing.transform.localScale = originRing * (finalTime - 0.4f) / 0.8f;
                    bFinalAction = true;
                }
            }
            else if (gaugeType == eGaugeType.Type2C)
            {
                if (isClick == false && bFirstTime == true && finalTime <= 2f && finalTime > 1.6f)
                    magicRing.transform.localScale = originRing * (2 - finalTime) / 0.4f;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.6f && finalTime > 1f)
                    magicRing.transform.localScale = originRing;
                else if (isClick == false && bFirstTime == true && finalTime <= 1f && finalTime >= 0.4f)
                {
                    magicRing.transform.localScale = originRing * (finalTime - 0.4f) / 0.6f;
                    bFinalAction = true;
                }
            }
            else if (gaugeType == eGaugeType.Type3A)
            {
                if (isClick == false && bFirstTime == true && finalTime <= 2f && finalTime > 1.6f)
                    magicRing.transform.localScale = originRing * (2 - finalTime) / 0.4f;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.6f && finalTime > 1.2f)
                    magicRing.transform.localScale = originRing;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.2f && finalTime >= 0.4f)
                {
                    magicRing.transform.localScale = originRing * (finalTime - 0.4f) / 0.8f;
                    bFinalAction = true;
                }
            }
            else if (gaugeType == eGaugeType.Type3B)
            {
                if (isClick == false && bFirstTime == true && finalTime <= 2f && finalTime > 1.4f)
                    magicRing.transform.localScale = originRing * (2 - finalTime) / 0.6f;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.4f && finalTime > 1f)
                    magicRing.transform.localScale = originRing;
                else if (isClick == false && bFirstTime == true && finalTime <= 1f && finalTime >= 0.4f)
                {
                    magicRing.transform.localScale = originRing * (finalTime - 0.4f) / 0.6f;
                    bFinalAction = true;
                }
            }
            else if (gaugeType == eGaugeType.Type3C)
            {
                if (isClick == false && bFirstTime == true && finalTime <= 2f && finalTime > 1.7f)
                    magicRing.transform.localScale = originRing * (2 - finalTime) / 0.3f;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.7f && finalTime > 1.2f)
                    magicRing.transform.localScale = originRing;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.2f && finalTime >= 0.4f)
                {
                    magicRing.transform.localScale = originRing * (finalTime - 0.4f) / 0.8f;
                    bFinalAction = true;
                }
            }
            else if (gaugeType == eGaugeType.Type4A)
            {
                if (isClick == false && bFirstTime == true && finalTime <= 2f && finalTime > 1.3f)
                    magicRing.transform.localScale = originRing * (2 - finalTime) / 0.7f;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.3f && finalTime > 0.7f)
                    magicRing.transform.localScale = originRing;
                else if (isClick == false && bFirstTime == true && finalTime <= 0.7f && finalTime >= 0.4f)
                {
                    magicRing.transform.localScale = originRing * (finalTime - 0.4f) / 0.3f;
                    bFinalAction = true;
                }
            }
            else if (gaugeType == eGaugeType.Type4B)
            {
                if (isClick == false && bFirstTime == true && finalTime <= 2f && finalTime > 1.3f)
                    magicRing.transform.localScale = originRing * (2 - finalTime) / 0.7f;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.3f && finalTime > 0.8f)
                    magicRing.transform.localScale = originRing;
                else if (isClick == false && bFirstTime == true && finalTime <= 0.8f && finalTime >= 0.4f)
                {
                    magicRing.transform.localScale = originRing * (finalTime - 0.4f) / 0.4f;
                    bFinalAction = true;
                }
            }
            else if (gaugeType == eGaugeType.Type4C)
            {
                if (isClick == false && bFirstTime == true && finalTime <= 2f && finalTime > 1.4f)
                    magicRing.transform.localScale = originRing * (2 - finalTime) / 0.6f;
                else if (isClick == false && bFirstTime == true && finalTime <= 1.4f && finalTime > 0.8f)
                    magicRing.transform.localScale = originRing;
                else if (isClick == false && bFirstTime == true && finalTime <= 0.8f && finalTime >= 0.4f)
                {
                    magicRing.transform.localScale = originRing * (finalTime - 0.4f) / 0.4f;
                    bFinalAction = true;
                }
            }            

            // Requiring finalTime of 1 or less keeps this check out of the growth phase for both
            // tutorial gauges, so the scale tested is the shrinking one. Character 14011 (Type3C)
            // pauses at a scale of 0.3 or below, which is inside its Perfect band (0.1, 0.3];
            // 14021 (Type2C) pauses at 0.6 or below, inside its Great band (0.15, 0.6]. Setting
            // timeScale to 0 freezes finalTime and opens OnClick through isTutoClick.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial && isClick == false && bFirstTime == true && finalTime <= 1f)
            {
                if (magicRing.transform.localScale.x <= 0.3f)
                {                    
                    if (charObj.m_iVnum == 14011 && charObj.bTutoSkill)
                    {
                        isTutoClick = true;
                        Time.timeScale = 0f;
                    }
                }
                else if (magicRing.transform.localScale.x <= 0.6f)
                {
                    if (charObj.m_iVnum == 14021 && charObj.bTutoSkill)
                    {
                        isTutoClick = true;
                        Time.timeScale = 0f;
                    }
                }
            }
		}

        // The first time finalTime reaches zero ends the gauge and starts a 0.5 s result phase at
        // normal speed; the second time ends the whole run.
        if (finalTime <= 0f)
		{
			if(bFirstTime)
			{
				bFirstTime = false;
				finalTime = 0.5f;
                Time.timeScale = 1;

                magicCircle.SetActive(false);
                descObj.SetActive(false);
            }
            else
			{
				bFirstTime = true;
				finalSkill = false;
                bFinalAction = false;
				isClick = false;
                isTutoClick = false;

                // Restores battle flow, plays the caster's final animation, sets the main camera
                // back to layer 0 only, and disables the object, which fires OnDisable for the
                // rest of the cleanup.
                BattleMgr.s_Instance.beforeSpeedBattle();
				charObj.FinalAnimation(1f);
				
				for(int i = 0; i < maxTextObj.Length; ++i)
				{
					maxTextObj[i].SetActive(false);
				}
				
				maxBg.gameObject.SetActive(false);
				maxBg2.gameObject.SetActive(false);
				maxPerObj.SetActive(false);
				Camera.main.cullingMask = 1;
                gameObject.SetActive(false);
			}
		}
        else if (isClick == false && bFirstTime == true && finalTime < 0.4f)
		{// Fail
            if (bMagicFail)
                return;
            bMagicFail = true;

            magicRing.transform.localScale = originRing * 0f;

            // Monsters, Arena runs and the auto-critical buff never get a player gauge, so their
            // result comes from HeroBattle instead of a Fail.
            if (charObj.IsMonster() || EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena || EpicTales.s_Instance.PaidBuff.AutoCritical)
            {
                HeroBattle();
            }
            else
            {
                magicCircle.SetActive(false);
                maxTextObj[0].SetActive(true);
                maxBg.gameObject.SetActive(false);
                maxBg2.gameObject.SetActive(false);
                maxPerObj.SetActive(false);
                descObj.SetActive(false);
                charObj.maxRatio = 0;
            }
		}
		else if(bFirstTime ==false && finalTime <= 0.3f)
		{
			if(bMagicHide)		return;
			bMagicHide = true;
			for(int i = 0; i < maxTextObj.Length; ++i)
			{
				maxTextObj[i].SetActive(false);
			}
			maxBg.gameObject.SetActive(false);
			maxBg2.gameObject.SetActive(false);
			maxPerObj.SetActive(false);
			descObj.SetActive(false);
            CharBg.SetActive(false);
		}
	}	

    /// <summary>
    /// Shows the hero's background art and final-skill name and activates the object; it can run
    /// before InitMaxFinal, which hides the background again through CoHideCharBg.
    /// </summary>
    public void InitCharBg(int iHeroID)
	{ 
        CharBg.SetActive(true);
		gameObject.SetActive(true);

        for(int i = 0; i < CharImg.Length; ++i)
        {
            MeshRenderer image = CharImg[i];
            for (int j = 0; j < image.materials.Length; ++j)
            {
                Material material = image.materials[j];
                // Every material of every cached renderer gets the hero's background texture in
                // its "_diffuseTex" slot.
                material.SetTexture("_diffuseTex", EpicTales.s_Instance.getHeroBG(iHeroID).texture);
            }
        }

        EpicTales.s_Instance.m_audioBoxMgr.PlayFinalSound(39);

        // The name comes from the hero's FINAL skill entry in baseObjDic, looked up by iHeroID.
        skillName.text = Translation.GetStr(EpicTales.s_Instance.baseObjDic[iHeroID].GetSkill(eSkillType.FINAL).m_iSkillNameID);

        skillNameObj.SetActive(true);
    }

    private IEnumerator CoHideCharBg()
    {
        // WaitForSeconds counts scaled time, so if slow motion at 0.1 starts before the wait ends,
        // the background stays for up to 2 real seconds.
        yield return new WaitForSeconds(0.2f);
        CharBg.SetActive(false);
    }

	/// <summary>
	/// Binds the caster, starts its cutscene clip, mutes other sounds, blanks the main camera, and
	/// chooses the gauge type and its thresholds; it must run before InitFinalTime and OnClick,
	/// which read charObj and these thresholds.
	/// </summary>
	public void InitMaxFinal(CharObj obj)
	{
        StartCoroutine(CoHideCharBg());
		{
			anim.Stop();
			// An out-of-range finalAniNum falls back to the first clip; with three clips, a
			// finalAniNum of 3 or -1 plays clipNames[0].
			if(clipNames.Count <= obj.finalAniNum || obj.finalAniNum < 0)
				anim.clip = anim.GetClip(clipNames[0]);
			else
				anim.clip = anim.GetClip(clipNames[obj.finalAniNum]);

			anim.Play();
			charObj = obj;
            charObj.SpecialAnimation();
            this.gameObject.transform.position = obj.gameObject.transform.position;
            this.gameObject.transform.rotation = obj.gameObject.transform.rotation;
            EpicTales.s_Instance.m_audioBoxMgr.PlayFinalSound(20);
			EpicTales.s_Instance.m_audioBoxMgr.SetAHPFControl(3f, 2f);
			// Mutes every non-null player and monster except the caster; OnDisable unmutes them.
			for(int i = 0; i < BattleMgr.s_Instance.arrPlayerList.Count; i++)
			{
				if(BattleMgr.s_Instance.arrPlayerList[i] == null)	continue;
				if(BattleMgr.s_Instance.arrPlayerList[i] == obj)		continue;
				if(BattleMgr.s_Instance.arrPlayerList[i].m_SoundPlayer != null)
					BattleMgr.s_Instance.arrPlayerList[i].m_SoundPlayer.SoundMute(true);			
			}

            // Dragon battles mute only the first enemy character instead of the monster list.
            if (BattleMgr.IsDragonBattle() && BattleMgr.s_Instance.m_EnemyCharList.Length > 0 && BattleMgr.s_Instance.m_EnemyCharList[0] != null)
            {
                BattleMgr.s_Instance.m_EnemyCharList[0].m_SoundPlayer.SoundMute(true);
            }
            else
            { 
			for(int i = 0; i < BattleMgr.s_Instance.arrMonsterList.Count; i++)
			{
                if (BattleMgr.s_Instance.arrMonsterList[i] == null) continue;
                if (BattleMgr.s_Instance.arrMonsterList[i] == obj) continue;
				if(BattleMgr.s_Instance.arrMonsterList[i].m_SoundPlayer != null)
					BattleMgr.s_Instance.arrMonsterList[i].m_SoundPlayer.SoundMute(true);			
                }
			}
            
            // Only a player's gauge outside the Arena shows the description; Update and OnClick
            // hide it again.
            if (charObj.IsPlayer() && EpicTales.s_Instance.stageInfo.stageType != eStageType.Arena)
            {
                descObj.SetActive(true);
            }
            // Tutorial text appears for the two tutorial characters only while their bTutoSkill
            // flag is set.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial && charObj.m_iVnum == 14011 && charObj.bTutoSkill)
            {
                List<string> strList = new List<string>();
                strList.Add(Translation.GetStr(598));
                tutorialFrame.SetText(strList, true, 3f, 0.5f);
            }
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial && charObj.m_iVnum == 14021 && charObj.bTutoSkill)
            {
                List<string> strList = new List<string>();
                strList.Add(Translation.GetStr(594));
                strList.Add(Translation.GetStr(595));
                tutorialFrame.SetText(strList, true, 3f, 0.5f);
            }
			EpicTales.s_Instance.m_audioBoxMgr.HitSoundMute (true);
			// A culling mask of 0 makes the main camera render nothing while the cutscene plays;
			// Update sets it back to 1.
			Camera.main.cullingMask = 0;
            

			// The tutorial characters get fixed gauges so that their pause points in Update fall
			// inside the intended band; every other character uses its element's gauge type.
			if(EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial && charObj.m_iVnum == 14011 && charObj.bTutoSkill)	gaugeType = eGaugeType.Type3C;
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial && charObj.m_iVnum == 14021 && charObj.bTutoSkill) gaugeType = eGaugeType.Type2C;
            else gaugeType = charObj.baseObj.heroElement.gaugeType;

            // Each gauge family sets the band thresholds and ratios used by OnClick. For Type1, a
            // click at ring scale 0.15 is Perfect and writes 50, one at 0.35 is Great and writes
            // 30, and one at 0.6 is Fail and writes 0.
            if (gaugeType == eGaugeType.Type1A || gaugeType == eGaugeType.Type1B || gaugeType == eGaugeType.Type1C)
            {
                fGreat = 0.5f;
                fPerfect = 0.2f;
                fFail = 0f;
                fGreatRatio = 30f;
                fPerfectRatio = 50f;
                magicLine1.sizeDelta = new Vector2(320f, 320f);
                magicLine2.sizeDelta = new Vector2(130f, 130f);
                magicHole.SetActive(false);
            }
            else if (gaugeType == eGaugeType.Type2A || gaugeType == eGaugeType.Type2B || gaugeType == eGaugeType.Type2C)
            {
                fGreat = 0.6f;
                fPerfect = 0.15f;
                fFail = 0f;
                fGreatRatio = 20f;
                fPerfectRatio = 60f;
                magicLine1.sizeDelta = new Vector2(380f, 380f);
                magicLine2.sizeDelta = new Vector2(95f, 95f);
                magicHole.SetActive(false);
            }
            else if (gaugeType == eGaugeType.Type3A || gaugeType == eGaugeType.Type3B || gaugeType == eGaugeType.Type3C)
            {
                fGreat = 0.6f;
                fPerfect = 0.3f;
                fFail = 0.1f;
                fGreatRatio = 20f;
                fPerfectRatio = 60f;
                magicLine1.sizeDelta = new Vector2(380f, 380f);
                magicLine2.sizeDelta = new Vector2(190f, 190f);
                magicHole.SetActive(true);
            }
            else if (gaugeType == eGaugeType.Type4A || gaugeType == eGaugeType.Type4B || gaugeType == eGaugeType.Type4C)
            {
                fGreat = 0.6f;
                fPerfect = 0.4f;
                fFail = 0f;
                fGreatRatio = 20f;
                fPerfectRatio = 40f;
                magicLine1.sizeDelta = new Vector2(380f, 380f);
                magicLine2.sizeDelta = new Vector2(255f, 255f);
                magicHole.SetActive(false);
            }
        }
    
		gameObject.SetActive(true);	
	}

	/// <summary>
	/// Starts the countdown. A player gauge outside the Arena and without the auto-critical buff
	/// slows the game to 0.1 and gets 2 real seconds, with the ring starting at scale 0. Every
	/// other case gets 0.2 s, already below the 0.4 fail point, so Update goes straight to the
	/// missed-click branch and HeroBattle.
	/// </summary>
	public void InitFinalTime()
	{
		if(charObj.IsPlayer() && EpicTales.s_Instance.stageInfo.stageType != eStageType.Arena  && !EpicTales.s_Instance.PaidBuff.AutoCritical)
		{
			Time.timeScale = 0.1f;
			finalTime = 2f;	
		}
		else	finalTime = 0.2f;			

		finalSkill = true;
		isClick = false;
        // Only the tutorial characters start with clicks blocked; Update opens the gate when it
        // pauses the game.
        if(EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial && (charObj.m_iVnum == 14011 || charObj.m_iVnum == 14021) && charObj.bTutoSkill == true)
            isTutoClick = false;
        else
            isTutoClick = true;
        if (charObj.IsPlayer() && EpicTales.s_Instance.stageInfo.stageType != eStageType.Arena && !EpicTales.s_Instance.PaidBuff.AutoCritical)
		{
			magicCircle.SetActive(true);
			magicRing.transform.localScale = originRing*0f;
		}
		bMagicHide = false;
		bMagicFail = false;
		EpicTales.s_Instance.m_audioBoxMgr.PlayFinalSound(21);
	}

	/// <summary>
	/// Grades the ring size at the moment of the call. Input is ignored until the tutorial gate
	/// opens, outside the gauge phase, after a first click, before the ring starts shrinking, and
	/// for monsters, Arena runs and the auto-critical buff.
	/// </summary>
	public void OnClick()
	{
        if (isTutoClick == false)
            return;
		if(bFirstTime == false || finalSkill == false || isClick == true || bFinalAction == false)	return;		
		if(charObj.IsMonster()  || EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena || EpicTales.s_Instance.PaidBuff.AutoCritical)	return;

		isClick = true;

        magicCircle.SetActive(false);
        descObj.SetActive(false);

        // Only the x scale is compared, against the bands from InitMaxFinal; for Type2, a scale of
        // 0.1 is Perfect (0.15 or below) and 0.4 is Great (0.6 or below).
        if (magicRing.transform.localScale.x <= fPerfect && magicRing.transform.localScale.x > fFail)
		{// Perfect
			// Resumes slow motion after the tutorial pause, but only in the band each tutorial
			// character was paused in.
			if(EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial && charObj.m_iVnum == 14011 && charObj.bTutoSkill)
			{
				this.tutorialFrame.HideText();
				Time.timeScale = 0.1f;
			}
            maxTextObj[2].SetActive(true);
			maxBg.sprite = maxBgSpr[2];
			maxBg.gameObject.SetActive(true);
			maxBg2.sprite = maxBgSpr[2];
			maxBg2.gameObject.SetActive(true);
            // An fPerfectRatio of 50 gives (int)5 - 2 = 3, 60 gives 4 and 40 gives 2.
            int iMaxPerTextNum = (int)(fPerfectRatio/10f) - 2;
            maxPerText.sprite = maxPerTextSpr[iMaxPerTextNum];
            maxPerBg.sprite = maxPerSpr[1];
            maxPerObj.SetActive(true);
            charObj.maxRatio = fPerfectRatio;
            EpicTales.s_Instance.m_audioBoxMgr.PlayFinalSound(23);
		}
        else if (magicRing.transform.localScale.x <= fGreat && magicRing.transform.localScale.x > fPerfect)
		{// Great
			if(EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial && charObj.m_iVnum == 14021 && charObj.bTutoSkill)
			{
                this.tutorialFrame.HideText();
				Time.timeScale = 0.1f;
			}
            maxTextObj[1].SetActive(true);
            maxBg.gameObject.SetActive(false);
            maxBg2.gameObject.SetActive(false);
            // An fGreatRatio of 30 gives index 1 and 20 gives index 0.
            int iMaxPerTextNum = (int)(fGreatRatio / 10f) - 2;
            maxPerText.sprite = maxPerTextSpr[iMaxPerTextNum];
            maxPerBg.sprite = maxPerSpr[0];
            maxPerObj.SetActive(true);
            charObj.maxRatio = fGreatRatio;
            EpicTales.s_Instance.m_audioBoxMgr.PlayFinalSound(22);
		}
		else
		{// Fail
			maxTextObj[0].SetActive(true);
			maxBg.gameObject.SetActive(false);
			maxBg2.gameObject.SetActive(false);
			maxPerObj.SetActive(false);
            // A Fail writes 0 and shows no percentage.
            charObj.maxRatio = 0;
		}
	}

	/// <summary>
	/// Applies a result without player input for monsters, Arena runs and the auto-critical buff,
	/// showing the same UI and sound as a Perfect or Great click and writing the same maxRatio.
	/// </summary>
	public void HeroBattle()
	{
		int iRandom = Random.Range(0, 2);
        iRandom = 0;
		magicCircle.SetActive(false);
        descObj.SetActive(false);
		{
			if(iRandom == 0)	// Perfect
			{
                maxTextObj[2].SetActive(true);
                maxBg.sprite = maxBgSpr[2];
                maxBg.gameObject.SetActive(true);
                maxBg2.sprite = maxBgSpr[2];
                maxBg2.gameObject.SetActive(true);
                int iMaxPerTextNum = (int)(fPerfectRatio / 10f) - 2;
                maxPerText.sprite = maxPerTextSpr[iMaxPerTextNum];
                maxPerBg.sprite = maxPerSpr[1];
                maxPerObj.SetActive(true);
                charObj.maxRatio = fPerfectRatio;
                EpicTales.s_Instance.m_audioBoxMgr.PlayFinalSound(23);
			}
            else
			{// Great
                maxTextObj[1].SetActive(true);
                maxBg.gameObject.SetActive(false);
                maxBg2.gameObject.SetActive(false);
                int iMaxPerTextNum = (int)(fGreatRatio / 10f) - 2;
                maxPerText.sprite = maxPerTextSpr[iMaxPerTextNum];
                maxPerBg.sprite = maxPerSpr[0];
                maxPerObj.SetActive(true);
                charObj.maxRatio = fGreatRatio;
                EpicTales.s_Instance.m_audioBoxMgr.PlayFinalSound(22);
			}
		}
	}
}
