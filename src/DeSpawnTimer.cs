/*
 * Plays a sound picked by despawnKind and iDragonVnum when it starts, then counts deSpawnTime
 * seconds down in Update and, at zero, calls the BattleMgr method for that kind. The prologue kind
 * works differently: it stops the countdown and runs the EndTutorial coroutine. That coroutine
 * shows story lines one by one, each fading in, holding and fading out with its own narration
 * clip, and then hands control to BattleMgr.EndTutorial. PrologueClick sets bPrologueNext, which
 * the coroutine reads on its next frame to skip to the next line.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class DeSpawnTimer : MonoBehaviour
{
	/// <summary>
	/// Together with despawnKind, this picks the UI sound index in Start; values other than the
	/// five listed play nothing.
	/// </summary>
	public int					iDragonVnum;
	public eDespawnKind			despawnKind;
	/// <summary>
	/// Seconds left before expiry, counted down by Time.deltaTime.
	/// </summary>
	public float				deSpawnTime = 5.0f;
	/// <summary>
	/// Fallback texts for each story line; this array's length sets how many lines EndTutorial
	/// shows, so ms_StoryMsgID and m_NarrationClip need at least as many entries.
	/// </summary>
	public string[]				ms_StoryMsg;
	public int[]				ms_StoryMsgID;
	public Image				mi_BlackBG;
	public Text					mt_Story;

	public AudioSource			m_Narration;
	public PathAudioClip[]		m_NarrationClip;

	/// <summary>
	/// Set by PrologueClick and cleared by the coroutine once it has moved to the next line.
	/// </summary>
	private bool				bPrologueNext;
	private bool				bNarration;
	/// <summary>
	/// Cleared when the prologue coroutine starts so that later frames, with deSpawnTime still at
	/// or below zero, don't start it again.
	/// </summary>
	private bool				bUpdate = true;
	/// <summary>
	/// Becomes true once the first story line is set up; until then PrologueClick ignores clicks.
	/// </summary>
	private bool				bPrologueStory;

	// Use this for initialization
	void Start ()
	{
		if(despawnKind == eDespawnKind.eStart)
		{
			if(iDragonVnum == 4001)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(2);
			}
			else if(iDragonVnum == 4002)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(5);
			}
			else if(iDragonVnum == 4003)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(8);
			}
			else if(iDragonVnum == 4004)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(11);
			}
			else if(iDragonVnum == 4005)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(14);
			}
		}
		else if(despawnKind == eDespawnKind.eBreath)
		{
			if(iDragonVnum == 4001)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(0);
			}
			else if(iDragonVnum == 4002)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(3);
			}
			else if(iDragonVnum == 4003)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(6);
			}
			else if(iDragonVnum == 4004)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(9);
			}
			else if(iDragonVnum == 4005)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(12);
			}
		}
		else if(despawnKind == eDespawnKind.eDie)
		{
			if(iDragonVnum == 4001)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(1);
			}
			else if(iDragonVnum == 4002)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(4);
			}
			else if(iDragonVnum == 4003)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(7);
			}
			else if(iDragonVnum == 4004)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(10);
			}
			else if(iDragonVnum == 4005)
			{
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(13);
			}
		}
		else if(despawnKind == eDespawnKind.ePrologue)
		{
			EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(15);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Expiry calls into BattleMgr, so the countdown holds while no instance exists.
		if (BattleMgr.s_Instance == null)
		{
			return;
		}

		if (!bUpdate)
		{
			return;
		}

		deSpawnTime -= Time.deltaTime;

		if(deSpawnTime <= 0.0f)
		{
			if(despawnKind == eDespawnKind.eStart)
			{
				BattleMgr.s_Instance.InitAbyssBoss();
			}
			else if(despawnKind == eDespawnKind.eBreath)
			{
				BattleMgr.s_Instance.AbyssGameOver();
			}
			else if(despawnKind == eDespawnKind.eDie)
			{
				BattleMgr.s_Instance.AbyssClear();
			}else if (despawnKind == eDespawnKind.ePrologue )
			{
				// Without this, the tutorial object, which is not destroyed below, would start a
				// new coroutine and stop sounds on every frame.
				bUpdate = false;
				EpicTales.s_Instance.m_audioBoxMgr.StopUISound();
				StartCoroutine(EndTutorial()) ;
			}

			// Destroying the GameObject would also stop its coroutines, so in the tutorial it is
			// kept alive to let EndTutorial finish.
			if (EpicTales.s_Instance.stageInfo.stageType != eStageType.tutorial )
			{
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Skips the countdown: starts the boss at once and removes the timer.
	/// </summary>
	public void Click()
	{
		BattleMgr.s_Instance.InitAbyssBoss();

		Destroy(gameObject);
	}

	private IEnumerator EndTutorial()
	{
		// Clamps the shared filters so the high-pass cutoff is at least maxHighCutoffFrequency and
		// the low-pass cutoff at most minLowCutoffFrequency.
		if( EpicTales.s_Instance.m_audioBoxMgr.AHPF.cutoffFrequency < EpicTales.s_Instance.m_audioBoxMgr.maxHighCutoffFrequency )
		{
			EpicTales.s_Instance.m_audioBoxMgr.AHPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.maxHighCutoffFrequency;
		}
		if(EpicTales.s_Instance.m_audioBoxMgr.ALPF.cutoffFrequency > EpicTales.s_Instance.m_audioBoxMgr.minLowCutoffFrequency )
		{
			EpicTales.s_Instance.m_audioBoxMgr.ALPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.minLowCutoffFrequency;
		}
		float[] mf_Time = new float[3] { 0.2f, 7f, 0.2f };
		int nCnt = 0;
		mi_BlackBG.GetComponent<UIFadeFX>().enabled = true;

		// Gives the black background's fade two seconds before the first line appears.
		yield return new WaitForSeconds(2);


		bPrologueStory = true;
		float fTime = 0;
		mt_Story.color = new Color(1f, 1f, 1f, 0);
		// Uses the translated text for the line's ID, or falls back to ms_StoryMsg when the
		// translation is null or empty.
		string msg = Translation.GetStr(ms_StoryMsgID[nCnt]);
		if(string.IsNullOrEmpty(msg) )
		{
			msg = ms_StoryMsg[nCnt];
		}


		mt_Story.text = msg;

		LogoTimeState_E m_asAniState = LogoTimeState_E.FadeIn;

		while(true)
		{
			yield return null;
			// Each state's integer value indexes mf_Time, so fTime reaches 1 after that entry's
			// seconds; for example, 0.2 s at 0.05 s per frame takes four frames.
			fTime += Time.deltaTime / mf_Time[(int)m_asAniState];

			switch( m_asAniState )
			{
				case LogoTimeState_E.FadeIn:
					// Narration starts once per line, on the first fade-in frame; bNarration is
					// reset whenever the line changes.
					if(!bNarration )
					{
						bNarration = true;
						AfterNarrationInit(nCnt);
					}
					mt_Story.color = new Color(1f, 1f, 1f, fTime);
					break;
				case LogoTimeState_E.Stay:
						break;
				case LogoTimeState_E.FadeOut:
					mt_Story.color = new Color(1f, 1f, 1f, 1f- fTime);
					break;
			}

			if(fTime >= 1f || bPrologueNext)
			{
				// A click drops the rest of the current line and starts the next line's fade-in
				// from zero alpha; after the last line, the text is hidden and the loop ends.
				if (bPrologueNext)
				{
					bPrologueNext = false;
					nCnt++;
					if(ms_StoryMsg.Length == nCnt)
					{
						mt_Story.color = new Color(1f, 1f, 1f, 0);
						break;
					}

					bNarration = false;

					m_asAniState = LogoTimeState_E.FadeIn;
					fTime = 0;
					msg = Translation.GetStr(ms_StoryMsgID[nCnt]);
					if(string.IsNullOrEmpty(msg) )
					{
						msg = ms_StoryMsg[nCnt];
					}

					mt_Story.text = msg;

					mt_Story.color = new Color(1f, 1f, 1f, 0);
				}
				else
				{
					fTime = 0f;
					// Moves to the next stage; stepping past the last one reaches Max, which moves
					// on to the next line or ends the loop.
					m_asAniState = m_asAniState + 1;
					
					if(m_asAniState == LogoTimeState_E.Max)
					{
						nCnt++;
						if(ms_StoryMsg.Length == nCnt)
						{
							break;
						}
						bNarration = false;
						m_asAniState = LogoTimeState_E.FadeIn;
						msg = Translation.GetStr(ms_StoryMsgID[nCnt]);
						if(string.IsNullOrEmpty(msg) )
						{
							msg = ms_StoryMsg[nCnt];
						}
						mt_Story.text = msg;
						mt_Story.color = new Color(1f, 1f, 1f, 0);
					}
				}
			}
		}

		BattleMgr.s_Instance.EndTutorial();
	}

	public void PrologueClick()
	{
		// Clicks count only once the black background is fully opaque, the story has started and
		// no skip is already pending.
		if(mi_BlackBG.color.a < 1.0f)
		{
			return;
		}

		if(bPrologueNext || !bPrologueStory)
		{
			return;
		}

		bPrologueNext = true;
	}

	private void AfterNarrationInit(int nCnt)
	{
		if(m_Narration.isPlaying )
		{
			m_Narration.Stop();
		}

		// Picks the clip by line index, stopping any clip still playing so that narrations never
		// overlap.
		m_Narration.clip = m_NarrationClip[nCnt].GetBundleValue();
		m_Narration.Play();
	}
}
