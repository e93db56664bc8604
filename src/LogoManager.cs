using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Logo
{
	public Sprite m_LogoSprite;

	public float mf_FadeInTime;
	public float mf_StayTime;
	public float mf_FadeOutTime;

	public bool mb_MaySkipLogo;

    public GameObject m_GameStory;

	[HideInInspector]
	public float[] mf_Time = new float[3];

	public void Init()
	{
		mf_Time[(int)LogoTimeState_E.FadeIn] = mf_FadeInTime;
		mf_Time[(int)LogoTimeState_E.Stay]	= mf_StayTime;
		mf_Time[(int)LogoTimeState_E.FadeOut]	= mf_FadeOutTime;
	}
}

public class LogoManager : MonoBehaviour
{
	public LogoSceneManager m_LogoSceneManager;

	public Image mi_LogoImage;
    public Image copyRightImage;
    public Text mt_Version;

	public Logo[] m_Logos;

	private int mi_Index;
	
	private float mf_LogoFrame;
	private float mf_LogoTime;

    private LogoTimeState_E m_LogoState;

	private bool mb_Update;
    private bool mb_StoryView;

    void Awake()
	{
        mt_Version.text = string.Format("ver {0} {1}",  NetworkMgr.buildVer, NetworkMgr.minorVer);

        mb_Update = true;
		// Starts at index 1, so the first logo entry is never shown.
		mi_Index = 1;
        Init ();
	}

	private void Init()
	{
		m_Logos[mi_Index].Init();

        m_LogoState = LogoTimeState_E.FadeIn;

		mf_LogoFrame = 0.0f;

		mi_LogoImage.sprite = m_Logos[mi_Index].m_LogoSprite;
		mi_LogoImage.color = new Color(1f, 1f, 1f, 0f);
	}

	void Update ()
	{
        if (!mb_Update)
            return;

        ViewLogo();
	}
	
	private void ViewLogo()
	{
		if (mb_StoryView) 
			return;

		// Frame goes from 0 to 1 over the current phase's time; with a 2 s fade-in each phase
		// lasts 2 s. A zero time makes the division infinite and ends the phase at once.
		mf_LogoFrame += Time.deltaTime / m_Logos[mi_Index].mf_Time[(int)m_LogoState];

		switch (m_LogoState) 
		{
		case LogoTimeState_E.FadeIn:
			mi_LogoImage.color = Color.white * mf_LogoFrame;
			break;

		case LogoTimeState_E.Stay:
            break;

		case LogoTimeState_E.FadeOut:
			mi_LogoImage.color = Color.white * (1f - mf_LogoFrame);
			break;
		}

		if (mf_LogoFrame >= 1f) 
		{
			mf_LogoFrame = 0.0f;

			// Moves to the next phase; this relies on FadeIn, Stay, FadeOut and Max following one
			// another in the enum.
			m_LogoState += 1;

			if (m_LogoState == LogoTimeState_E.Max) 
			{
				CheckLogo();
			}
		}
	}

	public void ClickSkip()
	{
		if (!m_Logos [mi_Index].mb_MaySkipLogo)
			return;
		
		CheckLogo ();
	}

	public void CheckLogo()
	{
        mb_StoryView = false;
		// After the last logo the scene moves on; otherwise the next logo starts at a fresh
		// fade-in.
		if ((mi_Index + 1) >= m_Logos.Length)
		{
			NextStep();
		}
		else
		{
			mi_Index++;
			Init();
		}
	}

	private void NextStep()
	{
		mb_Update = false;
        copyRightImage.gameObject.SetActive(true);
        mt_Version.gameObject.SetActive(true);
        m_LogoSceneManager.NextProcess();
	}
}
