/*
 * Runs a timed tap gauge for a character's final skill and turns the tap timing into
 * charObj.maxRatio (0, 50 or 100) plus a result text. InitMaxFinal must be called first: it places
 * the gauge beside the character, mutes other characters' sounds and loads the thresholds for the
 * hero's gauge type. InitFinalTime then starts the countdown that Update drives. For a player
 * outside the Arena without AutoCritical, time slows to 0.1 and a ring grows, holds and shrinks
 * within a two real second countdown, and OnClick grades the tap by the ring's scale; HeroBattle
 * grades the other cases. A 0.5 second result phase then shows the text, plays the final animation
 * and deactivates the object, and OnDisable restores sounds and UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaxSimpleFinalSkillMgr : MonoBehaviour {
    /// <summary>
    /// Root of the gauge UI; InitMaxFinal moves it beside the character's on-screen position.
    /// </summary>
    public GameObject gageObj;
    /// <summary>
    /// Visible only during the interactive window; it is hidden on a tap, on a miss, at the end of
    /// the first phase and in OnDisable.
    /// </summary>
    public GameObject magicCircle;
    /// <summary>
    /// Its localScale.x is both what the player sees and the value OnClick grades.
    /// </summary>
    public GameObject magicRing;
    public RectTransform magicLine1;
    public RectTransform magicLine2;
    /// <summary>
    /// Shown only for the Type3 gauges, the only group with a nonzero fFail miss zone.
    /// </summary>
    public GameObject magicHole;
    public GameObject descObj;
    /// <summary>
    /// OnClick shows index 2 on a perfect tap, so the array needs at least three entries.
    /// </summary>
    public GameObject[] maxTextObj;
    public Image maxBg;
    public Image maxBg2;
    /// <summary>
    /// Index 2 is used for both backgrounds on a perfect tap.
    /// </summary>
    public Sprite[] maxBgSpr;

    /// <summary>
    /// Set by InitFinalTime; Update does nothing until it is true.
    /// </summary>
    private bool finalSkill = false;
    private CharObj charObj = null;
    /// <summary>
    /// True once OnClick has graded a tap; it freezes the ring and blocks both the miss branch and
    /// further taps.
    /// </summary>
    private bool isClick = false;
    /// <summary>
    /// Countdown in real seconds, set by InitFinalTime to 2.0 or 0.2 and then to 0.5 for the result
    /// phase.
    /// </summary>
    private float finalTime = 1.0f;
    /// <summary>
    /// True during the graded phase, false during the 0.5 second result phase that follows it.
    /// </summary>
    private bool bFirstTime = true;
    /// <summary>
    /// Guard so the result-phase hiding runs once per activation.
    /// </summary>
    private bool bMagicHide = false;
    /// <summary>
    /// Guard so the miss or auto-grade step runs once per activation.
    /// </summary>
    private bool bMagicFail = false;
    /// <summary>
    /// Result text chosen by OnClick, HeroBattle or the miss branch, shown on the HUD when the
    /// graded phase ends.
    /// </summary>
    private string sSkillEffText;
    private eGaugeType gaugeType;

    /// <summary>
    /// Set only while the ring shrinks; OnClick ignores taps until then.
    /// </summary>
    private bool bFinalAction = false;
    /// <summary>
    /// Scale thresholds for grading: above fFail up to fPerfect is perfect, above fPerfect up to
    /// fGreat is great, anything else misses.
    /// </summary>
    private float fFail = 0.0f;
    private float fGreat = 0.0f;
    private float fPerfect = 0.0f;

    private float fGreatRatio = 0.0f;
    private float fPerfectRatio = 0.0f;

    /// <summary>
    /// Unit scale, so the ring's localScale.x equals the factor computed in Update.
    /// </summary>
    private Vector3 originRing = new Vector3(1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Hides the circle, texts, backgrounds and description before the first activation; the ring's
    /// scale is left for InitFinalTime to zero.
    /// </summary>
    void Awake () {
        magicCircle.SetActive(false);
        for (int i = 0; i < maxTextObj.Length; ++i) {
            maxTextObj[i].SetActive(false);
        }

        maxBg.gameObject.SetActive(false);
        maxBg2.gameObject.SetActive(false);
        descObj.SetActive(false);

        bMagicHide = false;
        bMagicFail = false;
    }

    /// <summary>
    /// Runs whenever the object is deactivated, including the last step of Update, and undoes what
    /// InitMaxFinal set up: flags, UI and the sound mutes.
    /// </summary>
    void OnDisable () {
        // Dead characters are skipped when clearing the tutorial skill flag.
        if (charObj != null && !charObj.IsDead()) {
            charObj.bTutoSkill = false;
        }

        bFirstTime = true;
        finalSkill = false;
        bFinalAction = false;
        isClick = false;

        magicCircle.SetActive(false);
        for (int i = 0; i < maxTextObj.Length; ++i) {
            maxTextObj[i].SetActive(false);
        }

        maxBg.gameObject.SetActive(false);
        maxBg2.gameObject.SetActive(false);
        descObj.SetActive(false);

        bMagicHide = false;
        bMagicFail = false;

        // Unmutes every non-null player with a sound player, including the casting character that
        // InitMaxFinal left unmuted.
        for (int i = 0; i < BattleMgr.s_Instance.arrPlayerList.Count; ++i) {
            if (BattleMgr.s_Instance.arrPlayerList[i] == null) {
                continue;
            }

            if (BattleMgr.s_Instance.arrPlayerList[i].m_SoundPlayer != null) {
                BattleMgr.s_Instance.arrPlayerList[i].m_SoundPlayer.SoundMute(false);
            }
        }

        // Mirrors InitMaxFinal: in a dragon battle only the first enemy slot was muted, so only it
        // is unmuted.
        if (BattleMgr.IsDragonBattle() && BattleMgr.s_Instance.m_EnemyCharList.Length > 0 && BattleMgr.s_Instance.m_EnemyCharList[0] != null) {
            BattleMgr.s_Instance.m_EnemyCharList[0].m_SoundPlayer.SoundMute(false);
        } else {
            for (int i = 0; i < BattleMgr.s_Instance.arrMonsterList.Count; ++i) {
                if (BattleMgr.s_Instance.arrMonsterList[i] == null) {
                    continue;
                }

                if (BattleMgr.s_Instance.arrMonsterList[i].m_SoundPlayer != null) {
                    BattleMgr.s_Instance.arrMonsterList[i].m_SoundPlayer.SoundMute(false);
                }
            }
        }

        // Pairs with HitSoundMute(true) in InitMaxFinal.
        EpicTales.s_Instance.m_audioBoxMgr.HitSoundMute(false);
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Stays idle until InitFinalTime starts the countdown.
        if (!finalSkill) {
            return;
        }

        if (BattleMgr.s_Instance != null) {
            // While CheckGameState is false the countdown is frozen, and a time scale at or below
            // 1 (including 0) is set to 1; a scale above 1 is left alone.
            if (!BattleMgr.s_Instance.CheckGameState()) {
                if (Time.timeScale <= 1.0f) {
                    Time.timeScale = 1.0f;
                }

                return;
            }
        }

        // deltaTime is already multiplied by timeScale, so dividing recovers real time: at a scale
        // of 0.1, a 16 ms real frame gives deltaTime 0.0016 and still subtracts 0.016. At a scale
        // of 0 the countdown pauses instead of dividing by zero.
        if (Time.timeScale > 0.0f) {
            finalTime -= Time.deltaTime / Time.timeScale;
        }

        // 토치게이지 계산
        if (charObj.IsPlayer() && EpicTales.s_Instance.stageInfo.stageType != eStageType.Arena) {
            // Each gauge type runs the same three stages as finalTime falls from 2.0 to 0.4: grow
            // from 0 to 1, hold at 1, then shrink back to 0; only the stage lengths differ. For
            // Type1A at finalTime 1.65 the scale is (2.0 - 1.65) / 0.7 = 0.5, and at 0.65 it is
            // (0.65 - 0.4) / 0.5 = 0.5 while shrinking. A tap stops these updates and freezes the
            // ring. A gauge type not listed leaves the ring at 0 and bFinalAction false, so the
            // miss branch grades it.
            if (gaugeType == eGaugeType.Type1A) {
                if (!isClick && bFirstTime && finalTime <= 2.0f && finalTime > 1.3f) {
                    magicRing.transform.localScale = originRing * ((2.0f - finalTime) / 0.7f);
                } else if (!isClick && bFirstTime && finalTime <= 1.3f && finalTime > 0.9f) {
                    magicRing.transform.localScale = originRing;
                } else if (!isClick && bFirstTime && finalTime <= 0.9f && finalTime >= 0.4f) {
                    magicRing.transform.localScale = originRing * ((finalTime - 0.4f) / 0.5f);
                    // Taps count only from here on, so a tap while the ring grows or holds is
                    // ignored rather than graded.
                    bFinalAction = true;
                }
            } else if (gaugeType == eGaugeType.Type1B) {
                if (!isClick && bFirstTime && finalTime <= 2.0f && finalTime > 1.4f) {
                    magicRing.transform.localScale = originRing * ((2.0f - finalTime) / 0.6f);
                } else if (!isClick && bFirstTime && finalTime <= 1.4f && finalTime > 0.8f) {
                    magicRing.transform.localScale = originRing;
                } else if (!isClick && bFirstTime && finalTime <= 0.8f && finalTime >= 0.4f) {
                    magicRing.transform.localScale = originRing * ((finalTime - 0.4f) / 0.4f);
                    bFinalAction = true;
                }
            } else if (gaugeType == eGaugeType.Type1C) {
                if (!isClick && bFirstTime && finalTime <= 2.0f && finalTime > 1.2f) {
                    magicRing.transform.localScale = originRing * ((2.0f - finalTime) / 0.8f);
                } else if (!isClick && bFirstTime && finalTime <= 1.2f && finalTime > 0.8f) {
                    magicRing.transform.localScale = originRing;
                } else if (!isClick && bFirstTime && finalTime <= 0.8f && finalTime >= 0.4f) {
                    magicRing.transform.localScale = originRing * ((finalTime - 0.4f) / 0.4f);
                    bFinalAction = true;
                }
            } else if (gaugeType == eGaugeType.Type2A) {
                if (!isClick && bFirstTime && finalTime <= 2.0f && finalTime > 1.4f) {
                    magicRing.transform.localScale = originRing * ((2.0f - finalTime) / 0.6f);
                } else if (!isClick && bFirstTime && finalTime <= 1.4f && finalTime > 1.0f) {
                    magicRing.transform.localScale = originRing;
                } else if (!isClick && bFirstTime && finalTime <= 1.0f && finalTime >= 0.4f) {
                    magicRing.transform.localScale = originRing * ((finalTime - 0.4f) / 0.6f);
                    bFinalAction = true;
                }
            } else if (gaugeType == eGaugeType.Type2B) {
                if (!isClick && bFirstTime && finalTime <= 2.0f && finalTime > 1.6f) {
                    magicRing.transform.localScale = originRing * ((2.0f - finalTime) / 0.4f);
                } else if (!isClick && bFirstTime && finalTime <= 1.6f && finalTime > 1.2f) {
                    magicRing.transform.localScale = originRing;
                } else if (!isClick && bFirstTime && finalTime <= 1.2f && finalTime >= 0.4f) {
                    magicRing.transform.localScale = originRing * ((finalTime - 0.4f) / 0.8f);
                    bFinalAction = true;
                }
            } else if (gaugeType == eGaugeType.Type2C) {
                if (!isClick && bFirstTime && finalTime <= 2.0f && finalTime > 1.6f) {
                    magicRing.transform.localScale = originRing * ((2.0f - finalTime) / 0.4f);
                } else if (!isClick && bFirstTime && finalTime <= 1.6f && finalTime > 1.0f) {
                    magicRing.transform.localScale = originRing;
                } else if (!isClick && bFirstTime && finalTime <= 1.0f && finalTime >= 0.4f) {
                    magicRing.transform.localScale = originRing * ((finalTime - 0.4f) / 0.6f);
                    bFinalAction = true;
                }
            } else if (gaugeType == eGaugeType.Type3A) {
                if (!isClick && bFirstTime && finalTime <= 2.0f && finalTime > 1.6f) {
                    magicRing.transform.localScale = originRing * ((2.0f - finalTime) / 0.4f);
                } else if (!isClick && bFirstTime && finalTime <= 1.6f && finalTime > 1.2f) {
                    magicRing.transform.localScale = originRing;
                } else if (!isClick && bFirstTime && finalTime <= 1.2f && finalTime >= 0.4f) {
                    magicRing.transform.localScale = originRing * ((finalTime - 0.4f) / 0.8f);
                    bFinalAction = true;
                }
            } else if (gaugeType == eGaugeType.Type3B) {
                if (!isClick && bFirstTime && finalTime <= 2.0f && finalTime > 1.4f) {
                    magicRing.transform.localScale = originRing * ((2.0f - finalTime) / 0.6f);
                } else if (!isClick && bFirstTime && finalTime <= 1.4f && finalTime > 1.0f) {
                    magicRing.transform.localScale = originRing;
                } else if (!isClick && bFirstTime && finalTime <= 1.0f && finalTime >= 0.4f) {
                    magicRing.transform.localScale = originRing * ((finalTime - 0.4f) / 0.6f);
                    bFinalAction = true;
                }
            } else if (gaugeType == eGaugeType.Type3C) {
                if (!isClick && bFirstTime && finalTime <= 2.0f && finalTime > 1.7f) {
                    magicRing.transform.localScale = originRing * ((2.0f - finalTime) / 0.3f);
                } else if (!isClick && bFirstTime && finalTime <= 1.7f && finalTime > 1.2f) {
                    magicRing.transform.localScale = originRing;
                } else if (!isClick && bFirstTime && finalTime <= 1.2f && finalTime >= 0.4f) {
                    magicRing.transform.localScale = originRing * ((finalTime - 0.4f) / 0.8f);
                    bFinalAction = true;
                }
            } else if (gaugeType == eGaugeType.Type4A) {
                if (!isClick && bFirstTime && finalTime <= 2.0f && finalTime > 1.3f) {
                    magicRing.transform.localScale = originRing * ((2.0f - finalTime) / 0.7f);
                } else if (!isClick && bFirstTime && finalTime <= 1.3f && finalTime > 0.7f) {
                    magicRing.transform.localScale = originRing;
                } else if (!isClick && bFirstTime && finalTime <= 0.7f && finalTime >= 0.4f) {
                    magicRing.transform.localScale = originRing * ((finalTime - 0.4f) / 0.3f);
                    bFinalAction = true;
                }
            } else if (gaugeType == eGaugeType.Type4B) {
                if (!isClick && bFirstTime && finalTime <= 2.0f && finalTime > 1.3f) {
                    magicRing.transform.localScale = originRing * ((2.0f - finalTime) / 0.7f);
                } else if (!isClick && bFirstTime && finalTime <= 1.3f && finalTime > 0.8f) {
                    magicRing.transform.localScale = originRing;
                } else if (!isClick && bFirstTime && finalTime <= 0.8f && finalTime >= 0.4f) {
                    magicRing.transform.localScale = originRing * ((finalTime - 0.4f) / 0.4f);
                    bFinalAction = true;
                }
            } else if (gaugeType == eGaugeType.Type4C) {
                if (!isClick && bFirstTime && finalTime <= 2.0f && finalTime > 1.4f) {
                    magicRing.transform.localScale = originRing * ((2.0f - finalTime) / 0.6f);
                } else if (!isClick && bFirstTime && finalTime <= 1.4f && finalTime > 0.8f) {
                    magicRing.transform.localScale = originRing;
                } else if (!isClick && bFirstTime && finalTime <= 0.8f && finalTime >= 0.4f) {
                    magicRing.transform.localScale = originRing * ((finalTime - 0.4f) / 0.4f);
                    bFinalAction = true;
                }
            }
        }

        // finalTime reaching zero ends the current phase: the first time it starts the result
        // phase, the second time it finishes the skill.
        if (finalTime <= 0.0f) {
            if (bFirstTime) {
                bFirstTime = false;

                // The result phase lasts 0.5 real seconds, and timeScale returns to 1 so the
                // battle runs at normal speed while the result text shows.
                finalTime = 0.5f;
                Time.timeScale = 1.0f;

                magicCircle.SetActive(false);

                // Shows the result text set during the graded phase, then clears it so a later
                // activation starts empty.
                if (charObj.myHud) {
                    charObj.myHud.AddSkillText(sSkillEffText, Color.white, 0.0f, 0.0f, 0.0f);
                }

                sSkillEffText = "";
            } else {
                // The same flags are reset again by OnDisable, which the deactivation below
                // triggers and which also unmutes the sounds.
                bFirstTime = true;
                finalSkill = false;
                bFinalAction = false;
                isClick = false;

                // Calls beforeSpeedBattle before the final animation starts, as the pause and skip
                // buttons also do when resuming.
                BattleMgr.s_Instance.beforeSpeedBattle();
                
                charObj.FinalAnimation(1.0f, false, true, false);

                for (int i = 0; i < maxTextObj.Length; ++i) {
                    maxTextObj[i].SetActive(false);
                }

                maxBg.gameObject.SetActive(false);
                maxBg2.gameObject.SetActive(false);
                descObj.SetActive(false);

                // Deactivation runs OnDisable, so a later use needs InitMaxFinal and then
                // InitFinalTime again.
                gameObject.SetActive(false);
            }
        } else if (!isClick && bFirstTime && finalTime < 0.4f) {
            // A one-shot: later frames return here, without touching the rest of Update, until
            // finalTime reaches zero.
            if (bMagicFail) {
                return;
            }

            bMagicFail = true;

            // Zeroing the scale hides the ring at the moment of the miss.
            magicRing.transform.localScale = originRing * 0.0f;

            // Monsters, Arena stages and AutoCritical get no tap and take their grade from
            // HeroBattle.
            if (charObj.IsMonster() || EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena || EpicTales.s_Instance.PaidBuff.AutoCritical) {
                HeroBattle();
            } else {
                magicCircle.SetActive(false);

                BattleMgr.s_Instance.skillNamePanel.SetActive(false);

                for (int i = 0; i < maxTextObj.Length; ++i) {
                    maxTextObj[i].SetActive(false);
                }

                maxBg.gameObject.SetActive(false);
                maxBg2.gameObject.SetActive(false);
                descObj.SetActive(false);

                // A player who never tapped gets string 6066 and a ratio of 0, the same as a tap
                // outside both bands in OnClick.
                sSkillEffText = Translation.GetStr(6066);
                charObj.maxRatio = 0.0f;
            }
        } else if (!bFirstTime && finalTime <= 0.3f) {
            if (bMagicHide) {
                return;
            }

            bMagicHide = true;

            for (int i = 0; i < maxTextObj.Length; ++i) {
                maxTextObj[i].SetActive(false);
            }

            maxBg.gameObject.SetActive(false);
            maxBg2.gameObject.SetActive(false);
            descObj.SetActive(false);
        }
    }

    /// <summary>
    /// Must run before InitFinalTime: it stores the character the other methods read, and ends by
    /// activating the object so Update runs.
    /// </summary>
    public void InitMaxFinal(CharObj obj) {
        charObj = obj;

        Vector3 pos = Vector3.zero;
        // Flattens the character to the ground (y = 0) and projects it through the main camera to
        // viewport coordinates. It then maps that point back to world space through the camera
        // under goodsInfo's parent, so the gauge lands at the same screen spot on that camera's
        // layer.
        Vector3 worldPos = new Vector3(charObj.gameObject.transform.position.x, 0.0f, charObj.gameObject.transform.position.z);
        pos = Camera.main.WorldToViewportPoint(worldPos);
        pos.z = 0.0f;
        pos = BattleMgr.s_Instance.goodsInfo.transform.parent.GetComponentInChildren<Camera>().ViewportToWorldPoint(pos);

        // The gauge sits one unit toward the side the character faces and half a unit above the
        // projected point.
        float dir = 1.0f;
        if (charObj.transform.forward.x < 0.0f) {
            dir = -1.0f;
        }

        gageObj.transform.position = new Vector3(pos.x + dir, pos.y + 0.5f, pos.z);

        EpicTales.s_Instance.m_audioBoxMgr.PlayFinalSound(20, -1, false);
        EpicTales.s_Instance.m_audioBoxMgr.SetAHPFControl(3.0f, 2.0f);

        // Mutes every other player; the casting character is skipped so its own sounds keep
        // playing.
        for (int i = 0; i < BattleMgr.s_Instance.arrPlayerList.Count; ++i) {
            if (BattleMgr.s_Instance.arrPlayerList[i] == null) {
                continue;
            }

            if (BattleMgr.s_Instance.arrPlayerList[i] == obj ) {
                continue;
            }

            if (BattleMgr.s_Instance.arrPlayerList[i].m_SoundPlayer != null) {
                BattleMgr.s_Instance.arrPlayerList[i].m_SoundPlayer.SoundMute(true);
            }
        }

        // In a dragon battle only the first enemy slot is muted. Otherwise each monster except the
        // caster is muted, which matters when the caster is a monster.
        if (BattleMgr.IsDragonBattle() && BattleMgr.s_Instance.m_EnemyCharList.Length > 0 && BattleMgr.s_Instance.m_EnemyCharList[0] != null) {
            BattleMgr.s_Instance.m_EnemyCharList[0].m_SoundPlayer.SoundMute(true);
        } else {
            for (int i = 0; i < BattleMgr.s_Instance.arrMonsterList.Count; ++i) {
                if (BattleMgr.s_Instance.arrMonsterList[i] == null) {
                    continue;
                }

                if (BattleMgr.s_Instance.arrMonsterList[i] == obj) {
                    continue;
                }

                if (BattleMgr.s_Instance.arrMonsterList[i].m_SoundPlayer != null) {
                    BattleMgr.s_Instance.arrMonsterList[i].m_SoundPlayer.SoundMute(true);
                }
            }
        }

        // The description shows for players outside the Arena; AutoCritical is not part of this
        // check.
        if (charObj.IsPlayer() && EpicTales.s_Instance.stageInfo.stageType != eStageType.Arena) {
            descObj.SetActive(true);
        }

        EpicTales.s_Instance.m_audioBoxMgr.HitSoundMute(true);

        // The gauge type picks the grading bands and ring line sizes. The A, B and C variants of a
        // group share these values and differ only in the ring timing in Update. A type outside
        // all four groups keeps the previous activation's values, or zeros on the first.
        gaugeType = charObj.baseObj.heroElement.gaugeType;

        // Type1: perfect when the ring is at most 0.2, great up to 0.5.
        if (gaugeType == eGaugeType.Type1A || gaugeType == eGaugeType.Type1B || gaugeType == eGaugeType.Type1C) {
            fGreat = 0.5f;
            fPerfect = 0.2f;
            fFail = 0.0f;

            fGreatRatio = 30.0f;
            fPerfectRatio = 50.0f;

            magicLine1.sizeDelta = new Vector2(160.0f, 160.0f);
            magicLine2.sizeDelta = new Vector2(65.0f, 65.0f);
            magicHole.SetActive(false);
        } else if (gaugeType == eGaugeType.Type2A || gaugeType == eGaugeType.Type2B || gaugeType == eGaugeType.Type2C) {
            // Type2: the narrowest perfect band (0.15) and a wider great band up to 0.6.
            fGreat = 0.6f;
            fPerfect = 0.15f;
            fFail = 0.0f;

            fGreatRatio = 20.0f;
            fPerfectRatio = 60.0f;

            magicLine1.sizeDelta = new Vector2(190.0f, 190.0f);
            magicLine2.sizeDelta = new Vector2(48.0f, 48.0f);
            magicHole.SetActive(false);
        } else if (gaugeType == eGaugeType.Type3A || gaugeType == eGaugeType.Type3B || gaugeType == eGaugeType.Type3C) {
            // Type3: a ring at 0.1 or less misses, so a tap right at the end of the shrink fails
            // even though the ring is small.
            fGreat = 0.6f;
            fPerfect = 0.3f;
            fFail = 0.1f;

            fGreatRatio = 20.0f;
            fPerfectRatio = 60.0f;

            magicLine1.sizeDelta = new Vector2(190.0f, 190.0f);
            magicLine2.sizeDelta = new Vector2(95.0f, 95.0f);
            magicHole.SetActive(true);
        } else if (gaugeType == eGaugeType.Type4A || gaugeType == eGaugeType.Type4B || gaugeType == eGaugeType.Type4C) {
            // Type4: perfect up to 0.4, the widest perfect band of the four groups.
            fGreat = 0.6f;
            fPerfect = 0.4f;
            fFail = 0.0f;

            fGreatRatio = 20.0f;
            fPerfectRatio = 40.0f;

            magicLine1.sizeDelta = new Vector2(190.0f, 190.0f);
            magicLine2.sizeDelta = new Vector2(128.0f, 128.0f);
            magicHole.SetActive(false);
        }

        // Activation starts Update, which stays idle until InitFinalTime sets finalSkill.
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Starts the graded phase. It reads charObj, so InitMaxFinal must have run first.
    /// </summary>
    public void InitFinalTime() {
        // Interactive case: time slows to 0.1 while finalTime counts two real seconds, enough for
        // the full grow, hold and shrink cycle. Otherwise 0.2 seconds is left, already below the
        // 0.4 mark, so Update grades through HeroBattle at once.
        if (charObj.IsPlayer() && EpicTales.s_Instance.stageInfo.stageType != eStageType.Arena && !EpicTales.s_Instance.PaidBuff.AutoCritical) {
            Time.timeScale = 0.1f;
            finalTime = 2.0f;
        } else {
            finalTime = 0.2f;
        }

        finalSkill = true;
        isClick = false;

        if (charObj.IsPlayer() && EpicTales.s_Instance.stageInfo.stageType != eStageType.Arena && !EpicTales.s_Instance.PaidBuff.AutoCritical) {
            magicCircle.SetActive(true);
            // The ring starts at zero so it grows from nothing in Update.
            magicRing.transform.localScale = originRing * 0.0f;
        }

        // Clears the one-shot guards so a reused object can miss or hide again.
        bMagicHide = false;
        bMagicFail = false;

        EpicTales.s_Instance.m_audioBoxMgr.PlayFinalSound(21, -1, false);
    } 

    /// <summary>
    /// Grades one tap by the ring's current scale, setting the result text, charObj.maxRatio,
    /// camera shake and sound.
    /// </summary>
    public void OnClick() {
        // Auto-graded cases ignore taps; HeroBattle grades them instead.
        if (charObj.IsMonster() || EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena || EpicTales.s_Instance.PaidBuff.AutoCritical) {
            return;
        }

        // Only the first tap during the shrink stage of the graded phase counts.
        if (!bFirstTime || !finalSkill || isClick || !bFinalAction) {
            return;
        }

        isClick = true;
        magicCircle.SetActive(false);

        // Example for Type1A, where the shrinking scale is (finalTime - 0.4) / 0.5. The tap is
        // perfect when the scale is at most 0.2, that is finalTime in (0.4, 0.5], a 0.1 second
        // window. It is great up to 0.5, that is finalTime in (0.5, 0.65]. Both bands are open at
        // the bottom, so Type3's fFail of 0.1 turns the last part of the shrink into a miss.
        if (magicRing.transform.localScale.x <= fPerfect && magicRing.transform.localScale.x > fFail) {
            BattleMgr.s_Instance.skillNamePanel.SetActive(false);

            // Only the perfect grade shows a banner, using index 2 of the text and sprite arrays.
            maxTextObj[2].SetActive(true);
            maxBg.sprite = maxBgSpr[2];
            maxBg.gameObject.SetActive(true);
            maxBg2.sprite = maxBgSpr[2];
            maxBg2.gameObject.SetActive(true);

            sSkillEffText = Translation.GetStr(6068);
            charObj.maxRatio = 100.0f;

            BattleMgr.s_Instance.ShakeCamera(true);

            EpicTales.s_Instance.m_audioBoxMgr.PlayFinalSound(23, -1, false);
        } else if (magicRing.transform.localScale.x <= fGreat && magicRing.transform.localScale.x > fPerfect) {
            BattleMgr.s_Instance.skillNamePanel.SetActive(false);

            for (int i = 0; i < maxTextObj.Length; ++i) {
                maxTextObj[i].SetActive(false);
            }

            maxBg.gameObject.SetActive(false);
            maxBg2.gameObject.SetActive(false);

            sSkillEffText = Translation.GetStr(6067);
            charObj.maxRatio = 50.0f;

            BattleMgr.s_Instance.ShakeCamera(false);
            
            EpicTales.s_Instance.m_audioBoxMgr.PlayFinalSound(22, -1, false);
        } else {
            BattleMgr.s_Instance.skillNamePanel.SetActive(false);

            for (int i = 0; i < maxTextObj.Length; ++i) {
                maxTextObj[i].SetActive(false);
            }

            maxBg.gameObject.SetActive(false);
            maxBg2.gameObject.SetActive(false);

            sSkillEffText = Translation.GetStr(6066);
            charObj.maxRatio = 0.0f;
        }
    }

    /// <summary>
    /// Grades without a tap for monsters, Arena stages and AutoCritical; Update shows the result
    /// text when the graded phase ends.
    /// </summary>
    public void HeroBattle() {
        int num = UnityEngine.Random.Range(0, 2);

        // The roll is replaced by 0, so the branch taken sets string 6068, ratio 100 and sound 23.
        num = 0;

        magicCircle.SetActive(false);

        // Unlike OnClick's perfect branch, no banner, background or camera shake appears here.
        if (num == 0) {
            BattleMgr.s_Instance.skillNamePanel.SetActive(false);

            sSkillEffText = Translation.GetStr(6068);
            charObj.maxRatio = 100.0f;
            EpicTales.s_Instance.m_audioBoxMgr.PlayFinalSound(23, -1, false);
        } else {
            BattleMgr.s_Instance.skillNamePanel.SetActive(false);

            sSkillEffText = Translation.GetStr(6067);
            charObj.maxRatio = 50.0f;
            EpicTales.s_Instance.m_audioBoxMgr.PlayFinalSound(22, -1, false);
        }
    }
}
