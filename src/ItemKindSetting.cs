using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Item slot of the production screens (mine, port, magic society): shows any vnum by its kind
/// with its count. For soul stones the count picks the frame (mi_SoulStoneFrame) and is not
/// drawn; vnum -2 (a random reward) shows the random icon.
/// </summary>
public class ItemKindSetting : MonoBehaviour
{
    public Image mi_ItemIcon;
    public Image mi_SoulStoneFrame;
    public Image mi_Empty;
    public Image mi_Star;
    public Image mi_Seed;
    public Image mi_Amulet;
    public Text mt_ItemCount;

    /// <summary>Random reward (vnum -2).</summary>
    public const int RandomVnum = -2;

    public int mi_Vnum;
    public int mi_Count;

    public void SetItem(int vnum, int count)
    {
        mi_Vnum = vnum;
        mi_Count = count;
        if (vnum == RandomVnum)
        {
            if (mi_Empty != null)
                mi_Empty.gameObject.SetActive(false);
            if (mi_Seed != null)
                mi_Seed.gameObject.SetActive(false);
            if (mi_Amulet != null)
                mi_Amulet.gameObject.SetActive(false);
            mi_ItemIcon.gameObject.SetActive(true);
            mi_ItemIcon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/Random");
            mi_SoulStoneFrame.gameObject.SetActive(false);
            mi_Star.gameObject.SetActive(false);
            mt_ItemCount.gameObject.SetActive(count > 0);
            mt_ItemCount.text = string.Format("x{0}", count);
            return;
        }
        EpicTales.s_Instance.SetRewardSetting(mi_ItemIcon, mi_SoulStoneFrame, mi_Empty, mi_Star, mi_Seed, mt_ItemCount, vnum, count, mi_Amulet);
    }
}
