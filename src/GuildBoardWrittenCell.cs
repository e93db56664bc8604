/*
 * Displays one board post from the BoardWrittenCellInfo passed to OnVisible. The time label is
 * optional, and flagged posts show the extra marker with the name moved right.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildBoardWrittenCell : MonoBehaviour
{
    public LocalizedText timeText;
    public LocalizedText bodyText;
    public LocalizedText userNameText;
    public GameObject gmTextObj;

    [HideInInspector]
    public int myListIdx;
    BoardWrittenCellInfo myInfo;

    float gmX = 30.0f;
    float normalX = -65.0f;

    public void OnVisible(BoardWrittenCellInfo info)
    {
        myInfo = info;
        SettingCell();
    }

    void SettingCell()
    {
        userNameText.text = myInfo.userNameStr;
        bodyText.text = myInfo.bodyStr;
        if (timeText)
        {
            timeText.text = myInfo.regTime;
        }

        // 최고 등급
        gmTextObj.SetActive(myInfo.bRecommand);
        // The name's x becomes 30 for flagged posts and -65 otherwise, keeping y and setting z to
        // 0.
        userNameText.transform.localPosition = new Vector3(myInfo.bRecommand ? gmX : normalX, userNameText.transform.localPosition.y, 0);
    }
}
