/*
 * Carries the chat user's identity sent with JoinRoom. The four-argument constructor fills every
 * property, while the parameterless one sets only PlayerName. The country argument is stored as
 * Lang.
 */
using UnityEngine;

public class ChatUserInfo
{
	public ChatUserInfo()
	{
		PlayerName = "Lanberex";
	}
	
	public ChatUserInfo( long id, string userName, string country, string playerName )
	{
		Id			= id;
		UserName	= userName;
		Lang		= country;	
		PlayerName	= playerName;
	}
	
	public string UserName	{ get; private set; }
	public long Id			{ get; set; }
	public string Lang		{ get; private set; }
	public string PlayerName	{ get; private set; }
	
	
	public void printUserInfo()
	{
		DBG.Log(" --- UserInfo ---");
		DBG.Log("ID : " + Id);
		DBG.Log("UserName : " + UserName);
		DBG.Log("Country : " + Lang);
		DBG.Log("PlayerName : " + PlayerName);
	}
}
