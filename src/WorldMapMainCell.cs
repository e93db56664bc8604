/*
 * One content button on the world map, keyed by stageType. SettingCell sets its lock overlay from
 * a clear check, then syncs its notification icon once. Update repeats that icon sync every frame
 * from the matching UIManager notify getter. Only Dungeon, Arena, Abyss and GoldenIslands have an
 * icon branch; other types leave notiImage alone.
 */
using UnityEngine;

public class WorldMapMainCell : MonoBehaviour
{

    public GameObject lockImage;
    public GameObject notiImage;

    /// <summary>
    /// Selects both the lock gate in SettingCell and the notify getter that drives the icon.
    /// </summary>
    public eStageType stageType;

    /// <summary>
    /// Polled each frame so the icon follows notify changes without an event; comparing activeSelf
    /// first means SetActive is called only when the state flips.
    /// </summary>
    private void Update()
    {
        if(stageType == eStageType.Dungeon)
        {
            // A cell without an icon assigned skips the sync.
            if(notiImage != null)
            {
                if(UIManager.s_Instance.getDungeonNotify() == true)
                {
                    if(notiImage.activeSelf == false)
                    {
                        notiImage.SetActive(true);
                    }
                }
                else
                {
                    if(notiImage.activeSelf == true)
                    {
                        notiImage.SetActive(false);
                    }
                }
            }
        }else if(stageType == eStageType.Arena)
        {
            if(notiImage != null)
            {
                if(UIManager.s_Instance.getAreanNotify() == true)
                {
                    if(notiImage.activeSelf == false)
                    {
                        notiImage.SetActive(true);
                    }
                }
                else
                {
                    if(notiImage.activeSelf == true)
                    {
                        notiImage.SetActive(false);
                    }
                }
            }
        }
        else if(stageType == eStageType.Abyss)
        {
            if(notiImage != null)
            {
                if(UIManager.s_Instance.getAbyssNotify() == true)
                {
                    if(notiImage.activeSelf == false)
                    {
                        notiImage.SetActive(true);
                    }
                }
                else
                {
                    if(notiImage.activeSelf == true)
                    {
                        notiImage.SetActive(false);
                    }
                }
            }
        }
        else if(stageType == eStageType.GoldenIslands)
        {
            if(notiImage != null)
            {
                if(UIManager.s_Instance.getGoldenIslandsNotify() == true)
                {
                    if(notiImage.activeSelf == false)
                    {
                        notiImage.SetActive(true);
                    }
                }
                else
                {
                    if(notiImage.activeSelf == true)
                    {
                        notiImage.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns without touching either image when EpicTales is absent.
    /// </summary>
    public void SettingCell()
    {
        if (EpicTales.s_Instance == null)
            return;

        switch (stageType)
        {
            // The lock gates use the same key pairs as the WorldMapBtnManager click handlers. For
            // example, HeroStory stays locked until GetNormalAdventureClear(1005, 100512) is true,
            // the same test ClickHeroStory makes.
            case eStageType.HeroStory:
                if (!EpicTales.s_Instance.GetNormalAdventureClear(1005, 100512))
                    lockImage.SetActive(true);
                else
                    lockImage.SetActive(false);
                break;
            // Abyss checks (1003, 100312) and Dungeon (1002, 100201), the same pairs that
            // ClickAbyssMenu and ClickDungeon test.
            case eStageType.Abyss:
                if (!EpicTales.s_Instance.GetNormalAdventureClear(1003, 100312))
                    lockImage.SetActive(true);
                else
                    lockImage.SetActive(false);
                break;
            case eStageType.Dungeon:
                if (!EpicTales.s_Instance.GetNormalAdventureClear(1002, 100201))
                    lockImage.SetActive(true);
                else
                    lockImage.SetActive(false);
                break;
            // Arena is never locked, matching its ungated click handler.
            case eStageType.Arena:
                lockImage.SetActive(false);
                break;
            // Unlike ClickGoldenIslandBtn, this lock looks only at the clear gate, not at the
            // build type or isBlueIsland.
            case eStageType.GoldenIslands:
                if (!EpicTales.s_Instance.GetNormalAdventureClear(1006, 100606))
                    lockImage.SetActive(true);
                else
                    lockImage.SetActive(false);
                break;
            // None is always locked.
            case eStageType.None:
                lockImage.SetActive(true);
                break;
            // Any other stageType leaves lockImage as it was.
            default:
                break;
        }
        // Runs the same icon sync as Update so the icon is right at setup, even while the object
        // is inactive, since Unity does not call Update on inactive objects.
        if(stageType == eStageType.Dungeon)
        {
            if(notiImage != null)
            {
                if(UIManager.s_Instance.getDungeonNotify() == true)
                {
                    if(notiImage.activeSelf == false)
                    {
                        notiImage.SetActive(true);
                    }
                }
                else
                {
                    if(notiImage.activeSelf == true)
                    {
                        notiImage.SetActive(false);
                    }
                }
            }
        }else if(stageType == eStageType.Arena)
        {
            if(notiImage != null)
            {
                if(UIManager.s_Instance.getAreanNotify() == true)
                {
                    if(notiImage.activeSelf == false)
                    {
                        notiImage.SetActive(true);
                    }
                }
                else
                {
                    if(notiImage.activeSelf == true)
                    {
                        notiImage.SetActive(false);
                    }
                }
            }
        }
        else if(stageType == eStageType.Abyss)
        {
            if(notiImage != null)
            {
                if(UIManager.s_Instance.getAbyssNotify() == true)
                {
                    if(notiImage.activeSelf == false)
                    {
                        notiImage.SetActive(true);
                    }
                }
                else
                {
                    if(notiImage.activeSelf == true)
                    {
                        notiImage.SetActive(false);
                    }
                }
            }
        }
        else if(stageType == eStageType.GoldenIslands)
        {
            if(notiImage != null)
            {
                if(UIManager.s_Instance.getGoldenIslandsNotify() == true)
                {
                    if(notiImage.activeSelf == false)
                    {
                        notiImage.SetActive(true);
                    }
                }
                else
                {
                    if(notiImage.activeSelf == true)
                    {
                        notiImage.SetActive(false);
                    }
                }
            }
        }
    }
}
