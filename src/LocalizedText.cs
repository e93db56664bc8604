/*
 * A Text component that fills itself from a string table id. While enabled, it subscribes to a
 * static language-change event. On enable, and in play mode on each change, it sets text to the
 * translated string for its id; an id of -1 leaves the authored text in place.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/LocalizedText")]
public class LocalizedText : Text
{
	/*
	* Delegate/Event
	*/
	public delegate void ChangeLanguageDelegate ();
	public static event ChangeLanguageDelegate OnChangeLanguage;
	
	/*
	* Language code
	*	- LanguageSystem.CheckLanguage() 에서 설정한다.
	*	- [언어명 대문자]_[id] 로 표기
	*		- [id]
	*			> 한국어 == 0
	*/
	private static string _language = "KOREAN_0";
	/// <summary>
	/// Setting the value raises OnChangeLanguage, so every enabled LocalizedText refreshes at once.
	/// </summary>
	public static string Language
	{
		get
		{
			return _language;
		}
		set
		{
			_language = value;
			if (OnChangeLanguage != null)
				OnChangeLanguage();
		}
	}
	
	/*
	* Overriding
	*/
	[SerializeField] protected int m_StringTableId = -1;
	protected void OnLanguageChanged ()
	{
		if (Application.isPlaying)
		{
			if (m_StringTableId != -1)
				UpdateString(m_StringTableId, Language);
		}
	}
	/// <summary>
	/// The text comes from m_StringTableId; neither argument is read.
	/// </summary>
	public void UpdateString (int stringTableId, string langCode)
	{
		if (m_StringTableId >= 0)
			text = Translation.GetStr(m_StringTableId);
	}
	protected override void OnDisable ()
	{
		// Unsubscribing here pairs with the subscription in OnEnable, so disabled objects get no
		// language-change calls and are not held by the static event.
		OnChangeLanguage -= OnLanguageChanged;
		
		base.OnDisable();
	}
	protected override void OnEnable ()
	{
		// Outside play mode, an editor string table is created before the lookup below.
		if (!Application.isPlaying)
		{
			Translation.CreateStringTableForEditor ();
		}
		
		OnChangeLanguage += OnLanguageChanged;
		if (m_StringTableId != -1)
		{
			UpdateString(m_StringTableId, Language);
		}
		
		base.OnEnable();
	}
}
