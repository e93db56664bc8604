using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sound box, on the EpicTales object next to the audio listener. It plays the
/// background music, the UI sounds (two lists), the final-skill sounds, one looping UI sound and
/// battle hit sounds, each by index into its clip list, and drives the listener's high-pass and
/// low-pass filters: "cut off" (AHPF at maxHighCutoffFrequency, ALPF at minLowCutoffFrequency)
/// muffles everything, for scene changes and final skills; normal (AHPF at
/// minHighCutoffFrequency, ALPF at maxLowCutoffFrequency) lets everything through. Music obeys
/// the BGM option and the other sounds the effect sound option.
/// </summary>
public class AudioBoxMgr : MonoBehaviour
{
    public AudioSource m_BGM;
    public AudioHighPassFilter AHPF;
    public AudioLowPassFilter ALPF;

    public float minHighCutoffFrequency = 10f;
    public float maxHighCutoffFrequency = 5000f;
    public float minLowCutoffFrequency = 300f;
    public float maxLowCutoffFrequency = 22000f;

    /// <summary>Volume of battle sounds (character voices, the hero's own channels).</summary>
    public float battleVolume = 1f;
    /// <summary>Volume of attack and impact sounds.</summary>
    public float attackVolume = 0.7f;

    /// <summary>Clip lists by index; a missing entry is loaded from Sound/&lt;list&gt;/&lt;index&gt;.</summary>
    public AudioClip[] m_BgmClips;
    public AudioClip[] m_UIClips;
    public AudioClip[] m_UI2Clips;
    public AudioClip[] m_FinalClips;
    public AudioClip[] m_UILoopClips;

    /// <summary>Sources that play at the same time; made at start when not set.</summary>
    public AudioSource[] m_UIChannels;
    public AudioSource[] m_UI2Channels;
    public AudioSource[] m_FinalChannels;
    public AudioSource m_UILoop;
    public AudioSource m_Hit;

    const int DefaultChannelCount = 4;
    const float BgmFadeTime = 0.5f;

    private readonly Dictionary<string, AudioClip> m_ClipCache = new Dictionary<string, AudioClip>();
    private bool mb_BgmLoop;
    private bool mb_UILoop;
    private bool mb_HitMute;
    private float mf_BgmVolume = 1f;
    private Coroutine m_BgmFade;
    private Coroutine m_FilterControl;

    void Awake()
    {
        if (m_BGM == null)
            m_BGM = gameObject.AddComponent<AudioSource>();
        mf_BgmVolume = m_BGM.volume > 0f ? m_BGM.volume : 1f;
        if (AHPF == null)
            AHPF = GetComponent<AudioHighPassFilter>();
        if (AHPF == null)
            AHPF = gameObject.AddComponent<AudioHighPassFilter>();
        if (ALPF == null)
            ALPF = GetComponent<AudioLowPassFilter>();
        if (ALPF == null)
            ALPF = gameObject.AddComponent<AudioLowPassFilter>();
        m_UIChannels = MakeChannels(m_UIChannels, DefaultChannelCount);
        m_UI2Channels = MakeChannels(m_UI2Channels, DefaultChannelCount);
        m_FinalChannels = MakeChannels(m_FinalChannels, DefaultChannelCount);
        if (m_UILoop == null)
            m_UILoop = gameObject.AddComponent<AudioSource>();
        if (m_Hit == null)
            m_Hit = gameObject.AddComponent<AudioSource>();
        SetFilterNormal();
    }

    void Update()
    {
        // Looping is kept here: a looping track is started again once it has played out.
        if (mb_BgmLoop && m_BGM != null && m_BGM.clip != null && !m_BGM.isPlaying && m_BgmFade == null && BgmOn())
            m_BGM.Play();
        if (mb_UILoop && m_UILoop != null && m_UILoop.clip != null && !m_UILoop.isPlaying && EnvOn())
            m_UILoop.Play();
    }

    private AudioSource[] MakeChannels(AudioSource[] channels, int count)
    {
        if (channels != null && channels.Length > 0)
            return channels;
        channels = new AudioSource[count];
        for (int i = 0; i < count; i++)
            channels[i] = gameObject.AddComponent<AudioSource>();
        return channels;
    }

