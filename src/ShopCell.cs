/*
 * Drives one cell of a shop grid in the Unity UI, where shopType picks the shop and iIdx picks the
 * slot within it. OnEnable writes the labels, prices and sold-out or free state each time the cell
 * becomes active. Update redoes the parts that change over time every frame: countdowns, purchase
 * caps and bag counts. Both read the shared game state on EpicTales.s_Instance and compare stored
 * end times with TimeManager.realtimeSinceStartup. Click checks the same limits, shows a notice
 * popup when a purchase is blocked, and otherwise hands the shop type, box id and slot to a menu's
 * BuyConfirm.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopCell : MonoBehaviour
{
	public ShopType shopType;

	/// <summary>
	/// Slot index within the shop; every switch and branch below keys on it together with shopType,
	/// and Click passes it on cast to byte.
	/// </summary>
	public int iIdx;

	public Text Title1;

	public Text Title2;

	/// <summary>
	/// Container of the Gage image; only summon slot 4 and the gold and shoes slot 0 toggle it.
	/// </summary>
	public GameObject GageObj;

	public Image Gage;

	/// <summary>
	/// Holds countdown text or a status string, and for summon slot 4 the formatted 6054 string.
	/// </summary>
	public Text Count;

	public Image Icon;

	public Text PriceText;

	public Text FreeText;

	public GameObject soldOut;

	public GameObject mg_NotifyIcon;

	public Image[] HeroIcon;

	public Image HeroStar;

	/// <summary>
	/// Price text of gem slot 0 as it stood the first time OnEnable ran for that slot, kept so it
	/// can be put back once the bag count is zero again.
	/// </summary>
	private string m_strGemPrice;

	/// <summary>
	/// Runs every frame but does nothing until EpicTales.s_Instance exists. Only summon slots 4 and
	/// 6, gold and shoes slot 0, gem slot 0 and trophy slots 0 to 4 are refreshed; every other slot
	/// keeps what OnEnable wrote.
	/// </summary>
	private void Update()
	{
		if (EpicTales.s_Instance == null)
		{
			return;
		}
		if (this.shopType == ShopType.Summon)
		{
			if (this.iIdx != 4)
			{
				if (this.iIdx == 6)
				{
					// Seconds left on the beginner offer; for example, an end time of 100.5 with
					// 40 seconds since startup leaves 60.5, and the cast for formatting gives 60.
					float num = EpicTales.s_Instance.m_EventShop.BeginnerRemainTime - TimeManager.realtimeSinceStartup;
					// Once the offer is bought or expired, the cell hides itself and sets the
					// parent grid's constraint back to 6, matching the 7 that OnEnable sets while
					// the offer is shown.
					if (EpicTales.s_Instance.m_EventShop.BeginnerBuy || num <= 0f)
					{
						base.gameObject.SetActive(false);
						base.gameObject.transform.parent.gameObject.GetComponent<GridLayoutGroup>().constraintCount = 6;
					}
					else
					{
						this.Count.text = EpicTales.s_Instance.RemainTimeToString7((int)num);
					}
				}
			}
			else if (EpicTales.s_Instance.m_fSummonBuyTime5 - TimeManager.realtimeSinceStartup <= 0f)
			{
				// The summon slot 4 end time has passed, so the cell switches to its free state:
				// full gauge, free label, notify icon on, and price and sold-out marker hidden.
				this.GageObj.SetActive(true);
				this.Icon.gameObject.SetActive(false);
				this.PriceText.gameObject.SetActive(false);
				this.FreeText.gameObject.SetActive(true);
				this.soldOut.SetActive(false);
				this.Count.text = string.Format(Translation.GetStr(6054), 1, 1);
				this.Gage.fillAmount = 1f;
				this.mg_NotifyIcon.SetActive(true);
			}
			else
			{
				// Still counting down: the gauge is emptied, the price and sold-out marker are
				// shown, and Count shows the remaining whole seconds.
				this.GageObj.SetActive(false);
				this.Icon.gameObject.SetActive(true);
				this.PriceText.gameObject.SetActive(true);
				this.FreeText.gameObject.SetActive(false);
				this.soldOut.SetActive(true);
				float num2 = EpicTales.s_Instance.m_fSummonBuyTime5 - TimeManager.realtimeSinceStartup;
				this.Count.text = EpicTales.s_Instance.RemainTimeToString7((int)num2);
				this.Gage.fillAmount = 0f;
				this.mg_NotifyIcon.SetActive(false);
			}
		}
		else if (this.shopType == ShopType.Gold)
		{
			if (this.iIdx == 0)
			{
				this.FreeText.gameObject.SetActive(false);
				// m_iGoldBuyCount5 indexes the goldShopLimit tiers; the slot is sold out as soon
				// as the count reaches the number of tiers.
				if (EpicTales.s_Instance.m_iGoldBuyCount5 < EpicTales.s_Instance.m_protoDataMgr.goldShopLimit.Count)
				{
					this.soldOut.SetActive(false);
				}
				else
				{
					this.soldOut.SetActive(true);
				}
				this.GageObj.SetActive(false);
				this.Count.gameObject.SetActive(false);
				// Below the cap the next tier is shown; at the cap the last tier, count - 1, stays
				// on screen. With three tiers, a count of 1 shows tier 1, and a count of 3 shows
				// tier 2 under the sold-out marker.
				if (EpicTales.s_Instance.m_iGoldBuyCount5 < EpicTales.s_Instance.m_protoDataMgr.goldShopLimit.Count)
				{
					this.Title1.text = string.Format(Translation.GetStr(6030), EpicTales.s_Instance.m_protoDataMgr.goldShopLimit[EpicTales.s_Instance.m_iGoldBuyCount5].amount.ToString("n0"));
					this.PriceText.text = EpicTales.s_Instance.m_protoDataMgr.goldShopLimit[EpicTales.s_Instance.m_iGoldBuyCount5].count.ToString("n0");
				}
				else
				{
					this.Title1.text = string.Format(Translation.GetStr(6030), EpicTales.s_Instance.m_protoDataMgr.goldShopLimit[EpicTales.s_Instance.m_iGoldBuyCount5 - 1].amount.ToString("n0"));
					this.PriceText.text = EpicTales.s_Instance.m_protoDataMgr.goldShopLimit[EpicTales.s_Instance.m_iGoldBuyCount5 - 1].count.ToString("n0");
				}
			}
		}
		else if (this.shopType == ShopType.Shoes)
		{
			// Same tiered cap as the gold slot, using m_iShoesBuyCount5, shoesShopLimit and string
			// 6031.
			if (this.iIdx == 0)
			{
				this.FreeText.gameObject.SetActive(false);
				if (EpicTales.s_Instance.m_iShoesBuyCount5 < EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit.Count)
				{
					this.soldOut.SetActive(false);
				}
				else
				{
					this.soldOut.SetActive(true);
				}
				this.GageObj.SetActive(false);
				this.Count.gameObject.SetActive(false);
				if (EpicTales.s_Instance.m_iShoesBuyCount5 < EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit.Count)
				{
					this.Title1.text = string.Format(Translation.GetStr(6031), EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit[EpicTales.s_Instance.m_iShoesBuyCount5].amount.ToString("n0"));
					this.PriceText.text = EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit[EpicTales.s_Instance.m_iShoesBuyCount5].count.ToString("n0");
				}
				else
				{
					this.Title1.text = string.Format(Translation.GetStr(6031), EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit[EpicTales.s_Instance.m_iShoesBuyCount5 - 1].amount.ToString("n0"));
					this.PriceText.text = EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit[EpicTales.s_Instance.m_iShoesBuyCount5 - 1].count.ToString("n0");
				}
			}
		}
		else if (this.shopType == ShopType.Gem)
		{
			if (this.iIdx == 0)
			{
				// While gems remain in the bag, the price is replaced with string 6081 and
				// FreeText shows the count. Update never undoes this; only OnEnable restores the
				// cached price.
				if (EpicTales.s_Instance.m_iGemBagCount > 0)
				{
					this.PriceText.text = (this.PriceText.text = Translation.GetStr(6081));
					this.FreeText.text = string.Format(Translation.GetStr(6079), EpicTales.s_Instance.m_iGemBagCount);
					this.soldOut.SetActive(true);
					this.Icon.gameObject.SetActive(false);
				}
			}
		}
		else if (this.shopType == ShopType.Trophy)
		{
			int num3 = this.iIdx;
			if (num3 != 0)
			{
				if (num3 == 1)
				{
					// Trophy slot 1 is blocked while shoe bags remain: the sold-out marker is
					// shown and Count hidden; otherwise Count shows string 4284.
					if (EpicTales.s_Instance.m_iTrophyShoesBagCount > 0)
					{
						this.Count.gameObject.SetActive(false);
						if (EpicTales.s_Instance.m_iTrophyShoesBagCount > 0)
						{
							this.soldOut.SetActive(true);
							// Unity's bool conversion on a UnityEngine.Object is false when the
							// reference is unassigned or destroyed, so an unwired FreeText is
							// skipped.
							if (this.FreeText)
							{
								this.FreeText.text = string.Format(Translation.GetStr(6079), EpicTales.s_Instance.m_iTrophyShoesBagCount);
							}
						}
					}
					else
					{
						this.soldOut.SetActive(false);
						this.Count.gameObject.SetActive(true);
						this.Count.text = Translation.GetStr(4284);
					}
				}
				else if (num3 == 2)
				{
					// Trophy slots 2, 3 and 4 each have their own end time. A positive remainder
					// shows a countdown; zero or less shows string 4284, which is the same
					// threshold Click uses to allow the purchase.
					float num4 = EpicTales.s_Instance.m_fTrophyBuyTime3 - TimeManager.realtimeSinceStartup;
					if (num4 > 0f)
					{
						this.Count.text = EpicTales.s_Instance.RemainTimeToString3((int)num4);
					}
					else
					{
						this.Count.text = Translation.GetStr(4284);
					}
					if (this.PriceText)
					{
						// IsTrophyShopFirstBuy returning true gives "100", otherwise "20"; slot 3
						// uses the same pair.
						this.PriceText.text = ((!EpicTales.s_Instance.IsTrophyShopFirstBuy(this.iIdx)) ? "20" : "100");
					}
				}
				else if (num3 == 3)
				{
					float num5 = EpicTales.s_Instance.m_fTrophyBuyTime4 - TimeManager.realtimeSinceStartup;
					if (num5 > 0f)
					{
						this.Count.text = EpicTales.s_Instance.RemainTimeToString3((int)num5);
					}
					else
					{
						this.Count.text = Translation.GetStr(4284);
					}
					if (this.PriceText)
					{
						this.PriceText.text = ((!EpicTales.s_Instance.IsTrophyShopFirstBuy(this.iIdx)) ? "20" : "100");
					}
				}
				else if (num3 == 4)
				{
					float num6 = EpicTales.s_Instance.m_fTrophyBuyTime5 - TimeManager.realtimeSinceStartup;
					if (num6 > 0f)
					{
						this.Count.text = EpicTales.s_Instance.RemainTimeToString3((int)num6);
					}
					else
					{
						this.Count.text = Translation.GetStr(4284);
					}
					if (this.PriceText)
					{
						// Slot 4 has a larger pair: "500" when IsTrophyShopFirstBuy is true,
						// otherwise "100".
						this.PriceText.text = ((!EpicTales.s_Instance.IsTrophyShopFirstBuy(this.iIdx)) ? "100" : "500");
					}
				}
			}
			else
			{
				// Trophy slot 0 counts down to m_fDailyInitTime once item 1 has been bought;
				// Title2 gets 0 or 1 in string 4271, depending on whether that count is above
				// zero.
				float num7 = EpicTales.s_Instance.m_fDailyInitTime - TimeManager.realtimeSinceStartup;
				if (EpicTales.s_Instance.m_iTrophyShopItem1Count > 0)
				{
					this.Count.text = EpicTales.s_Instance.RemainTimeToString3((int)num7);
					this.Title2.text = string.Format(string.Format(Translation.GetStr(4271), 0), new object[0]);
				}
				else
				{
					this.Count.text = Translation.GetStr(4284);
					this.Title2.text = string.Format(string.Format(Translation.GetStr(4271), 1), new object[0]);
				}
				if (this.PriceText)
				{
					// When IsTrophyShopFirstBuy is true the price is "5"; otherwise the price
					// label shows string 10234 in place of a number.
					this.PriceText.text = ((!EpicTales.s_Instance.IsTrophyShopFirstBuy(this.iIdx)) ? Translation.GetStr(10234) : "5");
				}
			}
		}
	}

	/// <summary>
	/// Called by Unity each time the GameObject becomes active, so re-opening a shop page refreshes
	/// every cell. Unlike Update, it reads EpicTales.s_Instance with no null check, and it writes
	/// the fixed titles that Update never touches.
	/// </summary>
	private void OnEnable()
	{
		if (this.shopType == ShopType.Summon)
		{
			switch (this.iIdx)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 5:
				// These summon slots only clear their titles; their other content comes from the
				// cell as authored.
				this.Title1.text = string.Empty;
				this.Title2.text = string.Empty;
				break;
			case 4:
				this.Title1.text = string.Empty;
				this.Title2.text = string.Empty;
				// Same free-or-countdown logic as Update for summon slot 4, so the first frame is
				// already correct before Update runs.
				if (EpicTales.s_Instance.m_fSummonBuyTime5 - TimeManager.realtimeSinceStartup <= 0f)
				{
					this.GageObj.SetActive(true);
					this.Icon.gameObject.SetActive(false);
					this.PriceText.gameObject.SetActive(false);
					this.FreeText.gameObject.SetActive(true);
					this.soldOut.SetActive(false);
					this.Count.text = string.Format(Translation.GetStr(6054), 1, 1);
					this.Gage.fillAmount = 1f;
					this.mg_NotifyIcon.SetActive(true);
				}
				else
				{
					this.GageObj.SetActive(false);
					this.Icon.gameObject.SetActive(true);
					this.PriceText.gameObject.SetActive(true);
					this.FreeText.gameObject.SetActive(false);
					this.soldOut.SetActive(true);
					float num = EpicTales.s_Instance.m_fSummonBuyTime5 - TimeManager.realtimeSinceStartup;
					this.Count.text = EpicTales.s_Instance.RemainTimeToString7((int)num);
					this.Gage.fillAmount = 0f;
					this.mg_NotifyIcon.SetActive(false);
				}
				break;
			case 6:
			{
				this.Title1.text = string.Empty;
				this.Title2.text = string.Empty;
				float num2 = EpicTales.s_Instance.m_EventShop.BeginnerRemainTime - TimeManager.realtimeSinceStartup;
				// If the beginner offer is over, the cell deactivates itself from inside OnEnable
				// and the grid constraint becomes 6. Otherwise the constraint becomes 7 to leave
				// room for this extra cell.
				if (EpicTales.s_Instance.m_EventShop.BeginnerBuy || num2 <= 0f)
				{
					base.gameObject.SetActive(false);
					base.gameObject.transform.parent.gameObject.GetComponent<GridLayoutGroup>().constraintCount = 6;
				}
				else
				{
					base.gameObject.SetActive(true);
					base.gameObject.transform.parent.gameObject.GetComponent<GridLayoutGroup>().constraintCount = 7;
					this.Count.text = EpicTales.s_Instance.RemainTimeToString7((int)num2);
				}
				break;
			}
			}
		}
		else if (this.shopType == ShopType.Gold)
		{
			switch (this.iIdx)
			{
			// Gold slot 0 uses the same tier and cap logic as Update; slots 1 to 5 show fixed
			// amounts.
			case 0:
				this.FreeText.gameObject.SetActive(false);
				if (EpicTales.s_Instance.m_iGoldBuyCount5 < EpicTales.s_Instance.m_protoDataMgr.goldShopLimit.Count)
				{
					this.soldOut.SetActive(false);
				}
				else
				{
					this.soldOut.SetActive(true);
				}
				this.GageObj.SetActive(false);
				this.Count.gameObject.SetActive(false);
				if (EpicTales.s_Instance.m_iGoldBuyCount5 < EpicTales.s_Instance.m_protoDataMgr.goldShopLimit.Count)
				{
					this.Title1.text = string.Format(Translation.GetStr(6030), EpicTales.s_Instance.m_protoDataMgr.goldShopLimit[EpicTales.s_Instance.m_iGoldBuyCount5].amount.ToString("n0"));
					this.PriceText.text = EpicTales.s_Instance.m_protoDataMgr.goldShopLimit[EpicTales.s_Instance.m_iGoldBuyCount5].count.ToString("n0");
				}
				else
				{
					this.Title1.text = string.Format(Translation.GetStr(6030), EpicTales.s_Instance.m_protoDataMgr.goldShopLimit[EpicTales.s_Instance.m_iGoldBuyCount5 - 1].amount.ToString("n0"));
					this.PriceText.text = EpicTales.s_Instance.m_protoDataMgr.goldShopLimit[EpicTales.s_Instance.m_iGoldBuyCount5 - 1].count.ToString("n0");
				}
				break;
			case 1:
				// The "n0" format adds group separators for the current culture, for example
				// "200,000" under en-US.
				this.Title1.text = string.Format(Translation.GetStr(6030), 200000.ToString("n0"));
				break;
			case 2:
				this.Title1.text = string.Format(Translation.GetStr(6030), 700000.ToString("n0"));
				break;
			case 3:
				this.Title1.text = string.Format(Translation.GetStr(6030), 1200000.ToString("n0"));
				break;
			case 4:
				this.Title1.text = string.Format(Translation.GetStr(6030), 1900000.ToString("n0"));
				break;
			case 5:
				this.Title1.text = string.Format(Translation.GetStr(6030), 3800000.ToString("n0"));
				break;
			}
		}
		else if (this.shopType == ShopType.Shoes)
		{
			switch (this.iIdx)
			{
			case 0:
				this.FreeText.gameObject.SetActive(false);
				if (EpicTales.s_Instance.m_iShoesBuyCount5 < EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit.Count)
				{
					this.soldOut.SetActive(false);
				}
				else
				{
					this.soldOut.SetActive(true);
				}
				this.GageObj.SetActive(false);
				this.Count.gameObject.SetActive(false);
				if (EpicTales.s_Instance.m_iShoesBuyCount5 < EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit.Count)
				{
					this.Title1.text = string.Format(Translation.GetStr(6031), EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit[EpicTales.s_Instance.m_iShoesBuyCount5].amount.ToString("n0"));
					this.PriceText.text = EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit[EpicTales.s_Instance.m_iShoesBuyCount5].count.ToString("n0");
				}
				else
				{
					this.Title1.text = string.Format(Translation.GetStr(6031), EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit[EpicTales.s_Instance.m_iShoesBuyCount5 - 1].amount.ToString("n0"));
					this.PriceText.text = EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit[EpicTales.s_Instance.m_iShoesBuyCount5 - 1].count.ToString("n0");
				}
				break;
			case 1:
				// Shoes amounts are passed as plain integers without the "n0" grouping.
				this.Title1.text = string.Format(Translation.GetStr(6031), 95);
				break;
			case 2:
				this.Title1.text = string.Format(Translation.GetStr(6031), 125);
				break;
			case 3:
				this.Title1.text = string.Format(Translation.GetStr(6031), 155);
				break;
			case 4:
				this.Title1.text = string.Format(Translation.GetStr(6031), 190);
				break;
			}
		}
		else if (this.shopType == ShopType.Gem)
		{
			switch (this.iIdx)
			{
			case 0:
				this.Title1.text = Translation.GetStr(6032);
				this.Title2.text = Translation.GetStr(6045);
				// m_strGemPrice is only null on the first enable, so it captures the price as
				// authored before any later replacement with string 6081.
				if (this.m_strGemPrice == null)
				{
					this.m_strGemPrice = this.PriceText.text;
				}
				if (EpicTales.s_Instance.m_iGemBagCount > 0)
				{
					this.PriceText.text = Translation.GetStr(6081);
					this.FreeText.text = string.Format(Translation.GetStr(6079), EpicTales.s_Instance.m_iGemBagCount);
					this.soldOut.SetActive(true);
					this.Icon.gameObject.SetActive(false);
				}
				else
				{
					// With no gems in the bag, the purchasable state comes back, including the
					// price captured earlier.
					this.soldOut.SetActive(false);
					this.Icon.gameObject.SetActive(true);
					this.PriceText.text = this.m_strGemPrice;
				}
				break;
			case 1:
				this.Title1.text = string.Format(Translation.GetStr(6033), 50);
				this.Title2.text = string.Empty;
				// Gem slots 1 to 7 always clear the sold-out marker; only slot 0 can be sold out.
				this.soldOut.SetActive(false);
				break;
			case 2:
				this.Title1.text = string.Format(Translation.GetStr(6033), 200);
				this.Title2.text = Translation.GetStr(6046);
				this.soldOut.SetActive(false);
				break;
			case 3:
				this.Title1.text = string.Format(Translation.GetStr(6033), 350);
				this.Title2.text = Translation.GetStr(6047);
				this.soldOut.SetActive(false);
				break;
			case 4:
				this.Title1.text = string.Format(Translation.GetStr(6033), 750);
				this.Title2.text = Translation.GetStr(6048);
				this.soldOut.SetActive(false);
				break;
			case 5:
				this.Title1.text = string.Format(Translation.GetStr(6033), 1500.ToString("n0"));
				this.Title2.text = Translation.GetStr(6049);
				this.soldOut.SetActive(false);
				break;
			case 6:
				this.Title1.text = string.Format(Translation.GetStr(6033), 2000.ToString("n0"));
				this.Title2.text = Translation.GetStr(6050);
				this.soldOut.SetActive(false);
				break;
			case 7:
				this.Title1.text = string.Format(Translation.GetStr(6033), 4100.ToString("n0"));
				this.Title2.text = Translation.GetStr(6051);
				this.soldOut.SetActive(false);
				break;
			}
		}
		else if (this.shopType == ShopType.Friend)
		{
			// Only friend-shop slots 6 and 7 are labelled here, and both hide Title2; other friend
			// slots are left unchanged.
			if (this.iIdx == 6)
			{
				this.Title1.text = string.Format(Translation.GetStr(6064), 20);
				this.Title2.gameObject.SetActive(false);
			}
			else if (this.iIdx == 7)
			{
				this.Title1.text = string.Format(Translation.GetStr(6065), new object[0]);
				this.Title2.gameObject.SetActive(false);
			}
		}
		else if (this.shopType == ShopType.Trophy)
		{
			switch (this.iIdx)
			{
			case 0:
			{
				// Trophy cells set their titles and descriptions only here; the countdown and
				// price lines repeat Update's logic so the first frame is correct.
				this.Title1.text = string.Format(Translation.GetStr(4266), new object[0]);
				float num3 = EpicTales.s_Instance.m_fDailyInitTime - TimeManager.realtimeSinceStartup;
				if (EpicTales.s_Instance.m_iTrophyShopItem1Count > 0)
				{
					this.Count.text = EpicTales.s_Instance.RemainTimeToString3((int)num3);
					this.Title2.text = string.Format(string.Format(Translation.GetStr(4271), 0), new object[0]);
				}
				else
				{
					this.Count.text = Translation.GetStr(4284);
					this.Title2.text = string.Format(string.Format(Translation.GetStr(4271), 1), new object[0]);
				}
				if (this.PriceText)
				{
					this.PriceText.text = ((!EpicTales.s_Instance.IsTrophyShopFirstBuy(this.iIdx)) ? Translation.GetStr(10234) : "5");
				}
				break;
			}
			case 1:
				this.Title1.text = string.Format(Translation.GetStr(4267), new object[0]);
				this.Title2.text = string.Format(Translation.GetStr(4272), new object[0]);
				if (EpicTales.s_Instance.m_iTrophyShoesBagCount > 0)
				{
					this.Count.gameObject.SetActive(false);
					if (EpicTales.s_Instance.m_iTrophyShoesBagCount > 0)
					{
						this.soldOut.SetActive(true);
						if (this.FreeText)
						{
							this.FreeText.text = string.Format(Translation.GetStr(6079), EpicTales.s_Instance.m_iTrophyShoesBagCount);
						}
					}
				}
				else
				{
					this.soldOut.SetActive(false);
					this.Count.gameObject.SetActive(true);
					this.Count.text = Translation.GetStr(4284);
				}
				if (this.PriceText)
				{
					// Slot 1 has a fixed price and does not consult IsTrophyShopFirstBuy.
					this.PriceText.text = "10";
				}
				break;
			case 2:
			{
				this.Title1.text = string.Format(Translation.GetStr(4268), new object[0]);
				// The inner Format fills the two numbers into string 4273; the outer call with an
				// empty argument array parses the result again as a format string.
				this.Title2.text = string.Format(string.Format(Translation.GetStr(4273), 5, 20), new object[0]);
				float num4 = EpicTales.s_Instance.m_fTrophyBuyTime3 - TimeManager.realtimeSinceStartup;
				if (num4 > 0f)
				{
					this.Count.text = EpicTales.s_Instance.RemainTimeToString3((int)num4);
				}
				else
				{
					this.Count.text = Translation.GetStr(4284);
				}
				if (this.PriceText)
				{
					this.PriceText.text = ((!EpicTales.s_Instance.IsTrophyShopFirstBuy(this.iIdx)) ? "20" : "100");
				}
				break;
			}
			case 3:
			{
				this.Title1.text = string.Format(Translation.GetStr(4269), new object[0]);
				this.Title2.text = string.Format(string.Format(Translation.GetStr(4273), 7, 20), new object[0]);
				float num5 = EpicTales.s_Instance.m_fTrophyBuyTime4 - TimeManager.realtimeSinceStartup;
				if (num5 > 0f)
				{
					this.Count.text = EpicTales.s_Instance.RemainTimeToString3((int)num5);
				}
				else
				{
					this.Count.text = Translation.GetStr(4284);
				}
				if (this.PriceText)
				{
					this.PriceText.text = ((!EpicTales.s_Instance.IsTrophyShopFirstBuy(this.iIdx)) ? "20" : "100");
				}
				break;
			}
			case 4:
			{
				this.Title1.text = string.Format(Translation.GetStr(4270), new object[0]);
				this.Title2.text = string.Format(string.Format(Translation.GetStr(4273), 30, 100), new object[0]);
				float num6 = EpicTales.s_Instance.m_fTrophyBuyTime5 - TimeManager.realtimeSinceStartup;
				if (num6 > 0f)
				{
					this.Count.text = EpicTales.s_Instance.RemainTimeToString3((int)num6);
				}
				else
				{
					this.Count.text = Translation.GetStr(4284);
				}
				if (this.PriceText)
				{
					this.PriceText.text = ((!EpicTales.s_Instance.IsTrophyShopFirstBuy(this.iIdx)) ? "100" : "500");
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// iBoxId is forwarded untouched to BuyConfirm. Each blocked case shows a popup and returns
	/// before BuyConfirm is reached.
	/// </summary>
	public void Click(int iBoxId)
	{
		// Friend-shop cells skip every check and go straight to the cooperative menu's friend
		// shop.
		if (this.shopType != ShopType.Friend)
		{
			if (this.shopType == ShopType.Gold)
			{
				// Mirrors the sold-out condition shown in Update: gold slot 0 is blocked once the
				// buy count reaches the number of tiers, and string 205 is shown.
				if (this.iIdx == 0 && EpicTales.s_Instance.m_iGoldBuyCount5 >= EpicTales.s_Instance.m_protoDataMgr.goldShopLimit.Count)
				{
					UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
					UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(205));
					return;
				}
			}
			else if (this.shopType == ShopType.Shoes)
			{
				if (this.iIdx == 0 && EpicTales.s_Instance.m_iShoesBuyCount5 >= EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit.Count)
				{
					UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
					UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(205));
					return;
				}
			}
			else if (this.shopType == ShopType.Gem)
			{
				// An age type of 0 opens the purchase-age setup popup instead of buying. This
				// applies to every gem slot and comes before the bag check.
				if (EpicTales.s_Instance.m_iAgeType == 0)
				{
					UIManager.s_Instance.ShowPopup(POPUPNAME_E.SetUpBuyAgePopup, false);
					UIManager.s_Instance.m_SetUpBuyAgePopup.SettingPopup();
					return;
				}
				// Gem slot 0 cannot be bought again while gems remain in the bag; string 407 is
				// shown.
				if (this.iIdx == 0 && EpicTales.s_Instance.m_iGemBagCount > 0)
				{
					UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
					UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(407));
					return;
				}
			}
			else if (this.shopType == ShopType.Trophy)
			{
				// Trophy slots 0 and 1 are blocked by a positive count, and slots 2 to 4 by a
				// positive time remaining. These are the same conditions Update uses to show the
				// sold-out or countdown state.
				if (this.iIdx == 0)
				{
					if (EpicTales.s_Instance.m_iTrophyShopItem1Count > 0)
					{
						UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
						UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(407));
						return;
					}
				}
				else if (this.iIdx == 1)
				{
					if (EpicTales.s_Instance.m_iTrophyShoesBagCount > 0)
					{
						UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
						UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(407));
						return;
					}
				}
				else if (this.iIdx == 2)
				{
					if (EpicTales.s_Instance.m_fTrophyBuyTime3 - TimeManager.realtimeSinceStartup > 0f)
					{
						UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
						UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4283));
						return;
					}
				}
				else if (this.iIdx == 3)
				{
					if (EpicTales.s_Instance.m_fTrophyBuyTime4 - TimeManager.realtimeSinceStartup > 0f)
					{
						UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
						UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4283));
						return;
					}
				}
				else if (this.iIdx == 4 && EpicTales.s_Instance.m_fTrophyBuyTime5 - TimeManager.realtimeSinceStartup > 0f)
				{
					UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
					UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4283));
					return;
				}
			}
			// Reached for summon and any other shop type without a check here, and for gold,
			// shoes, gem and trophy slots that passed their checks; iIdx is cast to byte for the
			// menu.
			UIManager.s_Instance.m_ShopMenu.BuyConfirm(this.shopType, iBoxId, (byte)this.iIdx);
		}
		else
		{
			UIManager.s_Instance.m_CooperativeMenu.friendShopMenu.BuyConfirm(iBoxId, (byte)this.iIdx);
		}
	}
}
