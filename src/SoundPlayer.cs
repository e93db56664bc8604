/*
 * Character audio component. In Awake it sets the volume of each AudioSource on the object and
 * loads the character's clips from the sound table entry for its vnum, or default clips when there
 * is none. Later play calls route a clip to one of up to three channels, chosen by the clip's
 * index and how many AudioSources exist. It needs a CharObj and at least one AudioSource on the
 * same GameObject, since channel 0 is used without a length check. Apart from FinalSound and
 * Sound_Victory_Stop, the public play and mute methods read EpicTales.s_Instance without a null
 * check, so they need the game instance.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
	/// <summary>
	/// Channels are kept in GetComponents order. Channel 0 carries victory, die and play sounds,
	/// and is the fallback for other clips.
	/// </summary>
	private	AudioSource[]	audio_ch;
	private	CharObj			charObj;
	
	public	AudioClip			victorySoundClip;
	public	AudioClip			dieSoundClip;
	public	AudioClip			attackSoundClip;
	public	AudioClip			attackHitSoundClip;
	public	AudioClip			defaultHit;
	/// <summary>
	/// Slots are indexed by a sound entry's skillVnum, so table entries must use -1 or 0 to 4.
	/// </summary>
	public	AudioClip[]			skillSoundClip = new AudioClip[5];
	public	AudioClip[]			skillHitSoundClip = new AudioClip[5];
	public	AudioClip[]			playSoundClip = new AudioClip[2];

	void Awake()
	{
		charObj = GetComponent<CharObj>();
		audio_ch = GetComponents<AudioSource>();

		if(EpicTales.s_Instance == null)
		{
			// Without the game instance, volumes are fixed: channel 0 at full volume, and channels
			// 1 and 2 at 1 or 0.3 depending on the vnum range.
			audio_ch[0].volume = 1;

			if(charObj.m_iVnum > 10000 && charObj.m_iVnum < 16000)
			{
				if(audio_ch.Length > 1)
				{
					audio_ch[1].volume = 1;
				}
			}
			else
			{
				if(audio_ch.Length > 1)
				{
					audio_ch[1].volume = 0.3f;
				}
			}

			if(audio_ch.Length > 2)
			{
				audio_ch[2].volume = 0.3f;
			}


			// This vnum range overrides every earlier choice and sets all channels to full volume.
			if(charObj.m_iVnum >= 4001 && charObj.m_iVnum <= 4005)
			{
				for(int i = 0; i < audio_ch.Length; i++)
				{
					audio_ch[i].volume = 1;
				}
			}
		}
		else
		{
			// With the game instance, channel volumes come from the audio box manager. Channel 1
			// uses battle volume inside the vnum range and attack volume outside it.
			audio_ch[0].volume = EpicTales.s_Instance.m_audioBoxMgr.battleVolume;

			if(charObj.m_iVnum > 10000 && charObj.m_iVnum < 16000)
			{
				if(audio_ch.Length > 1)
				{
					audio_ch[1].volume = EpicTales.s_Instance.m_audioBoxMgr.battleVolume;
				}
			}
			else
			{
				if(audio_ch.Length > 1)
				{
					audio_ch[1].volume = EpicTales.s_Instance.m_audioBoxMgr.attackVolume;
				}
			}

			if(audio_ch.Length > 2)
			{
				audio_ch[2].volume = EpicTales.s_Instance.m_audioBoxMgr.attackVolume;
			}


			if(charObj.m_iVnum >= 4001 && charObj.m_iVnum <= 4005)
			{
				for(int i = 0; i < audio_ch.Length; i++)
				{
					audio_ch[i].volume = 1;
				}
			}
		}

		// Without the game instance, or without a sound entry for this vnum, default clips are used.
		if(EpicTales.s_Instance != null && EpicTales.s_Instance.m_protoDataMgr.soundListDic.ContainsKey(charObj.m_iVnum) == true)
		{
			SoundElement	soundElement = EpicTales.s_Instance.m_protoDataMgr.soundListDic[charObj.m_iVnum];

			victorySoundClip = GetAudioClip(soundElement.VictorySound);
			dieSoundClip = GetAudioClip(soundElement.DieSound);

			for(int i = 0; i < soundElement.soundDataList.Count; ++i)
			{
				SoundData	soundData = soundElement.soundDataList[i];
				if(soundData.skillVnum == -1)
				{
					// 일반 공격
					attackSoundClip = GetAudioClip(soundData.AttackSound);
					attackHitSoundClip = GetAudioClip(soundData.HitSound);
				}
				else
				{
					skillSoundClip[soundData.skillVnum] = GetAudioClip(soundData.AttackSound);
					skillHitSoundClip[soundData.skillVnum] = GetAudioClip(soundData.HitSound);
				}
			}

			for(int i = 0; i < soundElement.playSoundList.Count; ++i)
			{
				// The playSoundList entries fill a fixed two-slot array, so more than two entries
				// would run past it.
				playSoundClip[i] = GetAudioClip(soundElement.playSoundList[i]);
			}
		}
		else
		{
			// Default clips fill every skill slot with the same attack and hit sounds. The victory
			// clip keeps whatever the component already holds.
			dieSoundClip = GetAudioClip("DefaultDie");

			attackSoundClip = GetAudioClip("DefaultAttack");

			attackHitSoundClip = GetAudioClip("DefaultHit");


			for(int i = 0; i < 5; i++)
			{
				skillSoundClip[i] = GetAudioClip("DefaultAttack");

				skillHitSoundClip[i] = GetAudioClip("DefaultHit");
			}

			for(int j = 0; j < 2; j++)
			{
				playSoundClip[j] = null;
			}
		}
	}

	public AudioClip GetAudioClip(string path)
	{
		// The "NoSound" name yields a null clip, which every play method treats as silence.
		if(path == "NoSound")
		{
			return null;
		}

		return BundleResources.Load<AudioClip>("Sound/CharSound/" + path);
	}

	/// <summary>
	/// An idx of -1 means the normal attack hit. A skill index beyond the array, or an empty slot,
	/// returns null.
	/// </summary>
	public AudioClip GetHitSoundClip(int idx)
	{
		AudioClip	soundClip = null;

		if (idx > -1) {
			if (skillHitSoundClip.Length <= idx || skillHitSoundClip [idx] == null) {
				return soundClip;
			}
			soundClip = skillHitSoundClip [idx];
		} else {
			if (attackHitSoundClip == null) {
				return soundClip;
			}
			soundClip = attackHitSoundClip;
		}

		return soundClip;
	}

	public void Sound_Hit (AudioClip clip = null)
	{
		if (!EpicTales.s_Instance.m_bEnvSoundPaly) {
			return;
		}
	}

	public void Sound_Victory_Stop()
	{
		audio_ch[0].Stop();
	}

	public void Sound_Victory(bool bAHPFControl = true)
	{
		if(!EpicTales.s_Instance.m_bEnvSoundPaly)
		{
			return;
		}
		
		if( victorySoundClip == null )
		{
			return;
		}

		// Only heroes trigger SetAHPFControl(5f, 2f), and only when bAHPFControl is left true.
		if(bAHPFControl && charObj.baseObj.IsCharType() == eCharType.Hero)
			EpicTales.s_Instance.m_audioBoxMgr.SetAHPFControl(5f, 2f);
		
		audio_ch[0].clip = victorySoundClip;
		audio_ch[0].Play();


	}

	public void Sound_Die()
	{
		if(!EpicTales.s_Instance.m_bEnvSoundPaly)
		{
			return;
		}
		
		if( dieSoundClip == null )
		{
			return;
		}
		
		audio_ch[0].clip = dieSoundClip;
		audio_ch[0].Play();
	}

	/// <summary>
	/// Drops clip references when the object is destroyed. playSoundClip is left as is.
	/// </summary>
	public	void	OnDestroy()
	{
		victorySoundClip = null;
		dieSoundClip = null;
		
		attackSoundClip = null;
		attackHitSoundClip = null;
		
		for(int i = 0; i < skillSoundClip.Length; i++)
		{
			skillSoundClip[i] = null;
		}
		

		for(int i = 0; i < skillHitSoundClip.Length; i++)
		{
			skillHitSoundClip[i] = null;
		}
	}

	/// <summary>
	/// An idx of -1 plays the normal attack clip; any other index plays a skill clip. The dead
	/// check applies only while BattleMgr.s_Instance exists.
	/// </summary>
	public void PlayAttackSound(int idx)
	{
		if (!EpicTales.s_Instance.m_bEnvSoundPaly) {
			return;
		}

		if (BattleMgr.s_Instance != null) {
			if (charObj.IsDead ()) {
				return;
			}
		}

		AudioClip	soundClip = null;;

		if (idx > -1) {
			if (skillSoundClip.Length <= idx || skillSoundClip [idx] == null) {
				return;
			}
			soundClip = skillSoundClip [idx];
		} else {
			if (attackSoundClip == null) {
				return;
			}
			soundClip = attackSoundClip;
		}

		PlaySound (soundClip, idx);
	}

	/// <summary>
	/// The channel depends on how many AudioSources exist. With three or more, idx -1 or 3 goes to
	/// channel 2, idx 1 to channel 1, and anything else to channel 0. With two, idx -1 or 1 goes to
	/// channel 1 and the rest to channel 0. For example, idx 3 with two channels plays on channel
	/// 0. The clip is always assigned, but Play runs only if the source is enabled and its object
	/// is active.
	/// </summary>
	public void PlaySound(AudioClip clip, int idx)
	{
		if (clip == null) {
			return;
		}

		//Ver2
		if (audio_ch.Length > 2) {
			if (idx == -1 || idx == 3) {
				audio_ch [2].clip = clip;

				if (audio_ch [2].gameObject.activeInHierarchy && audio_ch [2].enabled) {
					audio_ch [2].Play ();
				}
			} else if (idx == 1)
			{
				audio_ch [1].clip = clip;

				if (audio_ch [1].gameObject.activeInHierarchy && audio_ch [1].enabled) {
					audio_ch [1].Play ();
				}
			}
			else {
				audio_ch [0].clip = clip;

				if (audio_ch [0].gameObject.activeInHierarchy && audio_ch [0].enabled) {
					audio_ch [0].Play ();
				}
			}
			return;
		}

		//Ver1
		if (audio_ch.Length > 1) {
			if (idx == -1 || idx == 1) {
				audio_ch [1].clip = clip;

				if (audio_ch [1].gameObject.activeInHierarchy && audio_ch [1].enabled) {
					audio_ch [1].Play ();
				}
			} else {
				audio_ch [0].clip = clip;

				if (audio_ch [0].gameObject.activeInHierarchy && audio_ch [0].enabled) {
					audio_ch [0].Play ();
				}
			}
			return;
		}

		audio_ch [0].clip = clip;

		if (audio_ch [0].gameObject.activeInHierarchy && audio_ch [0].enabled) {
			audio_ch [0].Play ();
		}
	}
	
	public void Sound_Play( int idx )
	{
		if(!EpicTales.s_Instance.m_bEnvSoundPaly)
		{
			return;
		}

		if (BattleMgr.s_Instance != null) {
			if (charObj.IsDead ()) {
				return;
			}
		}

		AudioClip soundClip = null;

		// A negative idx would throw, since only the upper bound is checked.
		if( playSoundClip.Length <= idx || playSoundClip [idx] == null )
		{
			return;
		}
		soundClip = playSoundClip [idx];
		
		
		if( soundClip == null )
		{
			return;
		}
		
		audio_ch[0].clip = soundClip;
		
		if (audio_ch [0].gameObject.activeInHierarchy && audio_ch [0].enabled) {
			audio_ch [0].Play ();
		}
	}
	
	/// <summary>
	/// Applies the mute flag to every existing channel, up to three.
	/// </summary>
	public void SoundMute(bool bMute)
	{
		if(!EpicTales.s_Instance.m_bEnvSoundPaly)
		{
			return;
		}

		if(audio_ch.Length > 2)
		{
			audio_ch[0].mute = bMute;
			audio_ch[1].mute = bMute;
			audio_ch[2].mute = bMute;
		}
		else if(audio_ch.Length > 1)
		{
			audio_ch[0].mute = bMute;
			audio_ch[1].mute = bMute;
		}
		else
		{
			audio_ch[0].mute = bMute;
		}
	}
	
	/// <summary>
	/// Touches only channel 0. Unmuting also restarts whatever clip channel 0 currently holds.
	/// </summary>
	public void FinalSound(bool bStop)
	{
		if( bStop )
		{
			audio_ch[0].mute = true;
		}
		else
		{
			audio_ch[0].mute = false;
			audio_ch[0].Play();
		}
	}
}
