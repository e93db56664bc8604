/*
 * Holds a fixed snapshot of one user and pushes it onto friend and gift records through the IUser
 * and IFriendUser members. SyncMyInfoToFriend reports whether anything changed, while
 * SyncMyInfoToFriendGift overwrites without reporting.
 */
using System;
using Common.Database.Vo;

namespace FriendSystem
{
	/// <summary>
    /// ZenlaBexFriend 서버에서 적절한 User Instance이 존재하지 않는 상황에서의 임시 Sample
    /// </summary>
	public class FriendUserSample : IUser, IFriendUser
	{
		public FriendUserSample(long id, int level, string playerName, DateTime conTime, int LordIcon, string guildName)
		{
			this.id = id;
			this.level = level;
			this.playerName = playerName;
			this.conTime = conTime;
            this.LordIcon = LordIcon;
			this.guildName = guildName;
		}

		/// <summary>
		/// PK
		/// </summary>    
		public virtual long id { get; set; }
		
		/// <summary>
		/// 레벨
		/// </summary>    
		public virtual int level { get; set; }

		/// <summary>
		/// 캐릭터명
		/// </summary>    
		public virtual string playerName { get; set; }
		   
		/// <summary>
		/// 최종접속시각
		/// </summary>    
		public virtual DateTime conTime { get; set; }

		/// <summary>
		/// Not set by the constructor, so it stays 0 unless assigned later; it only feeds slot 1 of
		/// the gift's moreInfo.
		/// </summary>
		public virtual int armorVnum { get; set; }

		public virtual int LordIcon { get; set; }

		public virtual string guildName { get; set; }
		
		public virtual long GetUserIdForExternalSystem()
		{
			return this.id;
		}

		public virtual int GetLevelForExternalSystem()
		{
			return this.level;
		}
		/// <summary>
		/// Always English, whatever the user.
		/// </summary>
		public virtual eLanguage GetLanguageForExternalSystem()
		{
			return eLanguage.English;
		}

		/// <summary>
		/// Copies each differing field onto friend and returns true when at least one differed;
		/// equal fields are left as they are.
		/// </summary>
		public virtual bool SyncMyInfoToFriend(FriendBase friend)
		{
			bool result = false;

			if (friend.fId != this.id)
			{
				friend.fId = this.id;
				result = true;
			}

			if (friend.level != this.level)
			{
				friend.level = this.level;
				result = true;
			}
			 
			if (friend.fName != this.playerName)
			{
				friend.fName = this.playerName;
				result = true;
			}

			if (friend.conTime != this.conTime)
			{
				friend.conTime = this.conTime;
				result = true;
			}

			if (friend.LordIcon != this.LordIcon)
			{
				friend.LordIcon = this.LordIcon;
				result = true;
			}

			// moreInfo is rebuilt on every call as a two-slot array with LordIcon in slot 0 and
			// slot 1 null. The result turns true if the old array was missing, not two long, or
			// held different icon text in slot 0.
			object[] arrObject = new object[2] ;

			if (friend.moreInfo == null || friend.moreInfo.data == null || friend.moreInfo.data.Length != 2)
			{
				result = true;
			}
			else if (friend.moreInfo.data[0] != null)
			{
				if (friend.moreInfo.data[0].ToString() != LordIcon.ToString())
				{
					result = true;
				}
			}
			arrObject[0] = LordIcon;
			
			friend.moreInfo = new Locus.NetMessage.ObjectArrayParam(arrObject);
			return result;
		}

		/// <summary>
		/// Overwrites fId, fName and moreInfo unconditionally; moreInfo becomes [guildName,
		/// armorVnum].
		/// </summary>
		public virtual void SyncMyInfoToFriendGift(FriendGift friend)
		{
			friend.fId = this.id;
			friend.fName = this.playerName;
			object[] param = new object[2] ; 
			param[0] = this.guildName; 
			param[1] = this.armorVnum;

			friend.moreInfo = new Locus.NetMessage.ObjectArrayParam(param);
		}

	}
}
