/*
 * Changes the alpha of the Image on this object, or of its Text if there is no Image, between a
 * small minimum and 1 over m_Time seconds. Excute runs on enable or on disable depending on
 * m_FXType, or through ResetFX; it sets the start and end alpha from m_FXActType, finds the
 * graphic and restarts the countdown. Update counts down and maps the elapsed fraction to alpha on
 * a linear or ease-out-quint curve. At the end FadeIn and FadeOut stop, while Twinkling swaps
 * start and end and begins again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFadeFX : MonoBehaviour {

	/// <summary>
	/// This is the lowest alpha written, and Twinkling also stops updating once the graphic's alpha
	/// is found below it.
	/// </summary>
	const float		MINALPHA_TWINKLE	= 0.01f;

	public eUIFadeFXType 		m_FXType;
	public eUIFadeFXActType 	m_FXActType;
	public eUIFadeFXTweenType 	m_FXTweenType;
	
	public float 	m_Time;
	public bool useRealTime;

	private float 	m_fActTime;
	private float 	m_fStart;
	private float 	m_fEnd;
	
	private Image 	m_Sprite;
	private Text 	m_Label;

	private bool 	m_bPause;

	private float lastRealTime;

	void OnEnable()
	{
		if( m_FXType != eUIFadeFXType.OnEnable )
			return;

		Excute();
	}

	void OnDisable()
	{
		if( m_FXType == eUIFadeFXType.OnEnable )
			return;

		if( m_FXType != eUIFadeFXType.OnDisable )
			return;

		Excute();
	}

	public void		ResetFX()
	{
		Excute();
	}

	public void	Init()
	{
		switch(m_FXActType)
		{
			case eUIFadeFXActType.FadeIn:
				m_fStart 	= MINALPHA_TWINKLE;
				m_fEnd 		= 1.0f;
				break;

			case eUIFadeFXActType.FadeOut:
				m_fStart 	= 1.0f;
				m_fEnd 		= MINALPHA_TWINKLE;
				break;

			case eUIFadeFXActType.Twinkling:
				m_fStart 	= 1.0f;
				m_fEnd 		= MINALPHA_TWINKLE;
				break;
		}
		lastRealTime = TimeManager.realtimeSinceStartup;
	}


	public void Excute()
	{
		Init();

		m_Sprite = this.gameObject.GetComponent<Image>();
		if( m_Sprite ) {
		}
		else {
			m_Label = this.gameObject.GetComponent<Text>();
			if( m_Label ) {
			}
		}
		
		m_fActTime = m_Time;
	}

	void Update()
	{
		if( m_bPause )
			return;

		if( CheckActiveAlpha() == false ) return;

		bool bCheckEnd = false;

		float fVal = 0f;
		

		if (m_fActTime > 0.0f)
		{
			if(useRealTime)
			{
				m_fActTime -= (TimeManager.realtimeSinceStartup- lastRealTime);
			}
			else
			{
				m_fActTime -= Time.deltaTime ;
			}
			lastRealTime = TimeManager.realtimeSinceStartup;

			// On the frame the countdown ends, no alpha is written, so the graphic keeps the value
			// from the frame before.
			if (m_fActTime <= 0.0f)
			{
				m_fActTime = 0f;
				bCheckEnd = true;
			}
		}

		if( bCheckEnd )
		{
			switch(m_FXActType)
			{
				case eUIFadeFXActType.FadeIn:
				case eUIFadeFXActType.FadeOut:
					break;

				case eUIFadeFXActType.Twinkling:
					
						m_fActTime 	= m_Time;
						
						fVal = m_fStart;
						m_fStart 	= m_fEnd;
						m_fEnd 		= fVal;
					break;
			}		
		}

		else
		{
			//UI Only
			float fAlpha = 1.0f;
			
			switch(m_FXTweenType)
			{
				case eUIFadeFXTweenType.Linear:
					// Progress is 1 - remaining/m_Time; for a FadeIn with m_Time 2 and 0.5 s left
					// it is 0.75, giving alpha 0.01 + 0.99 * 0.75 ≈ 0.7525.
					fAlpha = Mathf.Lerp( m_fStart, m_fEnd, 1.0f - m_fActTime / m_Time);
					break;
					
				case eUIFadeFXTweenType.EaseOutQuint:
					fAlpha = easeOutQuint(m_fStart, m_fEnd, 1.0f - m_fActTime / m_Time );
					break;
			}
			if( fAlpha < MINALPHA_TWINKLE) 
				fAlpha = MINALPHA_TWINKLE;

			SetAlpha( fAlpha );
		}

	}

	public void SetPause( bool _bPause )
	{
		m_bPause = _bPause;
	}

	public void	SetAlpha( float _fAlpha )
	{
		if( m_Sprite )
		{
			m_Sprite.color = new Color(m_Sprite.color.r, m_Sprite.color.g, m_Sprite.color.b, _fAlpha);
		}
		else if( m_Label )
		{
			m_Label.color = new Color(m_Label.color.r, m_Label.color.g, m_Label.color.b, _fAlpha);
		}
	}

	private bool CheckActiveAlpha()
	{
		if( m_FXActType == eUIFadeFXActType.Twinkling )
		{
			float fAlpha = 1f;
			
			if( m_Sprite )
			{
				Color color = m_Sprite.color;
				fAlpha = color.a;
			}
			else if( m_Label )
			{
				Color color = m_Label.color;
				fAlpha = color.a;
			}


			if( fAlpha < MINALPHA_TWINKLE )
				return false;
		}
		return true;
	}

	/// <summary>
	/// After the shift, ratio 0.5 becomes -0.5, and (-0.5)^5 + 1 = 0.96875, so most of the change
	/// happens early in the fade.
	/// </summary>
	private float easeOutQuint (float _fStart, float _fEnd, float fRatio)
	{
		fRatio --;
		_fEnd -= _fStart;
		return _fEnd * ( fRatio * fRatio * fRatio * fRatio * fRatio + 1 ) + _fStart;
	}
}
