/*
 * Shows the hero portraits on the hero story win screen by hiding every tab, then filling tabs in
 * order with the nonzero hero vnums from the 3x3 m_heroVnum grid.
 */
using UnityEngine;

public class RewardHeroStoryWin : MonoBehaviour
{
    public NineUnitUserTab[] heroList;

    public void Setting()
    {
        SettingHeroList();
    }

    private void SettingHeroList()
    {
        for (int i = 0; i < heroList.Length; i++)
        {
            heroList[i].gameObject.SetActive(false);
        }
        // The walk starts at the last grid slot and visits 8,5,2,7,4,1,6,3,0 over the first nine
        // passes.
        int vnumIdx = 8;
        int listIdx = 0;

        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            //0이 아닌걸 부터
            if (EpicTales.s_Instance.m_heroVnum[vnumIdx] != 0)
            {
                heroList[listIdx].gameObject.SetActive(true);

                NineUnitPanelCellInfo info = new NineUnitPanelCellInfo();

                info.charVNum = EpicTales.s_Instance.m_heroVnum[vnumIdx];
                heroList[listIdx].SettingTabImage(info);
                listIdx++;

                // Stops once every tab is used, so extra heroes are not shown.
                if (listIdx >= heroList.Length)
                {
                    break;
                }
            }
            
            if (vnumIdx <= 2)
            {
                vnumIdx = (vnumIdx % 3) + 5;
            }
            else
            {
                vnumIdx = vnumIdx - 3;
            }
        }
    }
}
