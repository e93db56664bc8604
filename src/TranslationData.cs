/*
 * Holds localized strings per id in five languages and returns the one for a requested language.
 * Rows arrive in a serialized list, and ConvertListToDictionary must run before GetStr can find
 * anything; it turns literal backslash-n sequences into line breaks and indexes the rows by id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class TranslationInfo : IComparable< TranslationInfo >
{
    public int transID;
	public string note1= string.Empty;
	public string note2= string.Empty;
	public string strValKr = string.Empty;
	public string strValEn = string.Empty;
	public string strValJp = string.Empty;
	public string strValCn = string.Empty;
	public string strValTw = string.Empty;
	
	/// <summary>
	/// Orders rows by ascending transID, so sorting the list puts ids in numeric order.
	/// </summary>
	public int CompareTo(TranslationInfo other)
	{
		if(this.transID > other.transID)
		{
			return 1;
		}
		else if( this.transID < other.transID)
		{
			return -1;
		}
		return 0;
	}
}

public class TranslationData : MonoBehaviour
{
	/// <summary>
	/// When true, GetStr drops the last character of each returned string.
	/// </summary>
	public bool bSubString = false;
	
	public Dictionary< int, TranslationInfo > m_dicStrData = new Dictionary< int, TranslationInfo >();
    public List< TranslationInfo > m_lstStrData = new List< TranslationInfo >();	

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

	/// <summary>
	/// Unknown ids and language values outside the five handled ones return an empty string. With
	/// bSubString set, "Hello." comes back as "Hello"; the Math.Max keeps an empty entry at length
	/// zero instead of passing -1 to Substring.
	/// </summary>
	public string GetStr(int _iStrID, eLocalizationType localizationType)
	{
		if(bSubString)
		{
			if(m_dicStrData.ContainsKey(_iStrID))
			{
				if(eLocalizationType.KOREAN_0 == localizationType)
					return m_dicStrData[_iStrID].strValKr.Substring(0, Math.Max(0, m_dicStrData[_iStrID].strValKr.Length - 1));
				else if(eLocalizationType.ENGLISH_1 == localizationType)
					return m_dicStrData[_iStrID].strValEn.Substring(0, Math.Max(0, m_dicStrData[_iStrID].strValEn.Length - 1));
				else if(eLocalizationType.JAPANESE_JP_2 == localizationType)
					return m_dicStrData[_iStrID].strValJp.Substring(0, Math.Max(0, m_dicStrData[_iStrID].strValJp.Length - 1));
				else if(eLocalizationType.CHINESE_GAN_3 == localizationType)
					return m_dicStrData[_iStrID].strValCn.Substring(0, Math.Max(0, m_dicStrData[_iStrID].strValCn.Length - 1));
				else if(eLocalizationType.CHINESE_BUN_4 == localizationType)
					return m_dicStrData[_iStrID].strValTw.Substring(0, Math.Max(0, m_dicStrData[_iStrID].strValTw.Length - 1));
			}
			
		}
		else
		{
			if(m_dicStrData.ContainsKey(_iStrID))
			{
				if(eLocalizationType.KOREAN_0 == localizationType)
					return m_dicStrData[_iStrID].strValKr;
				else if(eLocalizationType.ENGLISH_1 == localizationType)
					return m_dicStrData[_iStrID].strValEn;
				else if(eLocalizationType.JAPANESE_JP_2 == localizationType)
					return m_dicStrData[_iStrID].strValJp;
				else if(eLocalizationType.CHINESE_GAN_3 == localizationType)
					return m_dicStrData[_iStrID].strValCn;
				else if(eLocalizationType.CHINESE_BUN_4 == localizationType)
					return m_dicStrData[_iStrID].strValTw;
			}
		}
		
		return string.Empty;
	}	
	
	/// <summary>
	/// Rewrites each row's texts in place, so the list entries change too, and a repeated transID
	/// keeps the later row. Clearing first makes a repeated call rebuild the index from the list
	/// alone.
	/// </summary>
	public void ConvertListToDictionary()
	{		
		m_dicStrData.Clear();
        foreach( TranslationInfo info in m_lstStrData )
        {
			info.strValKr = info.strValKr.Replace("\\n", "\n");
			info.strValEn = info.strValEn.Replace("\\n", "\n");
			info.strValJp = info.strValJp.Replace("\\n", "\n");
			info.strValCn = info.strValCn.Replace("\\n", "\n");
			info.strValTw = info.strValTw.Replace("\\n", "\n");
			
			m_dicStrData[info.transID] = info;
			
        }
	}
}
