/*
 * Shows a short explanation for a hero class, battle type or battle position. Each ViewTypeMsg
 * overload gets the type's display name from the shared game instance, pairs it with a fixed
 * translated description per enum value, and writes the combined text to both mt_Msg and
 * mt_ViewMsg.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroPlaceTypePopup : MonoBehaviour
{
    public Text mt_Msg;
    public Text mt_ViewMsg;

    /// <summary>
    /// The name goes in a colored run, followed by a blank line and then the description.
    /// </summary>
    private string MsgType = "<color=#FFC832>{0}</color>\n\n{1}";

    public void ViewTypeMsg(eHeroClass type)
    {
        string c = EpicTales.s_Instance.getClass(type);
        // Enum values without a case leave both texts unchanged; the same holds in the other two
        // overloads.
        switch (type)
        {
            case eHeroClass.Fight:
                MsgSetting(string.Format(MsgType, c, Translation.GetStr(59)));
                break;
            case eHeroClass.Defense:
                MsgSetting(string.Format(MsgType, c, Translation.GetStr(60)));
                break;
            case eHeroClass.Bombing:
                MsgSetting(string.Format(MsgType, c, Translation.GetStr(61)));
                break;
            case eHeroClass.Support:
                MsgSetting(string.Format(MsgType, c, Translation.GetStr(62)));
                break;
            case eHeroClass.Control:
                MsgSetting(string.Format(MsgType, c, Translation.GetStr(63)));
                break;
        }
    }
    public void ViewTypeMsg(eBattleType type)
    {
        string c = EpicTales.s_Instance.getBattleType(type);
        switch (type)
        {
            case eBattleType.Short:
                MsgSetting(string.Format(MsgType, c, Translation.GetStr(64)));
                break;
            case eBattleType.Long:
                MsgSetting(string.Format(MsgType, c, Translation.GetStr(65)));
                break;
        }
    }
    public void ViewTypeMsg(eBattlePosition type)
    {
        string c = EpicTales.s_Instance.getBattlePosition(type);
        switch (type)
        {
            case eBattlePosition.Front:
                MsgSetting(string.Format(MsgType, c, Translation.GetStr(66)));
                break;
            case eBattlePosition.Center:
                MsgSetting(string.Format(MsgType, c, Translation.GetStr(67)));
                break;
            case eBattlePosition.Rear:
                MsgSetting(string.Format(MsgType, c, Translation.GetStr(68)));
                break;
            case eBattlePosition.Free:
                MsgSetting(string.Format(MsgType, c, Translation.GetStr(69)));
                break;
        }
    }
    private void MsgSetting(string st)
    {
        // The chained assignment sets mt_Msg and puts the same string into mt_ViewMsg.
        mt_ViewMsg.text = mt_Msg.text = st;
    }
}
