/*
 * Fills one shop result or confirmation panel with the title, price text, icons, banner and
 * description for a chosen shop category and item index. The single method, ItemSetting, first
 * puts the shared widgets back into a default layout: item area shown, trophy and box-gacha areas
 * hidden, summon frame on, icon at its default height. A branch for each ShopType then overrides
 * only what that category needs. Most prices are fixed literal strings. Other text comes from
 * Translation lookups, shared state on EpicTales.s_Instance, package records on
 * RootSingleTone.s_Instance, or image files under the persistent path. Because the reset runs at
 * the start of every call, visibility and icon position left by an earlier item are cleared before
 * the next one is drawn.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The public fields are references filled in on the Unity component. Most of them are tested with
/// UnityEngine.Object's implicit bool before use, which is false for both null and destroyed
/// objects, so the guarded ones may be left unassigned on a prefab.
/// </summary>
public class OtherResultItem : MonoBehaviour
{
    /// <summary>
    /// Item picture. Its local Y is moved between defaultIconPosY and confirmPosY, and it is hidden
    /// by several branches.
    /// </summary>
    public Image Icon;
    /// <summary>
    /// Banner image used by the Package and Event branches. Its sprite comes from a bundle path or
    /// from a PNG/JPG file decoded at runtime.
    /// </summary>
    public Image summonBG;

    /// <summary>
    /// Sprite shown beside the price in Title2. Each branch that swaps its sprite then calls
    /// SetNativeSize, so the image takes the new sprite's pixel size.
    /// </summary>
    public Image PriceIcon;
    /// <summary>
    /// Title1 is the item name line. Title2 holds the price string, usually a literal with
    /// thousands separators already typed in.
    /// </summary>
    public Text Title1;
    public Text Title2;
    /// <summary>
    /// Shown only in the package layout that uses seedFrame, where it carries the day and
    /// remaining-count text.
    /// </summary>
    public Text SeedTitle;

    /// <summary>
    /// Turned on only for summon index 4 once its timer has run out, replacing the price icon and
    /// Title2.
    /// </summary>
    public Text Desc;

    /// <summary>
    /// PriceDesc defaults to translation 10122 and is visible. Summon and Gem hide it, while the
    /// seed package and Event layouts retext it.
    /// </summary>
    public Text PriceDesc;
    public Text PackageDesc;
    public Text buyBtn;

    public Text summonDesc;

    /// <summary>
    /// Three alternative frames. summonFrame is the default, the seed package layout swaps it for
    /// seedFrame, and specialFrame is only ever hidden here.
    /// </summary>
    public GameObject summonFrame;
    public GameObject specialFrame;
    public GameObject seedFrame;
    public Image[] HeroIcon;
    public Image HeroStar;
    public Image SeedHeroIcon;

    /// <summary>
    /// Container for addDesc. Only the Gem branch switches it on and fills addDesc with several
    /// lines.
    /// </summary>
    public GameObject addDescObj;
    public Text addDesc;

    public GameObject itemObj;
    /// <summary>
    /// Visible only for the Summon and Event branches.
    /// </summary>
    public GameObject summonHistoryBtn;

    /// <summary>
    /// Replaces itemObj in the trophy confirmation layout and carries its own four text fields.
    /// </summary>
    public GameObject trophyObj;
    public Text trophyTopTitle;
    public Text trophyTitleText;
    public Text trophySubTitleText;
    public Text trophyPriceText;

    /// <summary>
    /// Box-gacha panel, shown and filled only for Event index 4.
    /// </summary>
    public BoxGatchaItemMgr boxGachaObj;

    /// <summary>
    /// Restored at the top of every call, so a lower position set by an earlier Gem or Trophy item
    /// does not carry over to the next item.
    /// </summary>
    private float defaultIconPosY = 165f;
    /// <summary>
    /// Lower icon height (105 against the default 165, in local units), used by the Gem layouts and
    /// the non-confirm Trophy layouts.
    /// </summary>
    private float confirmPosY = 105f;

    /// <summary>
    /// idx is read differently for each shopType. When no case matches it, the branch leaves the
    /// reset defaults and any texts or sprites already on the widgets. Only Gold/Shoes index 0, Gem
    /// and Trophy read bConfirm.
    /// </summary>
    public void ItemSetting(ShopType shopType, byte idx, bool bConfirm = false)
    {
        // The reset has to run before the category branch, because the branches only override what
        // they need and rely on these defaults for everything else.
        if (itemObj)
            itemObj.SetActive(true);
        if (trophyObj)
            trophyObj.SetActive(false);
        if (boxGachaObj)
            boxGachaObj.gameObject.SetActive(false);
        if (PriceIcon)
            PriceIcon.gameObject.SetActive(true);
        if (Title2)
            Title2.gameObject.SetActive(true);
        if (Desc)
            Desc.gameObject.SetActive(false);
        if (SeedTitle)
            SeedTitle.gameObject.SetActive(false);
        if (summonBG)
            summonBG.gameObject.SetActive(false);
        if (PackageDesc)
            PackageDesc.gameObject.SetActive(false);
        if (summonDesc)
            summonDesc.gameObject.SetActive(false);
        if (summonFrame)
            summonFrame.SetActive(true);
        if (specialFrame)
            specialFrame.SetActive(false);
        if (seedFrame)
            seedFrame.SetActive(false);
        // Default price caption. Later branches either hide it or replace the text, so it only
        // survives for categories that leave it alone, such as Gold indices 1 to 5.
        if (PriceDesc)
        {
            PriceDesc.gameObject.SetActive(true);
            PriceDesc.text = Translation.GetStr(10122);
        }
        if (buyBtn)
            buyBtn.text = Translation.GetStr(10124);
        if (summonHistoryBtn)
            summonHistoryBtn.SetActive(false);
        if (addDescObj)
            addDescObj.SetActive(false);
        // The icon is shown again here even if a previous item hid it, and its position goes back
        // to defaultIconPosY.
        if (Icon)
        {
            Icon.gameObject.SetActive(true);
            Icon.transform.localPosition = new Vector3(0f, defaultIconPosY, 0f);
        }

        // Each summon index 0 to 6 sets the price sprite, Title1 and the literal price. For a
        // higher index no case matches, Title1 keeps its previous text, and that text still flows
        // into summonDesc below.
        if (shopType == ShopType.Summon)
        {
            if (idx == 0)
            {
                if (addDescObj)
                    addDescObj.SetActive(false);
                if (PriceIcon)
                    PriceIcon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Jewel_Icon");

                Title1.text = Translation.GetStr(6023);
                if (Title2)
                    Title2.text = "150";
            }
            else if (idx == 1)
            {
                if (addDescObj)
                    addDescObj.SetActive(false);
                if (PriceIcon)
                    PriceIcon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Jewel_Icon");

                Title1.text = Translation.GetStr(6024);
                if (Title2)
                    Title2.text = "1,500";
            }
            else if (idx == 2)
            {
                if (addDescObj)
                    addDescObj.SetActive(false);
                if (PriceIcon)
                    PriceIcon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Jewel_Icon");

                Title1.text = Translation.GetStr(6025);
                if (Title2)
                    Title2.text = "75";
            }
            else if (idx == 3)
            {
                if (addDescObj)
                    addDescObj.SetActive(false);
                if (PriceIcon)
                    PriceIcon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Jewel_Icon");

                Title1.text = Translation.GetStr(6026);
                if (Title2)
                    Title2.text = "750";
            }
            else if (idx == 4)
            {
                if (addDescObj)
                    addDescObj.SetActive(false);
                if (PriceIcon)
                    PriceIcon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/GoldIcon");

                Title1.text = Translation.GetStr(6027);
                // The price only shows while the stored buy time is still ahead of the current
                // real time. For example, 120 minus 100 gives 20, which is above 0, so "2,000"
                // shows. At 0 or below, the price widgets are hidden and Desc is shown instead.
                if ((EpicTales.s_Instance.m_fSummonBuyTime5 - TimeManager.realtimeSinceStartup) > 0)
                {
                    if (Title2)
                        Title2.text = "2,000";
                }
                else
                {
                    if (PriceIcon)
                        PriceIcon.gameObject.SetActive(false);
                    if (Title2)
                        Title2.gameObject.SetActive(false);
                    if (Desc)
                        Desc.gameObject.SetActive(true);
                }
            }
            else if (idx == 5)
            {
                if (addDescObj)
                    addDescObj.SetActive(false);
                if (PriceIcon)
                    PriceIcon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/GoldIcon");
                Title1.text = Translation.GetStr(6028);
                if (Title2)
                    Title2.text = "20,000";
            }
            else if (idx == 6)
            {
                if (addDescObj)
                    addDescObj.SetActive(false);
                if (PriceIcon)
                    PriceIcon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Jewel_Icon");
                Title1.text = Translation.GetStr(6029);
                if (Title2)
                    Title2.text = "1,000";
            }
            // This must follow the idx cases, because translation 4436 is formatted with the
            // Title1 text they just wrote.
            if (summonDesc)
            {
                summonDesc.text = string.Format(Translation.GetStr(4436), Title1.text);
                summonDesc.gameObject.SetActive(true);
            }
            if (PriceDesc)
                PriceDesc.gameObject.SetActive(false);
            // The item icon is hidden for every summon entry. The text-based summonDesc replaces
            // both the icon and PriceDesc.
            if (Icon != null)
                Icon.gameObject.SetActive(false);
            if (PriceIcon)
                PriceIcon.SetNativeSize();
            if (summonHistoryBtn)
                summonHistoryBtn.SetActive(true);
            if (buyBtn)
                buyBtn.text = Translation.GetStr(10224);
        }
        else if (shopType == ShopType.Gold)
        {
            // All Gold items share this price sprite, which is set before the index cases.
            if (PriceIcon)
                PriceIcon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Jewel_Icon");

            // Index 0 is the limited offer. The current buy counter selects a row of
            // goldShopLimit. For example, a counter of 2 reads goldShopLimit[2], its amount goes
            // into translation 6030 and its count becomes the price.
            if (idx == 0)
            {
                if (addDescObj)
                    addDescObj.SetActive(false);
                if (Icon)
                    Icon.gameObject.SetActive(false);
                if (PriceDesc)
                    PriceDesc.gameObject.SetActive(false);

                Title1.text = Translation.GetStr(4439);
                // descTxt is built once and reused by both message templates below. "n0" groups
                // digits by the current culture, so 200000 becomes "200,000" under a
                // comma-grouping culture.
                var descTxt = string.Format(Translation.GetStr(6030), EpicTales.s_Instance.m_protoDataMgr.goldShopLimit[EpicTales.s_Instance.m_iGoldBuyCount5].amount.ToString("n0"));
                if (Title2)
                    Title2.text = EpicTales.s_Instance.m_protoDataMgr.goldShopLimit[EpicTales.s_Instance.m_iGoldBuyCount5].count.ToString();

                if (summonDesc)
                {
                    // bConfirm only chooses between templates 4437 and 4438. Both wrap the same
                    // descTxt and show it in summonDesc.
                    if (bConfirm)
                        summonDesc.text = string.Format(Translation.GetStr(4437), descTxt);
                    else
                        summonDesc.text = string.Format(Translation.GetStr(4438), descTxt);
                    summonDesc.gameObject.SetActive(true);
                }
            }
            else if (idx == 1)
            {
                // Indices 1 to 5 show a fixed amount through template 6030 and a literal price.
                // For example, index 3 loads Item_Gold_04, formats 1200000 as "1,200,000" and
                // shows "500".
                Icon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Item_Gold_02");
                Title1.text = string.Format(Translation.GetStr(6030), (200000).ToString("n0"));
                if (Title2)
                    Title2.text = "88";
            }
            else if (idx == 2)
            {
                Icon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Item_Gold_03");
                Title1.text = string.Format(Translation.GetStr(6030), (700000).ToString("n0"));
                if (Title2)
                    Title2.text = "300";
            }
            else if (idx == 3)
            {
                Icon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Item_Gold_04");
                Title1.text = string.Format(Translation.GetStr(6030), (1200000).ToString("n0"));
                if (Title2)
                    Title2.text = "500";
            }
            else if (idx == 4)
            {
                Icon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Item_Gold_05");
                Title1.text = string.Format(Translation.GetStr(6030), (1900000).ToString("n0"));
                if (Title2)
                    Title2.text = "1,760";
            }
            else if (idx == 5)
            {
                Icon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Item_Gold_06");
                Title1.text = string.Format(Translation.GetStr(6030), (3800000).ToString("n0"));
                if (Title2)
                    Title2.text = "3,520";
            }
            // This runs after any index case, because only here is PriceIcon's final sprite known.
            if (PriceIcon)
                PriceIcon.SetNativeSize();
        }
        else if (shopType == ShopType.Shoes)
        {
            // Same layout as Gold. Index 0 reads shoesShopLimit through m_iShoesBuyCount5 and
            // formats with template 6064. Indices 1 to 4 use template 6031.
            if (PriceIcon)
                PriceIcon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Jewel_Icon");

            if (idx == 0)
            {
                if (addDescObj)
                    addDescObj.SetActive(false);
                if (Icon)
                    Icon.gameObject.SetActive(false);
                if (PriceDesc)
                    PriceDesc.gameObject.SetActive(false);

                Title1.text = Translation.GetStr(4440);
                var descTxt = string.Format(Translation.GetStr(6064), EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit[EpicTales.s_Instance.m_iShoesBuyCount5].amount.ToString("n0"));
                if (Title2)
                    Title2.text = EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit[EpicTales.s_Instance.m_iShoesBuyCount5].count.ToString("n0");

                if (summonDesc)
                {
                    if (bConfirm)
                        summonDesc.text = string.Format(Translation.GetStr(4437), descTxt);
                    else
                        summonDesc.text = string.Format(Translation.GetStr(4438), descTxt);
                    summonDesc.gameObject.SetActive(true);
                }
            }
            else if (idx == 1)
            {
                Icon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Item_Shoes_02");
                // The amount passed to template 6031 is a plain int, for example 95 for index 1,
                // priced at the literal "135".
                Title1.text = string.Format(Translation.GetStr(6031), 95);
                if (Title2)
                    Title2.text = "135";
            }
            else if (idx == 2)
            {
                Icon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Item_Shoes_03");
                Title1.text = string.Format(Translation.GetStr(6031), 125);
                if (Title2)
                    Title2.text = "180";
            }
            else if (idx == 3)
            {
                Icon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Item_Shoes_04");
                Title1.text = string.Format(Translation.GetStr(6031), 155);
                if (Title2)
                    Title2.text = "225";
            }
            else if (idx == 4)
            {
                Icon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Item_Shoes_05");
                Title1.text = string.Format(Translation.GetStr(6031), 190);
                if (Title2)
                    Title2.text = "270";
            }
            if (PriceIcon)
                PriceIcon.SetNativeSize();
        }
        else if (shopType == ShopType.Gem)
        {
            // The icon is hidden for every Gem item before the index cases. The position changes
            // below therefore move a hidden icon.
            if (PriceIcon)
                PriceIcon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Yen_Icon");

            if (Icon)
                Icon.gameObject.SetActive(false);

            // Index 0 builds a two-line addDesc: translation 6173, then template 10296 filled with
            // 2 on a new line.
            if (idx == 0)
            {
                if (addDescObj)
                {
                    addDescObj.SetActive(true);
                    addDesc.text = Translation.GetStr(6173);
                    // "\n" is joined to the template before formatting, so the line break is part
                    // of the format string and the count 2 fills that template's placeholder.
                    addDesc.text += string.Format("\n" + Translation.GetStr(10296), 2);
                }

                Title1.text = Translation.GetStr(6032);
                if (Title2)
                    Title2.text = "840";
            }
            else if (idx == 1)
            {
                if (addDescObj)
                {
                    addDescObj.SetActive(true);
                    addDesc.text = string.Format(Translation.GetStr(6033), 50);
                }

                // Only index 1 moves the icon here. The !bConfirm block further down moves it for
                // every Gem index.
                Icon.transform.localPosition = new Vector3(0f, confirmPosY, 0f);
                Title1.text = Translation.GetStr(4450);
                if (Title2)
                    Title2.text = "120";
            }
            else if (idx == 2)
            {
                // Indices 2 to 7 build three lines: template 6033 with an amount, one translation
                // from 6046 to 6051 specific to the index, and template 10296 with a count, such
                // as 1 for index 2.
                if (addDescObj)
                {
                    addDescObj.SetActive(true);
                    addDesc.text = string.Format(Translation.GetStr(6033), 200);
                    addDesc.text += "\n" + Translation.GetStr(6046);
                    addDesc.text += string.Format("\n" + Translation.GetStr(10296), 1);
                }

                Title1.text = Translation.GetStr(4450);
                if (Title2)
                    Title2.text = "480";
            }
            else if (idx == 3)
            {
                if (addDescObj)
                {
                    addDescObj.SetActive(true);
                    addDesc.text = string.Format(Translation.GetStr(6033), 350);
                    addDesc.text += "\n" + Translation.GetStr(6047);
                    addDesc.text += string.Format("\n" + Translation.GetStr(10296), 2);
                }

                Title1.text = Translation.GetStr(4450);
                if (Title2)
                    Title2.text = "840";
            }
            else if (idx == 4)
            {
                if (addDescObj)
                {
                    addDescObj.SetActive(true);
                    addDesc.text = string.Format(Translation.GetStr(6033), 750);
                    addDesc.text += "\n" + Translation.GetStr(6048);
                    addDesc.text += string.Format("\n" + Translation.GetStr(10296), 5);
                }

                Title1.text = Translation.GetStr(4450);
                if (Title2)
                    Title2.text = "1,800";
            }
            else if (idx == 5)
            {
                if (addDescObj)
                {
                    addDescObj.SetActive(true);
                    // Amounts of 1000 and above are formatted with "n0" before reaching the
                    // template, so 1500 becomes "1,500". Smaller amounts are passed as ints.
                    addDesc.text = string.Format(Translation.GetStr(6033), (1500).ToString("n0"));
                    addDesc.text += "\n" + Translation.GetStr(6049);
                    addDesc.text += string.Format("\n" + Translation.GetStr(10296), 11);
                }

                Title1.text = Translation.GetStr(4450);
                if (Title2)
                    Title2.text = "3,600";
            }
            else if (idx == 6)
            {
                if (addDescObj)
                {
                    addDescObj.SetActive(true);
                    addDesc.text = string.Format(Translation.GetStr(6033), (2000).ToString("n0"));
                    addDesc.text += "\n" + Translation.GetStr(6050);
                    addDesc.text += string.Format("\n" + Translation.GetStr(10296), 15);
                }

                Title1.text = Translation.GetStr(4450);
                if (Title2)
                    Title2.text = "4,800";
            }
            else if (idx == 7)
            {
                if (addDescObj)
                {
                    addDescObj.SetActive(true);
                    addDesc.text = string.Format(Translation.GetStr(6033), (4100).ToString("n0"));
                    addDesc.text += "\n" + Translation.GetStr(6051);
                    addDesc.text += string.Format("\n" + Translation.GetStr(10296), 32);
                }

                Title1.text = Translation.GetStr(4450);
                if (Title2)
                    Title2.text = "9,800";
            }
            // Applied after the index cases, so the Yen_Icon sprite set at the top of the branch
            // is shown at its own pixel size.
            if (PriceIcon)
                PriceIcon.SetNativeSize();

            // Outside confirmation, the price caption is hidden and summonDesc shows translation
            // 10126. The icon is also set to the lower height regardless of index.
            if (!bConfirm)
            {
                Icon.transform.localPosition = new Vector3(0f, confirmPosY, 0f);
                if (PriceDesc)
                    PriceDesc.gameObject.SetActive(false);
                if (summonDesc)
                {
                    summonDesc.text = Translation.GetStr(10126);
                    summonDesc.gameObject.SetActive(true);
                }
            }
        }
        else if (shopType == ShopType.Friend)
        {
            // Only indices 6 and 7 are handled. Any other index leaves the icon sprite and Title1
            // text from earlier, though the price sprite is still replaced.
            if (addDescObj)
                addDescObj.SetActive(false);
            if (PriceIcon)
                PriceIcon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/FriendshipPoint_Icon");

            if (idx == 6)
            {
                Icon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Item_Shoes");
                // Index 6 reuses template 6064, the same one Shoes index 0 uses, with a fixed
                // amount of 20.
                Title1.text = string.Format(Translation.GetStr(6064), 20);
                if (Title2)
                    Title2.text = "50";
            }
            else if (idx == 7)
            {
                Icon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/RandomBox_Icon");
                Title1.text = Translation.GetStr(6065);
                if (Title2)
                    Title2.text = "50";
            }
            // Runs for every Friend index, so the icon is always sized to whichever sprite it
            // currently holds.
            Icon.SetNativeSize();
            if (PriceIcon)
                PriceIcon.SetNativeSize();
        }
        else if (shopType == ShopType.Package)
        {
            // Package items swap the item icon for the summonBG banner and show PackageDesc.
            // GetBoxId then picks one of three layouts: 0, 1, or anything else.
            if (addDescObj)
                addDescObj.SetActive(false);

            if (Icon != null)
                Icon.gameObject.SetActive(false);
            if (summonBG != null)
                summonBG.gameObject.SetActive(true);

            if (PackageDesc != null)
                PackageDesc.gameObject.SetActive(true);

            if (PriceIcon)
                PriceIcon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Jewel_Icon");

            // Box 0 uses fixed banners from PackageUI and literal prices for indices 0 to 5.
            if (UIManager.s_Instance.m_ShopBuyResultPopup.GetBoxId() == 0)
            {
                if (idx == 0)
                {
                    if (summonBG != null)
                        summonBG.sprite = BundleResources.Load<Sprite>("Texture/UI/PackageUI/StartPack");

                    Title1.text = Translation.GetStr(10283);
                    if (Title2)
                        Title2.text = "500";
                }
                else if (idx == 1)
                {
                    if (summonBG != null)
                        summonBG.sprite = BundleResources.Load<Sprite>("Texture/UI/PackageUI/LevelPack");

                    Title1.text = Translation.GetStr(10284);
                    if (Title2)
                        Title2.text = "1,800";
                }
                else if (idx == 2)
                {
                    if (summonBG != null)
                        summonBG.sprite = BundleResources.Load<Sprite>("Texture/UI/PackageUI/GrowthPack");

                    Title1.text = Translation.GetStr(10285);
                    if (Title2)
                        Title2.text = "100";
                }
                else if (idx == 3)
                {
                    // Index 3 is the only box-0 package that hides PackageDesc again.
                    if (PackageDesc != null)
                        PackageDesc.gameObject.SetActive(false);

                    if (summonBG != null)
                        summonBG.sprite = BundleResources.Load<Sprite>("Texture/UI/PackageUI/SeedPack");

                    Title1.text = Translation.GetStr(10268);
                    if (Title2)
                        Title2.text = "350";
                }
                else if (idx == 4)
                {
                    if (summonBG != null)
                        summonBG.sprite = BundleResources.Load<Sprite>("Texture/UI/PackageUI/Growth1thPack");

                    Title1.text = Translation.GetStr(10291);
                    if (Title2)
                        Title2.text = "1,800";
                }
                else if (idx == 5)
                {
                    if (summonBG != null)
                        summonBG.sprite = BundleResources.Load<Sprite>("Texture/UI/PackageUI/Growth2thPack");

                    Title1.text = Translation.GetStr(10292);
                    if (Title2)
                        Title2.text = "2,500";
                }
                Icon.SetNativeSize();
                if (PriceIcon)
                    PriceIcon.SetNativeSize();
            }
            else if (UIManager.s_Instance.m_ShopBuyResultPopup.GetBoxId() == 1)
            {
                // The package list is copied, then searched for the first record whose No equals
                // idx + 1. For example, idx 2 matches No 3.
                List<ProtoPackageList> packageDataList = new List<ProtoPackageList>(RootSingleTone.s_Instance.packageList);
                ProtoPackageList packageData = null;
                for (int i = 0; i < packageDataList.Count; i++)
                {
                    if (packageDataList[i].No == idx + 1)
                    {
                        packageData = packageDataList[i];
                        break;
                    }
                }
                // With no matching record the banner is hidden and Title1 becomes empty, but
                // Title2 is still set from idx below.
                if (packageData == null && summonBG != null)
                    summonBG.gameObject.SetActive(false);

                // The banner image is read from "<persistantPath>/package/<ImgName>" only when a
                // record was found and the file exists. Otherwise summonBG keeps its current
                // sprite.
                if (packageData != null && File.Exists(RootSingleTone.s_Instance.persistantPath + "/package/" + packageData.ImgName))
                {
                    byte[] fileData = File.ReadAllBytes(RootSingleTone.s_Instance.persistantPath + "/package/" + packageData.ImgName);
                    // The 512×256 size is only a starting value. LoadImage resizes the texture to
                    // the decoded image, which is why the Rect is taken from tex.width and
                    // tex.height after loading.
                    Texture2D tex = new Texture2D(512, 256, TextureFormat.ARGB32, false);
                    tex.LoadImage(fileData);
                    Rect rec = new Rect(0, 0, tex.width, tex.height);
                    if (summonBG != null)
                        summonBG.sprite = Sprite.Create(tex, rec, new Vector2(0, 0), 0.01f);
                }
                Title1.text = packageData != null ? packageData.Desc : string.Empty;
                // Prices repeat every five indices, so idx and idx + 5 share a price. For example,
                // idx 7 falls in the idx 2 case and shows "300". Above 9, Title2 keeps its
                // previous text.
                if (idx == 0 || idx == 5)
                {
                    if (Title2)
                        Title2.text = "50";
                }
                else if (idx == 1 || idx == 6)
                {
                    if (Title2)
                        Title2.text = "150";
                }
                else if (idx == 2 || idx == 7)
                {
                    if (Title2)
                        Title2.text = "300";
                }
                else if (idx == 3 || idx == 8)
                {
                    if (Title2)
                        Title2.text = "500";
                }
                else if (idx == 4 || idx == 9)
                {
                    if (Title2)
                        Title2.text = "1,000";
                }
                Icon.SetNativeSize();
                if (PriceIcon)
                    PriceIcon.SetNativeSize();
            }
            else
            {
                // Any box id other than 0 or 1 gets the seed package layout. It uses seedFrame,
                // the SeedTitle line and no price widgets.
                if (addDescObj)
                    addDescObj.SetActive(false);

                if (summonBG != null)
                    summonBG.gameObject.SetActive(false);

                // buyBtn, PriceDesc and SeedTitle are used without the null guard that other
                // widgets get.
                buyBtn.text = Translation.GetStr(10224);
                PriceDesc.text = Translation.GetStr(10293);
                Title1.text = Translation.GetStr(10294);
                // Day counter, worked example: SeedPackDay 1 gives 7 - 1 + 1 = 7, and SeedPackDay
                // 7 gives 1.
                int iday = 7 - EpicTales.s_Instance.m_PackageShop.SeedPackDay + 1;
                // Remaining count, worked example: a buy count of 1 gives 3 - 1 = 2. The literal 3
                // passed to template 10280 next is the same total.
                int ibuyCount = 3 - EpicTales.s_Instance.m_PackageShop.SeedPackBuyCount;
                SeedTitle.text = string.Format(Translation.GetStr(10280), iday, ibuyCount, 3);
                SeedTitle.gameObject.SetActive(true);

                if (PriceIcon)
                    PriceIcon.gameObject.SetActive(false);
                if (Title2)
                    Title2.gameObject.SetActive(false);
                if (Icon)
                    Icon.gameObject.SetActive(false);
                // The frame swap makes seedFrame the only visible frame. specialFrame is switched
                // off as well, even though the reset already hid it.
                if (summonFrame)
                    summonFrame.SetActive(false);
                if (specialFrame)
                    specialFrame.SetActive(false);
                if (seedFrame)
                    seedFrame.SetActive(true);
            }
        }
        else if (shopType == ShopType.Trophy)
        {
            // With bConfirm set, the regular item layout is swapped for trophyObj. Without it,
            // only Title1 is set, and for cases 0 and 1 the icon is set as well; cases 2 to 4
            // have no icon of their own and hide it.
            switch (idx)
            {
                // In the confirm path, index 0's price depends on IsTrophyShopFirstBuy. It shows
                // "5" for a first purchase, otherwise translation 10234.
                case 0:
                    if (bConfirm)
                    {
                        if (itemObj)
                            itemObj.SetActive(false);
                        if (PriceDesc)
                            PriceDesc.gameObject.SetActive(false);
                        if (addDescObj)
                            addDescObj.SetActive(false);
                        if (trophyObj)
                            trophyObj.SetActive(true);

                        trophyTopTitle.text = Translation.GetStr(4266);
                        trophyTitleText.text = Translation.GetStr(4274);
                        trophySubTitleText.text = Translation.GetStr(4279);
                        if (EpicTales.s_Instance.IsTrophyShopFirstBuy(idx))
                            trophyPriceText.text = "5";
                        else
                            trophyPriceText.text = Translation.GetStr(10234);
                    }
                    else
                    {
                        Title1.text = Translation.GetStr(4266);
                        if(Icon)
                        {
                            Icon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/NTrophyShop_Item_01");
                            Icon.SetNativeSize();
                            Icon.transform.localPosition = new Vector3(0f, confirmPosY, 0f);
                        }
                    }
                    break;
                // Index 1 has a fixed price of "10", with no first-purchase check.
                case 1:
                    if (bConfirm)
                    {
                        if (itemObj)
                            itemObj.SetActive(false);
                        if (PriceDesc)
                            PriceDesc.gameObject.SetActive(false);
                        if (addDescObj)
                            addDescObj.SetActive(false);
                        if (trophyObj)
                            trophyObj.SetActive(true);

                        trophyTopTitle.text = Translation.GetStr(4267);
                        trophyTitleText.text = Translation.GetStr(4275);
                        trophySubTitleText.text = Translation.GetStr(4280);
                        trophyPriceText.text = "10";
                    }
                    else
                    {
                        Title1.text = Translation.GetStr(4267);
                        if (Icon)
                        {
                            Icon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/NTrophyShop_Item_02");
                            Icon.SetNativeSize();
                            Icon.transform.localPosition = new Vector3(0f, confirmPosY, 0f);
                        }
                    }
                    break;
                // Indices 2 to 4 fill template 4281 with two numbers, for example (5, 20) here.
                // Each shows a higher first-purchase price ("100" here) and a lower one afterwards
                // ("20").
                case 2:
                    if (bConfirm)
                    {
                        if (itemObj)
                            itemObj.SetActive(false);
                        if (PriceDesc)
                            PriceDesc.gameObject.SetActive(false);
                        if (addDescObj)
                            addDescObj.SetActive(false);
                        if (trophyObj)
                            trophyObj.SetActive(true);

                        trophyTopTitle.text = Translation.GetStr(4268);
                        trophyTitleText.text = Translation.GetStr(4276);
                        trophySubTitleText.text = string.Format(Translation.GetStr(4281), 5, 20);
                        if (EpicTales.s_Instance.IsTrophyShopFirstBuy(idx))
                            trophyPriceText.text = "100";
                        else
                            trophyPriceText.text = "20";
                    }
                    else
                    {
                        // Without confirmation, indices 2 to 4 hide the icon, leaving Title1 and
                        // the default price widgets from the reset.
                        Title1.text = Translation.GetStr(4268);
                        if (Icon)
                            Icon.gameObject.SetActive(false);
                    }
                    break;
                case 3:
                    if (bConfirm)
                    {
                        if (itemObj)
                            itemObj.SetActive(false);
                        if (PriceDesc)
                            PriceDesc.gameObject.SetActive(false);
                        if (addDescObj)
                            addDescObj.SetActive(false);
                        if (trophyObj)
                            trophyObj.SetActive(true);

                        trophyTopTitle.text = Translation.GetStr(4269);
                        trophyTitleText.text = Translation.GetStr(4277);
                        trophySubTitleText.text = string.Format(Translation.GetStr(4281), 7, 20);
                        if (EpicTales.s_Instance.IsTrophyShopFirstBuy(idx))
                            trophyPriceText.text = "100";
                        else
                            trophyPriceText.text = "20";
                    }
                    else
                    {
                        Title1.text = Translation.GetStr(4269);
                        if (Icon)
                            Icon.gameObject.SetActive(false);
                    }
                    break;
                // Index 4 uses the largest numbers: (30, 100) in the subtitle template, with
                // prices of "500" on first purchase and "100" after.
                case 4:
                    if (bConfirm)
                    {
                        if (itemObj)
                            itemObj.SetActive(false);
                        if (PriceDesc)
                            PriceDesc.gameObject.SetActive(false);
                        if (addDescObj)
                            addDescObj.SetActive(false);
                        if (trophyObj)
                            trophyObj.SetActive(true);

                        trophyTopTitle.text = Translation.GetStr(4270);
                        trophyTitleText.text = Translation.GetStr(4278);
                        trophySubTitleText.text = string.Format(Translation.GetStr(4281), 30, 100);
                        if (EpicTales.s_Instance.IsTrophyShopFirstBuy(idx))
                            trophyPriceText.text = "500";
                        else
                            trophyPriceText.text = "100";
                    }
                    else
                    {
                        Title1.text = Translation.GetStr(4270);
                        if (Icon)
                            Icon.gameObject.SetActive(false);
                    }
                    break;
            }
        }
        else if (shopType == ShopType.Event)
        {
            // The gacha entry is looked up by idx before anything else in this branch. Its gem
            // value becomes the price text further down.
            var gacha = EpicTales.s_Instance.eventGachaDic[idx];
            if (summonBG)
                summonBG.gameObject.SetActive(true);
            // PriceDesc is shown and retitled with translation 10293, the same caption the seed
            // package layout uses.
            if (PriceDesc)
                PriceDesc.gameObject.SetActive(true);
            if (PriceDesc)
                PriceDesc.text = Translation.GetStr(10293);
            if (Icon)
                Icon.gameObject.SetActive(false);
            if (addDescObj)
                addDescObj.SetActive(false);
            if (PriceIcon)
                PriceIcon.sprite = BundleResources.Load<Sprite>("Texture/UI/ShopUI/Jewel_Icon");

            // PriceIcon is used here without the null guard that is applied just above.
            PriceIcon.SetNativeSize();
            if (summonHistoryBtn)
                summonHistoryBtn.SetActive(true);
            buyBtn.text = Translation.GetStr(10224);

            // Indices 1 to 5 map one-to-one onto translations 6168 to 6172. Any other index leaves
            // Title1 unchanged.
            if (idx == 1)
            {
                if (Title1)
                    Title1.text = Translation.GetStr(6168);
            }
            else if (idx == 2)
            {
                if (Title1)
                    Title1.text = Translation.GetStr(6169);
            }
            else if (idx == 3)
            {
                if (Title1)
                    Title1.text = Translation.GetStr(6170);
            }
            else if (idx == 4)
            {
                if (Title1)
                    Title1.text = Translation.GetStr(6171);
            }
            else if (idx == 5)
            {
                if (Title1)
                    Title1.text = Translation.GetStr(6172);
            }
            // The price comes from the gacha entry instead of a literal. For example, a gem value
            // of 3000 shows as "3,000" with "n0".
            if (Title2)
                Title2.text = gacha.gem.ToString("n0");

            // Picks the banner for each event index. Index 4 shows the box-gacha panel in place of
            // the banner.
            switch (idx)
            {
                case 1:
                    if (summonBG)
                        summonBG.sprite = BundleResources.Load<Sprite>("Texture/UI/EventShopUI/PickUp_Banner_1");
                    break;
                case 2:
                    if (summonBG)
                        summonBG.sprite = BundleResources.Load<Sprite>("Texture/UI/EventShopUI/PickUp_Banner_2");
                    break;
                case 3:
                    if (summonBG)
                        summonBG.sprite = BundleResources.Load<Sprite>("Texture/UI/EventShopUI/Prob_Banner");
                    break;
                case 4:
                    if (summonBG)
                        summonBG.gameObject.SetActive(false);
                    if (boxGachaObj)
                    {
                        // The panel is activated first and then asked to fill itself through
                        // SettingInfo.
                        boxGachaObj.gameObject.SetActive(true);
                        boxGachaObj.SettingInfo();
                    }
                    break;
                case 5:
                    if (summonBG)
                        summonBG.sprite = BundleResources.Load<Sprite>("Texture/UI/EventShopUI/Bonus_Banner");
                    break;
            }
        }
    }
}
