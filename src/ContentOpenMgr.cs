using UnityEngine;

/// <summary>
/// Which contents of the game are open in this release, as set on the PlanData/ContentOpenMgr
/// prefab: how many adventure acts and abyss steps can be played, how many loading tips exist,
/// and switches for the later features. Live builds hide a feature whose switch is off.
/// </summary>
public class ContentOpenMgr : MonoBehaviour
{
    /// <summary>Abyss steps that can be cleared.</summary>
    public int iOpenAbyss = 100;
    /// <summary>Adventure acts that can be entered.</summary>
    public int iOpenAdventure = 7;
    /// <summary>Loading tips Texture/TipBg/Tips_1..Tips_n.</summary>
    public int iTipsCount = 5;

    public bool isBeadFusion = true;
    public bool isRedIsland = true;
    public bool isBlueIsland = true;
    public bool isHeroAdventure = true;
    public bool isExchangeArenaCoin = true;
    public bool isExchangeEventCoin = true;
    public bool isGemBag = true;
}
