/*
 * Orders achievements so that entries with more finished steps than rewarded ones come first, and
 * ties fall back to ascending Index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;



public class SortAchievement : IComparer<AchievementElement>
{
	public int Compare(AchievementElement x, AchievementElement y)
	{			
		int iLeftScore	= 0;
		int iRightScore = 0;

		// Integer division counts finished steps: iValue 7 and GiveValue 3 give 2, which is above
		// an iRewardStep of 1, so x scores a point.
		if(x.iValue / x.GiveValue > x.iRewardStep)
			++iLeftScore;
		if(y.iValue / y.GiveValue > y.iRewardStep)
			++iRightScore;

		// When x is daily and the scores tie, an entry with iRewardStep above zero gives the other
		// side a point, so it sorts later.
		if(x.MissionType == AchievementType_E.Daily)
		{					
			if(iLeftScore == iRightScore)
			{
				if(x.iRewardStep > 0)
					++iRightScore;

				if(y.iRewardStep > 0)
					++iLeftScore;
			}							
		}				

		if(iLeftScore == iRightScore)
		{
			if(x.Index < y.Index)
				++iLeftScore;
			else if(x.Index > y.Index)
				++iRightScore;
		}				

		if(iLeftScore > iRightScore)
			return -1;
		else if(iLeftScore < iRightScore)
			return 1;
		else
			return 0;
	}
}
