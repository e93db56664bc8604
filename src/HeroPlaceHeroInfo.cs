/*
 * Shows a hero's background, name and story, and controls which equipment button is highlighted.
 */
using UnityEngine;

public class HeroPlaceHeroInfo : MonoBehaviour
{
    public GameObject mg_SoulStoneAddBtn = null;

    public GameObject mg_HeroStory = null;
    public UnityEngine.UI.Text mt_HeroStoryName = null;
    public UnityEngine.UI.Text mt_HeroStory = null;

    public HeroPlaceEquipBtn[] m_HeroPlaceEquipBtns = null;

    public UnityEngine.UI.Image mi_HeroBg = null;

    private BaseObj m_BaseObj = null;

    private HeroElement m_HeroElement = null;

    public void SettingHeroInfo(BaseObj bo)
    {
        mg_SoulStoneAddBtn.SetActive(false);

        m_BaseObj = bo;
        // The definition is fetched by the hero's m_iVnum, and a missing key makes the dictionary
        // indexer throw.
        m_HeroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_BaseObj.m_iVnum];

        mi_HeroBg.sprite = EpicTales.s_Instance.getHeroBG(m_HeroElement.heroID);

        mt_HeroStoryName.text = Translation.GetStr(m_BaseObj.heroElement.heroNameID);
        mt_HeroStory.text = string.Format("{0}", Translation.GetStr(m_BaseObj.heroElement.heroMainDescID));

        // The equipment highlight is cleared unless the equipment menu exists and is active, so an
        // open menu keeps its selection.
        if(UIManager.s_Instance.m_HeroEquipMenu == null)
        {            
            selectEquipBtn(-1);
        }
        else if(UIManager.s_Instance.m_HeroEquipMenu.gameObject.activeSelf == false)
        {
            selectEquipBtn(-1);
        }
    }

    /// <summary>
    /// Highlights only the button at index; -1 or any out-of-range value deselects every button.
    /// </summary>
    public void selectEquipBtn(int index)
    {

        for (int i = 0; i < m_HeroPlaceEquipBtns.Length; ++i)
        {
            if(i == index)
            {
                m_HeroPlaceEquipBtns[i].setSelect(true);
            }
            else
            {
                m_HeroPlaceEquipBtns[i].setSelect(false);
            }
        }
    }
}
