/*
 * Builds and maintains the scrolling package shop grid. Start links the scroll rect to the shop
 * menu's scrollbar and calls InitPackageMenu, which creates one PackageCell per server package
 * entry and then runs RefreshAllCell. RefreshAllCell either hides special cells or refreshes them.
 * packageLayout.constraintCount is kept in step with the number of visible cells, so each show or
 * hide, here and in PackageCell.Update, changes it by exactly one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PackageMenu : MonoBehaviour
{

    public GameObject packageCell;
    public ScrollRect scrollRect;

    public GridLayoutGroup packageLayout;

    /// <summary>
    /// Holds any cells assigned in the Inspector plus those created in InitPackageMenu;
    /// RefreshAllCell walks all of them.
    /// </summary>
    public List<PackageCell> packageCellList = new List<PackageCell>();

    // Use this for initialization
    void Start()
    {
        scrollRect.horizontalScrollbar = UIManager.s_Instance.m_ShopMenu.scrollBar.GetComponent<Scrollbar>();

        InitPackageMenu();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void InitPackageMenu()
    {
        if(RootSingleTone.s_Instance != null)
        {
            int count = RootSingleTone.s_Instance.packageList.Count;

            for (int i = 0; i < count; i++)
            {
                GameObject go = Instantiate(packageCell);
                PackageCell cell = go.GetComponent<PackageCell>();
                cell.transform.SetParent(packageLayout.transform);
                cell.transform.localScale = Vector3.one;
                cell.transform.localPosition = Vector3.zero;
                cell.shopType = ShopType.Package;
                cell.packageType = PackageType.Package;
                // Server No values start at 1, while iIdx and PackBuyCountList start at 0, e.g. No
                // 3 becomes iIdx 2.
                cell.iIdx = RootSingleTone.s_Instance.packageList[i].No - 1;
                cell.gameObject.SetActive(true);

                packageCellList.Add(cell);
            }
            // Adds to the existing count instead of replacing it, so cells already in the grid
            // stay counted.
            packageLayout.constraintCount = packageLayout.constraintCount + count;
        }

        RefreshAllCell();
    }

    public void RefreshAllCell()
    {
        for (int i = 0; i < packageCellList.Count; i++)
        {
            // Special cells 1, 3, 4 and 5 are always hidden here. Cell 0 is hidden once bought or
            // expired and shown again otherwise. Hidden cells skip RefreshCell; cell 0 when
            // visible, cell 2 and all package cells fall through to it.
            if (packageCellList[i].packageType == PackageType.Special)
            {
                if (packageCellList[i].iIdx == 0)
                {
                    if(EpicTales.s_Instance.m_PackageShop.StartPackBuy || EpicTales.s_Instance.m_PackageShop.StartPackRemainTime - TimeManager.realtimeSinceStartup <= 0)
                    {
                        // activeSelf is checked before each change, so constraintCount moves only
                        // when visibility actually flips. PackageCell.Update may already have
                        // hidden cell 0 and decremented the count.
                        if (packageCellList[i].gameObject.activeSelf)
                        {
                            packageCellList[i].gameObject.SetActive(false);
                            packageLayout.constraintCount -= 1;
                        }
                        continue;
                    }
                    else if (!packageCellList[i].gameObject.activeSelf)
                    {
                        packageCellList[i].gameObject.SetActive(true);
                        packageLayout.constraintCount++;
                    }
                }
                else if (packageCellList[i].iIdx == 1)
                {
                    if (packageCellList[i].gameObject.activeSelf)
                    {
                        packageCellList[i].gameObject.SetActive(false);
                        packageLayout.constraintCount -= 1;
                    }
                    continue;
                }
                else if (packageCellList[i].iIdx == 3)
                {
                    if (packageCellList[i].gameObject.activeSelf)
                    {
                        packageCellList[i].gameObject.SetActive(false);
                        packageLayout.constraintCount -= 1;
                    }
                    continue;
                }
                else if (packageCellList[i].iIdx == 4)
                {
                    if (packageCellList[i].gameObject.activeSelf)
                    {
                        packageCellList[i].gameObject.SetActive(false);
                        packageLayout.constraintCount -= 1;
                    }
                    continue;
                }
                else if (packageCellList[i].iIdx == 5)
                {
                    if (packageCellList[i].gameObject.activeSelf)
                    {
                        packageCellList[i].gameObject.SetActive(false);
                        packageLayout.constraintCount -= 1;
                    }
                    continue;
                }
            }

            packageCellList[i].RefreshCell();
        }
    }
}