    private static bool BgmOn()
    {
        return EpicTales.s_Instance == null || EpicTales.s_Instance.m_bBgmSoundPaly;
    }

    private static bool EnvOn()
    {
        return EpicTales.s_Instance == null || EpicTales.s_Instance.m_bEnvSoundPaly;
    }

    private AudioClip GetClip(AudioClip[] clips, string folder, int index)
    {
        if (index < 0)
            return null;
        if (clips != null && index < clips.Length && clips[index] != null)
            return clips[index];
        string path = "Sound/" + folder + "/" + index;
        AudioClip clip;
        if (!m_ClipCache.TryGetValue(path, out clip))
        {
            clip = BundleResources.Load<AudioClip>(path);
            m_ClipCache[path] = clip;
        }
        return clip;
    }

    /// <summary>
    /// Plays clip on channel (-1: the first idle channel, else the first one). With bStopBefore
    /// the channel's current sound is cut; otherwise a busy channel is skipped for an idle one.
    /// </summary>
    private void PlayOn(AudioSource[] channels, AudioClip clip, int channel, bool bStopBefore)
    {
        if (clip == null || channels == null || channels.Length == 0)
            return;
        AudioSource source = null;
        if (channel >= 0 && channel < channels.Length)
        {
            source = channels[channel];
        }
        else
        {
            for (int i = 0; i < channels.Length && source == null; i++)
                if (channels[i] != null && !channels[i].isPlaying)
                    source = channels[i];
            if (source == null)
            {
                if (!bStopBefore)
                    return;
                source = channels[0];
            }
        }
        if (source == null)
            return;
        source.Stop();
        source.clip = clip;
        source.Play();
    }

    #region BGM

    /// <summary>Plays music track index, looping or once; the filters go back to normal.</summary>
    public void PlayBgm(int index, bool bLoop = false)
    {
        mb_BgmLoop = bLoop;
        if (!BgmOn())
            return;
        AudioClip clip = GetClip(m_BgmClips, "BGM", index);
        if (clip == null)
            return;
        if (m_BgmFade != null)
        {
            StopCoroutine(m_BgmFade);
            m_BgmFade = null;
        }
        SetFilterNormal();
        m_BGM.Stop();
        m_BGM.volume = mf_BgmVolume;
        m_BGM.clip = clip;
        m_BGM.Play();
    }

    /// <summary>Plays the music track an enum value names (its number is the track index).</summary>
    public void PlayBgm(Enum bgm, bool bLoop = false)
    {
        PlayBgm(Convert.ToInt32(bgm), bLoop);
    }

    /// <summary>Stops the music, fading it out unless bFade is false.</summary>
    public void StopBgmSound(bool bFade = true)
    {
        mb_BgmLoop = false;
        if (m_BgmFade != null)
        {
            StopCoroutine(m_BgmFade);
            m_BgmFade = null;
        }
        if (bFade && m_BGM.isPlaying && gameObject.activeInHierarchy)
        {
            m_BgmFade = StartCoroutine(coFadeOutBgm());
        }
        else
        {
            m_BGM.Stop();
            m_BGM.volume = mf_BgmVolume;
        }
    }

    private IEnumerator coFadeOutBgm()
    {
        float time = 0f;
        while (time < BgmFadeTime)
        {
            time += Time.unscaledDeltaTime;
            m_BGM.volume = mf_BgmVolume * Mathf.Clamp01(1f - time / BgmFadeTime);
            yield return null;
        }
        m_BGM.Stop();
        m_BGM.volume = mf_BgmVolume;
        m_BgmFade = null;
    }

    #endregion

    #region UI sounds

    /// <summary>Plays UI sound index (see PlayOn for channel and bStopBefore).</summary>
    public void PlayUISound(int index, int channel = -1, bool bStopBefore = true)
    {
        if (!EnvOn())
            return;
        PlayOn(m_UIChannels, GetClip(m_UIClips, "UI", index), channel, bStopBefore);
    }

    /// <summary>Plays the UI sound an enum value names (its number is the index).</summary>
    public void PlayUISound(Enum sound, int channel = -1, bool bStopBefore = true)
    {
        PlayUISound(Convert.ToInt32(sound), channel, bStopBefore);
    }

