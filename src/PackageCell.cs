/*
 * Drives one shop cell that shows either a special pack, picked by iIdx 0 to 5, or a server-listed
 * package whose entry matches No - 1 == iIdx. RefreshCell sets the texts, price, sprite and the
 * swap between FreeText and Icon/PriceText from shop state in EpicTales.s_Instance.m_PackageShop
 * and the lord level. Update ticks the countdown each frame and switches to the closed look when
 * time runs out. Click repeats the same eligibility checks and opens either ShopMenu.BuyConfirm or
 * a notice popup. For package cells, RefreshCell must run first, because it is the only place that
 * assigns data.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackageCell : MonoBehaviour
{
    /// <summary>
    /// Passed unchanged to ShopMenu.BuyConfirm on every purchase attempt.
    /// </summary>
    public ShopType shopType;
    /// <summary>
    /// Special selects the hard-coded branches keyed by iIdx; any other value uses the server
    /// package entry held in data.
    /// </summary>
    public PackageType packageType;
    /// <summary>
    /// For special cells, this picks which pack (0 to 5) the branches handle. For package cells it
    /// equals the entry's No - 1, set by PackageMenu, and it also indexes PackBuyCountList.
    /// </summary>
    public int iIdx;

    public Text Title1;
    public Text Title2;
    public Image Icon;
    public Text PriceText;
    public Text FreeText;
    public Text TimeText;
    public GameObject trophy;
    public Text trophyCount;
    public Image PackageImg;
    public Image HeroIcon;
    /// <summary>
    /// Used only by special pack 3 while it is running: shown while buys remain, hidden once none
    /// are left.
    /// </summary>
    public GameObject mg_NotifyIcon;

    /// <summary>
    /// Package entry whose No - 1 equals iIdx. It stays null until RefreshCell finds it, and Update
    /// and Click skip all package logic while it is null.
    /// </summary>
    private ProtoPackageList data;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Only special pack 0 and package cells have a countdown; the other special cells do
        // nothing here.
        if (packageType == PackageType.Special)
        {
            if (iIdx == 0)
            {
                // Seconds left are the stored end time minus time since startup, e.g. 3600 - 3500
                // gives 100 s left.
                float remainTime = EpicTales.s_Instance.m_PackageShop.StartPackRemainTime - TimeManager.realtimeSinceStartup;

                if (remainTime <= 0)
                {
                    // The cell leaves the grid, so the layout's constraintCount drops by one.
                    // Deactivating the object stops Update, so this runs once per expiry, and
                    // RefreshAllCell's activeSelf check stops it from decrementing again.
                    UIManager.s_Instance.m_ShopMenu.packageMenu.packageLayout.constraintCount--;
                    this.gameObject.SetActive(false);
                }
                else
                {
                    // The cast truncates to whole seconds, e.g. 99.7 shows as 99.
                    TimeText.text = EpicTales.s_Instance.RemainTimeToString7((int)remainTime);
                    return;
                }
            }
        }
        else
        {
            if (data != null)
            {
                // IsPackageBuyPeriod gives the seconds left in the entry's sale window; zero or
                // less means the window has closed.
                float remainTime = UIManager.s_Instance.IsPackageBuyPeriod(data);

                // Switches to the same closed look that RefreshCell shows: text 10279 in both
                // labels, with title, icon and price hidden. Once the window has closed this
                // repeats every frame.
                if (remainTime <= 0)
                {
                    TimeText.text = Translation.GetStr(10279);
                    FreeText.text = Translation.GetStr(10279);
                    this.Title2.gameObject.SetActive(false);
                    this.FreeText.gameObject.SetActive(true);
                    this.Icon.gameObject.SetActive(false);
                    this.PriceText.gameObject.SetActive(false);
                }
                else
                {
                    TimeText.text = EpicTales.s_Instance.RemainTimeToString7((int)remainTime);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the cell's look from current shop state. Call it after any purchase or state
    /// change, because Update only refreshes the timer and the expired look.
    /// </summary>
    public void RefreshCell()
    {
        if (packageType == PackageType.Special)
        {
            if (iIdx == 0)
            {
                float remainTime = EpicTales.s_Instance.m_PackageShop.StartPackRemainTime - TimeManager.realtimeSinceStartup;

                this.Title2.text = Translation.GetStr(10270);
                TimeText.text = EpicTales.s_Instance.RemainTimeToString7((int)remainTime);

                // While the pack is unbought, the icon and price show. Once bought, text 6081
                // replaces them; every bought-out pack below uses the same swap.
                if (EpicTales.s_Instance.m_PackageShop.StartPackBuy == false)
                {
                    this.FreeText.gameObject.SetActive(false);
                    this.Icon.gameObject.SetActive(true);
                    this.PriceText.gameObject.SetActive(true);
                }
                else
                {
                    this.FreeText.text = Translation.GetStr(6081);
                    this.FreeText.gameObject.SetActive(true);
                    this.Icon.gameObject.SetActive(false);
                    this.PriceText.gameObject.SetActive(false);
                }
            }
            else if (iIdx == 1)
            {
                // The level pack is spent after 8 steps. Otherwise the title names the lord level
                // the next step opens at: 20 while the lord is below 20 or no step is bought yet,
                // else (step + 1) * 10, e.g. step 3 gives 40.
                if(EpicTales.s_Instance.m_PackageShop.LevelPackBuyStep >= 8)
                {
                    this.FreeText.text = Translation.GetStr(6081);
                    this.FreeText.gameObject.SetActive(true);
                    this.Title2.gameObject.SetActive(false);
                    this.Icon.gameObject.SetActive(false);
                    this.PriceText.gameObject.SetActive(false);
                }
                else
                {
                    this.FreeText.gameObject.SetActive(false);

                    if (EpicTales.s_Instance.m_iLordLevel < 20)
                    {
                        this.Title2.text = string.Format(Translation.GetStr(10271), 20);
                    }
                    else if (EpicTales.s_Instance.m_PackageShop.LevelPackBuyStep == 0)
                    {
                        this.Title2.text = string.Format(Translation.GetStr(10271), 20);
                    }
                    else
                    {
                        this.Title2.text = string.Format(Translation.GetStr(10271), (EpicTales.s_Instance.m_PackageShop.LevelPackBuyStep + 1) * 10);
                    }
                }
            }
            else if (iIdx == 2)
            {
                // Shows buys left as 1 - GrowthPackBuyCount out of 1, e.g. 0 bought shows 1 of 1.
                this.Title2.text = string.Format(Translation.GetStr(10272) + "\n" + Translation.GetStr(10275), 1 - EpicTales.s_Instance.m_PackageShop.GrowthPackBuyCount, 1);

                if (EpicTales.s_Instance.m_PackageShop.GrowthPackBuyCount < 1)
                {
                    this.FreeText.gameObject.SetActive(false);
                    this.Icon.gameObject.SetActive(true);
                    this.PriceText.gameObject.SetActive(true);
                }
                else
                {
                    this.FreeText.text = Translation.GetStr(6081);
                    this.FreeText.gameObject.SetActive(true);
                    this.Icon.gameObject.SetActive(false);
                    this.PriceText.gameObject.SetActive(false);
                }
            }
            else if (iIdx == 3)
            {
                // A positive SeedPackDay means the pack is running. The day shown is 7 -
                // SeedPackDay + 1, so SeedPackDay 7 gives day 1 and SeedPackDay 1 gives day 7.
                // Buys left are 3 - SeedPackBuyCount, e.g. 1 bought leaves 2 of 3.
                if (EpicTales.s_Instance.m_PackageShop.SeedPackDay > 0)
                {
                    int day = 7 - EpicTales.s_Instance.m_PackageShop.SeedPackDay + 1;
                    int BuyCount = 3 - EpicTales.s_Instance.m_PackageShop.SeedPackBuyCount;
                    this.Title2.text = string.Format(Translation.GetStr(10280), day, BuyCount, 3);

                    // With no buys left, text 10281 is used and the notify icon is hidden;
                    // otherwise text 10282 is used and the icon shows. The price stays hidden
                    // either way, because Click then goes to BuyConfirm with 2 and 99 instead.
                    if(BuyCount == 0)
                    {
                        this.FreeText.text = string.Format(Translation.GetStr(10281), day, 7);
                        this.mg_NotifyIcon.SetActive(false);
                    }
                    else
                    {
                        this.FreeText.text = string.Format(Translation.GetStr(10282), day, 7);
                        this.mg_NotifyIcon.SetActive(true);
                    }

                    this.FreeText.gameObject.SetActive(true);

                    this.Icon.gameObject.SetActive(false);
                    this.PriceText.gameObject.SetActive(false);
                }
                else
                {
                    // The pack has not started yet, so it is offered for sale with its price.
                    this.Title2.text = Translation.GetStr(10269);

                    this.FreeText.gameObject.SetActive(false);
                    this.Icon.gameObject.SetActive(true);
                    this.PriceText.gameObject.SetActive(true);
                }
            }
            else if (iIdx == 4)
            {
                this.Title2.text = string.Format(Translation.GetStr(10295), 50);

                // The first growth pack sells only while it is unbought and the lord level is 50
                // or less. Above 50 it shows the closed look, matching Click.
                if (EpicTales.s_Instance.m_PackageShop.Growth1thPackBuy == false)
                {
                    if(EpicTales.s_Instance.m_iLordLevel > 50)
                    {
                        this.FreeText.text = Translation.GetStr(10279);

                        this.Title2.gameObject.SetActive(false);

                        this.FreeText.gameObject.SetActive(true);
                        this.Icon.gameObject.SetActive(false);
                        this.PriceText.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.FreeText.gameObject.SetActive(false);
                        this.Icon.gameObject.SetActive(true);
                        this.PriceText.gameObject.SetActive(true);
                    }
                }
                else
                {
                    this.FreeText.text = Translation.GetStr(6081);
                    this.FreeText.gameObject.SetActive(true);
                    this.Icon.gameObject.SetActive(false);
                    this.PriceText.gameObject.SetActive(false);
                }
            }
            else if (iIdx == 5)
            {
                this.Title2.text = string.Format(Translation.GetStr(10295), 80);

                if (EpicTales.s_Instance.m_PackageShop.Growth2thPackBuy == false)
                {
                    // The second growth pack sells only for lord levels 51 through 80 inclusive;
                    // outside that range it shows the closed look.
                    if (EpicTales.s_Instance.m_iLordLevel < 51 || EpicTales.s_Instance.m_iLordLevel > 80)
                    {
                        this.FreeText.text = Translation.GetStr(10279);

                        this.Title2.gameObject.SetActive(false);
                        this.FreeText.gameObject.SetActive(true);
                        this.Icon.gameObject.SetActive(false);
                        this.PriceText.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.FreeText.gameObject.SetActive(false);
                        this.Icon.gameObject.SetActive(true);
                        this.PriceText.gameObject.SetActive(true);
                    }
                }
                else
                {
                    this.FreeText.text = Translation.GetStr(6081);
                    this.FreeText.gameObject.SetActive(true);
                    this.Icon.gameObject.SetActive(false);
                    this.PriceText.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Package cells need RootSingleTone; without it nothing is drawn.
            if (RootSingleTone.s_Instance != null)
            {
                // Searches the list in order for the entry whose No - 1 equals iIdx. The result is
                // cached in data, so later refreshes skip the search.
                if (data == null)
                {
                    for (int i = 0; i < RootSingleTone.s_Instance.packageList.Count; i++)
                    {
                        data = RootSingleTone.s_Instance.packageList[i];

                        if (data.No - 1 == iIdx)
                        {
                            break;
                        }
                    }
                }

                // The trophy badge shows only for a positive count, e.g. 5 renders as x5.
                if (data.Trophy > 0)
                {
                    trophy.SetActive(true);
                    trophyCount.text = string.Format("x{0}", data.Trophy);
                }
                else
                {
                    trophy.SetActive(false);
                }

                Title1.text = data.Desc;

                // Price text and artwork are fixed per No, and No n and n + 5 share the same pair,
                // e.g. No 2 and No 7 both show 500. Any other No keeps whatever the prefab already
                // held.
                if (data.No == 1 || data.No == 6)
                {
                    PriceText.text = "250";
                    PackageImg.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/PackageItem_04");
                }
                else if (data.No == 2 || data.No == 7)
                {
                    PriceText.text = "500";
                    PackageImg.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/PackageItem_05");
                }
                else if (data.No == 3 || data.No == 8)
                {
                    PriceText.text = "1800";
                    PackageImg.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/PackageItem_06");
                }
                else if (data.No == 4 || data.No == 9)
                {
                    PriceText.text = "500";
                    PackageImg.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/PackageItem_07");
                }
                else if (data.No == 5 || data.No == 10)
                {
                    PriceText.text = "1,000";
                    PackageImg.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/PackageItem_08");
                }

                {
                    // Uses the same window check as Update, so the two always agree on the closed
                    // look.
                    float remainTime = UIManager.s_Instance.IsPackageBuyPeriod(data);

                    if (remainTime <= 0)
                    {
                        TimeText.text = Translation.GetStr(10279);
                        FreeText.text = Translation.GetStr(10279);
                        this.Title2.gameObject.SetActive(false);
                        this.FreeText.gameObject.SetActive(true);
                        this.Icon.gameObject.SetActive(false);
                        this.PriceText.gameObject.SetActive(false);
                    }
                    else
                    {
                        TimeText.text = EpicTales.s_Instance.RemainTimeToString7((int)remainTime);

                        // Limited packages (BuyCount above zero) compare this cell's count in
                        // PackBuyCountList[iIdx] with the limit. Reaching it shows text 6081 and
                        // the count, e.g. 3 of 3; below it, the count shows with the price. A
                        // BuyCount of zero or less shows text 10274 and the price.
                        if (data.BuyCount > 0 && EpicTales.s_Instance.m_PackageShop.PackBuyCountList[iIdx] >= data.BuyCount)
                        {
                            FreeText.text = Translation.GetStr(6081);
                            Title2.text = string.Format(Translation.GetStr(10273) + "\n" + Translation.GetStr(10275),EpicTales.s_Instance.m_PackageShop.PackBuyCountList[iIdx], data.BuyCount);
                            // Title2 is turned back on explicitly because the closed branch, here
                            // or in Update, hides it.
                            Title2.gameObject.SetActive(true);
                            this.FreeText.gameObject.SetActive(true);
                            this.Icon.gameObject.SetActive(false);
                            this.PriceText.gameObject.SetActive(false);
                        }
                        else if (data.BuyCount > 0)
                        {
                            Title2.text = string.Format(Translation.GetStr(10273) + "\n" + Translation.GetStr(10275), EpicTales.s_Instance.m_PackageShop.PackBuyCountList[iIdx], data.BuyCount);
                            Title2.gameObject.SetActive(true);
                            this.FreeText.gameObject.SetActive(false);
                            this.Icon.gameObject.SetActive(true);
                            this.PriceText.gameObject.SetActive(true);
                        }
                        else
                        {
                            Title2.text = Translation.GetStr(10274);
                            Title2.gameObject.SetActive(true);
                            this.FreeText.gameObject.SetActive(false);
                            this.Icon.gameObject.SetActive(true);
                            this.PriceText.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles a tap with the same rules RefreshCell displays. Eligible packs go to
    /// ShopMenu.BuyConfirm; any other case opens a notice popup with a reason text.
    /// </summary>
    public void Click(int idx)
    {
        if(packageType == PackageType.Special)
        {
            if (iIdx == 0)
            {
                // The start pack is buyable only while it is unbought and time remains. If already
                // bought, the notice shows text 407; if the time has run out, it shows 10278.
                if (EpicTales.s_Instance.m_PackageShop.StartPackBuy == false && EpicTales.s_Instance.m_PackageShop.StartPackRemainTime - TimeManager.realtimeSinceStartup > 0)
                {
                    UIManager.s_Instance.m_ShopMenu.BuyConfirm(shopType, 0, (byte)iIdx);
                }
                else if (EpicTales.s_Instance.m_PackageShop.StartPackBuy == true)
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(407));
                }
                else
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10278));
                }
            }
            else if (iIdx == 1)
            {
                // The level pack is spent after 8 steps (notice 263). Otherwise it is buyable when
                // the lord is level 20 or above and steps bought are fewer than level / 10, using
                // integer division. For example, level 35 lets step 2 buy but not step 3. A
                // refusal names the next level, (step + 1) * 10, or 20 below level 20.
                if(EpicTales.s_Instance.m_PackageShop.LevelPackBuyStep >= 8)
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(263));
                }
                else if (EpicTales.s_Instance.m_iLordLevel >= 20 && EpicTales.s_Instance.m_PackageShop.LevelPackBuyStep < (EpicTales.s_Instance.m_iLordLevel / 10))
                {
                    UIManager.s_Instance.m_ShopMenu.BuyConfirm(shopType, 0, (byte)iIdx);
                }
                else
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                    if (EpicTales.s_Instance.m_iLordLevel >= 20)
                    {
                        UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(10277), (EpicTales.s_Instance.m_PackageShop.LevelPackBuyStep + 1) * 10));
                    }
                    else
                    {
                        UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(10277), 20));
                    }
                }
            }
            else if (iIdx == 2)
            {
                if (EpicTales.s_Instance.m_PackageShop.GrowthPackBuyCount < 1)
                {
                    UIManager.s_Instance.m_ShopMenu.BuyConfirm(shopType, 0, (byte)iIdx);
                }
                else
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(205));
                }
            }
            else if (iIdx == 3)
            {
                // While the seed pack runs, purchases go through BuyConfirm with 2 and 99 instead
                // of the cell index, capped at 3 buys (notice 480). Before it starts, the pack
                // itself is bought with 0 and iIdx.
                if (EpicTales.s_Instance.m_PackageShop.SeedPackDay > 0)
                {
                    if(EpicTales.s_Instance.m_PackageShop.SeedPackBuyCount >= 3)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(480));
                    }
                    else
                    {
                        UIManager.s_Instance.m_ShopMenu.BuyConfirm(shopType, 2, 99);
                    }
                }
                else
                {
                    UIManager.s_Instance.m_ShopMenu.BuyConfirm(shopType, 0, (byte)iIdx);
                }
            }
            else if (iIdx == 4)
            {
                if (EpicTales.s_Instance.m_PackageShop.Growth1thPackBuy == false)
                {
                    if(EpicTales.s_Instance.m_iLordLevel > 50)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10278));
                    }
                    else
                    {
                        UIManager.s_Instance.m_ShopMenu.BuyConfirm(shopType, 0, (byte)iIdx);
                    }
                }
                else
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(407));
                }
            }
            else if (iIdx == 5)
            {
                if (EpicTales.s_Instance.m_PackageShop.Growth2thPackBuy == false)
                {
                    if (EpicTales.s_Instance.m_iLordLevel < 51 || EpicTales.s_Instance.m_iLordLevel > 80)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10278));
                    }
                    else
                    {
                        UIManager.s_Instance.m_ShopMenu.BuyConfirm(shopType, 0, (byte)iIdx);
                    }
                }
                else
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(407));
                }
            }
        }
        else
        {
            // Package cells do nothing until RefreshCell has set data. The closed window is
            // checked first, then the purchase limit, and only then does BuyConfirm run with 1 and
            // iIdx.
            if (data != null)
            {
                float remainTime = UIManager.s_Instance.IsPackageBuyPeriod(data);

                if (remainTime <= 0)
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10278));
                }
                else if (data.BuyCount > 0 && EpicTales.s_Instance.m_PackageShop.PackBuyCountList[iIdx] >= data.BuyCount)
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(263));
                    return;
                }
                else
                {
                    UIManager.s_Instance.m_ShopMenu.BuyConfirm(shopType, 1, (byte)iIdx);
                }

            }
        }
    }
}
