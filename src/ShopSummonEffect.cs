/*
 * Runs the result screen of a shop item summon. Awake hides both backgrounds and every result slot
 * and shows the skip button, and ShowTouchBg later reveals them. Skip stops UI sound and jumps the
 * single or 11-item summon animation close to its end. SetRareEff adds a rainbow or gold effect
 * under each soul-stone result of quality 6 or 5. HideSkip plays UI sound 9 and hides the skip
 * button.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopSummonEffect : MonoBehaviour
{
	public eShopItemSummonType shopSummonType;
    public Animation anim;
	public GameObject skipBtn;
    public GameObject bg;
    public GameObject touchBg;
    public List<SummonResultItem> resultItem;
    public GameObject rainbowEff;
    public GameObject goldEff;


    /// <summary>
    /// The backgrounds and the result slots stay hidden until ShowTouchBg turns them on, so the
    /// results do not show while the animation plays.
    /// </summary>
    void Awake()
    {
        bg.SetActive(false);
        touchBg.SetActive(false);
        for (int i = 0; i < resultItem.Count; i++)
        {
            resultItem[i].gameObject.SetActive(false);
        }
        skipBtn.SetActive(true);
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowTouchBg()
    {
        bg.SetActive(true);
        touchBg.SetActive(true);
        for (int i = 0; i < resultItem.Count; i++)
        {
            resultItem[i].gameObject.SetActive(true);
        }
    }

	public void HideSkip()
    { 
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(9, -1, false);
        skipBtn.SetActive(false);
    }

	public void Skip()
    {
        DBG.Log("Skip");
        EpicTales.s_Instance.m_audioBoxMgr.StopUISound();
        // Only ItemSummon1 and ItemSummon11 move the animation. For any other summon type the
        // sound still stops, but playback goes on.
        if (shopSummonType == eShopItemSummonType.ItemSummon1)
        {
            AnimationClip item = anim.GetClip("Gacha_Item_single");
            // Setting the clip state's time moves playback straight to 10 seconds. The 11-item
            // clip is moved to 10.5 seconds instead.
            anim[item.name].time = 10f;
        }
        else if (shopSummonType == eShopItemSummonType.ItemSummon11)
        {
            AnimationClip item = anim.GetClip("Gacha_Item_11");
            anim[item.name].time = 10.5f;
        }
	}


    /// <summary>
    /// Needs each result item to report its vnum through GetVnum first. Items that are not soul
    /// stones, and soul stones below quality 5, get no effect.
    /// </summary>
    public void SetRareEff()
    {
        for (int i = 0; i < resultItem.Count; i++)
        {
            int vnum = resultItem[i].GetVnum();

            eItemKind item_k = TYPE_COMMON.FindType(vnum);
            if (item_k == eItemKind.SoulStone)
            {
                if (EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[vnum].Quality == 6)
                {
                    GameObject eff = (GameObject)GameObject.Instantiate(rainbowEff, Vector3.zero, Quaternion.identity);
                    // SetParent keeps the world position by default, so the local position,
                    // rotation and scale are reset after it. This centres the effect on the slot
                    // at unit scale.
                    eff.transform.SetParent(resultItem[i].gameObject.transform);
                    eff.transform.localPosition = Vector3.zero;
                    eff.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                    eff.transform.localScale = Vector3.one;
                }
                else if (EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[vnum].Quality == 5)
                {
                    GameObject eff = (GameObject)GameObject.Instantiate(goldEff, Vector3.zero, Quaternion.identity);
                    eff.transform.SetParent(resultItem[i].gameObject.transform);
                    eff.transform.localPosition = Vector3.zero;
                    eff.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                    eff.transform.localScale = Vector3.one;


                }
            }
        }
    }
}