    public void StopUISound()
    {
        for (int i = 0; i < m_UIChannels.Length; i++)
            if (m_UIChannels[i] != null)
                m_UIChannels[i].Stop();
    }

    /// <summary>Plays sound index of the second UI list.</summary>
    public void PlayUI2Sound(int index, int channel = -1, bool bStopBefore = true)
    {
        if (!EnvOn())
            return;
        PlayOn(m_UI2Channels, GetClip(m_UI2Clips, "UI2", index), channel, bStopBefore);
    }

    public void PlayUI2Sound(Enum sound, int channel = -1, bool bStopBefore = true)
    {
        PlayUI2Sound(Convert.ToInt32(sound), channel, bStopBefore);
    }

    public void StopUI2Sound()
    {
        for (int i = 0; i < m_UI2Channels.Length; i++)
            if (m_UI2Channels[i] != null)
                m_UI2Channels[i].Stop();
    }

    /// <summary>Plays final-skill sound index.</summary>
    public void PlayFinalSound(int index, int channel = -1, bool bStopBefore = true)
    {
        if (!EnvOn())
            return;
        PlayOn(m_FinalChannels, GetClip(m_FinalClips, "Final", index), channel, bStopBefore);
    }

    /// <summary>Starts looping UI sound index (an ambience) until StopUILoopSound.</summary>
    public void PlayUILoopSound(int index)
    {
        AudioClip clip = GetClip(m_UILoopClips, "UILoop", index);
        if (clip == null)
            return;
        mb_UILoop = true;
        m_UILoop.Stop();
        m_UILoop.clip = clip;
        if (EnvOn())
            m_UILoop.Play();
    }

    public void StopUILoopSound()
    {
        mb_UILoop = false;
        m_UILoop.Stop();
    }

    #endregion

    #region Battle

    /// <summary>Plays a hit sound unless hit sounds are muted (during a final skill) or clip is null.</summary>
    public void Sound_Hit(AudioClip clip = null)
    {
        if (clip == null || mb_HitMute || !EnvOn())
            return;
        m_Hit.Stop();
        m_Hit.volume = attackVolume;
        m_Hit.clip = clip;
        m_Hit.Play();
    }

    /// <summary>Mutes or unmutes the hit sounds.</summary>
    public void HitSoundMute(bool bMute)
    {
        mb_HitMute = bMute;
        m_Hit.mute = bMute;
        if (bMute)
            m_Hit.Stop();
    }

    #endregion

    #region Filters

    /// <summary>Filters let every frequency through.</summary>
    private void SetFilterNormal()
    {
        AHPF.cutoffFrequency = minHighCutoffFrequency;
        ALPF.cutoffFrequency = maxLowCutoffFrequency;
    }

    /// <summary>
    /// Cuts the sound off with the filters for fHoldTime seconds, then opens them back to normal
    /// over fReleaseTime seconds (real time, so slowed battles do not stretch it).
    /// </summary>
    public void SetAHPFControl(float fHoldTime, float fReleaseTime)
    {
        if (m_FilterControl != null)
            StopCoroutine(m_FilterControl);
        AHPF.cutoffFrequency = maxHighCutoffFrequency;
        ALPF.cutoffFrequency = minLowCutoffFrequency;
        if (!gameObject.activeInHierarchy)
        {
            SetFilterNormal();
            return;
        }
        m_FilterControl = StartCoroutine(coFilterRelease(fHoldTime, fReleaseTime));
    }

    private IEnumerator coFilterRelease(float fHoldTime, float fReleaseTime)
    {
        float time = 0f;
        while (time < fHoldTime)
        {
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        time = 0f;
        while (time < fReleaseTime)
        {
            time += Time.unscaledDeltaTime;
            float t = Mathf.Clamp01(time / fReleaseTime);
            AHPF.cutoffFrequency = Mathf.Lerp(maxHighCutoffFrequency, minHighCutoffFrequency, t);
            ALPF.cutoffFrequency = Mathf.Lerp(minLowCutoffFrequency, maxLowCutoffFrequency, t);
            yield return null;
        }
        SetFilterNormal();
        m_FilterControl = null;
    }

    #endregion
}
