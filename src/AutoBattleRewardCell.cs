/*
 * Fills one row of the auto-battle reward popup, either as a numbered battle showing exp, gold and
 * items, or as an extra-reward row that hides exp and gold. Both paths hide every item slot, then
 * show one slot per reward at zero scale unless the popup's per-row flag says this row's animation
 * already ran. A coroutine then plays each slot's animation in turn and marks the row done,
 * holding the popup's busy flag while it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AutoBattleRewardCell : MonoBehaviour
{
    public RewardItemInfo[] itemList;

    public GridLayoutGroup grid;

    public GameObject expObj;
    public Text expText;

    public GameObject lordGoldObj;
    public Text lordGoldText;

    public GameObject numObj;
    public LocalizedText numText;

    public GameObject addRewardObj;

    private AutoBattleRewardCellInfo myInfo;

    /// <summary>
    /// The grid sits at this local Y when the number label is shown, and at addItemGridPosY when it
    /// is hidden.
    /// </summary>
    private float numItemGridPosY = -55f;
    private float addItemGridPosY  = -4f;

    /// <summary>
    /// Stores info before branching because every setter reads myInfo; bAdd chooses which row
    /// layout is built.
    /// </summary>
    public void OnVisible(AutoBattleRewardCellInfo info){
        myInfo=info;

        if (info.bAdd == false) {
            SettingCell();
        } else {
            SettingAddRewardCell();
        }
    }

    void SettingCell(){
        addRewardObj.SetActive(false);
        numObj.SetActive(true);

        // The shown number is one-based, so myIdx 0 displays as 1.
        numText.text = string.Format(Translation.GetStr(412),myInfo.myIdx+1);

        grid.transform.localPosition = new Vector3(grid.transform.localPosition.x, numItemGridPosY, 0);

        SetLordExpText();
        SetGoldText();

        // Hiding every slot first clears items left over from earlier content when fewer rewards
        // are shown now.
        AllOffItemList();
        SetItemList();

        // bAnimEndList is indexed by myIdx, so the animation plays only until it has finished once
        // for this row; later calls show items at full scale with no animation.
        if(UIManager.s_Instance.m_AutoBattleRewardPopup.bAnimEndList[myInfo.myIdx]==false){
            StartCoroutine(StartRwardItemAnim());
        }        
    }

    void SettingAddRewardCell(){
        addRewardObj.SetActive(true);
        numObj.SetActive(false);

        grid.transform.localPosition = new Vector3(grid.transform.localPosition.x, addItemGridPosY, 0);

        expObj.SetActive(false);
        lordGoldObj.SetActive(false);

        AllOffItemList();
        SetAddItemList();

        if(UIManager.s_Instance.m_AutoBattleRewardPopup.bAnimEndList[myInfo.myIdx]==false){
            StartCoroutine(StartRwardAddItemAnim());
        }
    }

    void SetLordExpText(){
        expObj.SetActive(true);
        expText.text = string.Format(Translation.GetStr(413),myInfo.lordExp);
    }
    void SetGoldText(){
        lordGoldObj.SetActive(true);
        // The "n0" format adds group separators and drops decimals, so 12345 becomes "12,345"
        // under an English culture.
        lordGoldText.text = string.Format(Translation.GetStr(414),myInfo.gold.ToString("n0"));
    }
    void AllOffItemList(){
        for(int i = 0; i < itemList.Length; ++i)
        {
            itemList[i].gameObject.SetActive(false);
        }
    }

    #region REWARD_ITEM
    void SetItemList(){
        // Slot i shows reward i, and the scale set here is the starting state the animation grows
        // from.
        for(int i = 0; i < myInfo.rewardItemList.Count; ++i)
        {
            if(UIManager.s_Instance.m_AutoBattleRewardPopup.bAnimEndList[myInfo.myIdx]==true){
                itemList[i].gameObject.transform.localScale=Vector3.one;
            }
            else{
                itemList[i].gameObject.transform.localScale=Vector3.zero;
            }
            itemList[i].gameObject.SetActive(true);
            itemList[i].setRewardItem(myInfo.rewardItemList[i]);
        }
    }

    IEnumerator StartRwardItemAnim(){
        UIManager.s_Instance.m_AutoBattleRewardPopup.bMakingFlag=true;
        for(int i = 0; i < myInfo.rewardItemList.Count; ++i)
        {
            // A slot already animating is skipped; otherwise its animation starts and the
            // coroutine yields frames until its flag drops, so items appear one after another.
            if(itemList[i].bAnimFlag==false){
                itemList[i].StartAnimation();
                while(itemList[i].bAnimFlag==true){
                    yield return null;
                }
            }
        }
        // One more frame passes before the row is marked done and the busy flag is released.
        yield return null;
        UIManager.s_Instance.m_AutoBattleRewardPopup.bAnimEndList[myInfo.myIdx]=true;
        UIManager.s_Instance.m_AutoBattleRewardPopup.bMakingFlag=false;
    }
    #endregion

    #region REWARD_ADD_ITEM
    /// <summary>
    /// Same as SetItemList, but fed from addRewardItemList.
    /// </summary>
    void SetAddItemList(){
        for(int i = 0; i < myInfo.addRewardItemList.Count; ++i)
        {
            if(UIManager.s_Instance.m_AutoBattleRewardPopup.bAnimEndList[myInfo.myIdx]==true){
                itemList[i].gameObject.transform.localScale=Vector3.one;
            }
            else{
                itemList[i].gameObject.transform.localScale=Vector3.zero;
            }
            itemList[i].gameObject.SetActive(true);
            itemList[i].setRewardItem(myInfo.addRewardItemList[i]);
        }
    }

    /// <summary>
    /// Mirrors StartRwardItemAnim over the extra-reward list and sets the same end flag and busy
    /// flag.
    /// </summary>
    IEnumerator StartRwardAddItemAnim(){
        UIManager.s_Instance.m_AutoBattleRewardPopup.bMakingFlag=true;
        for(int i = 0; i < myInfo.addRewardItemList.Count; ++i)
        {
            if(itemList[i].bAnimFlag==false){
                itemList[i].StartAnimation();
                while(itemList[i].bAnimFlag==true){
                    yield return null;
                }
            }
        }
        yield return null;
        UIManager.s_Instance.m_AutoBattleRewardPopup.bAnimEndList[myInfo.myIdx]=true;
        UIManager.s_Instance.m_AutoBattleRewardPopup.bMakingFlag=false;
    }
    #endregion
}
