/*
 * Builds a soul stone description and writes the same text to both Text fields. The lines are the
 * grade, the name with its reinforce level, the main option's final value, then each sub option on
 * its own line.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoulStoneInfoPopup : MonoBehaviour
{
    public Text mt_SoulStoneInfo;
    public Text mt_SoulStoneInfoReal;

    public void Setting(ProtoSoulStone pss)
    {
        string tmpInfo = EpicTales.s_Instance.getGradeText(pss.grade);
        mt_SoulStoneInfo.text = tmpInfo;
        mt_SoulStoneInfoReal.text = tmpInfo;
        if (pss.totalReinforce > 0)
        {
            // The name line gets +N only when reinforce is above 0; otherwise it shows the name
            // alone.
            mt_SoulStoneInfoReal.text = (mt_SoulStoneInfo.text += string.Format(" {0} +{1}\n", Translation.GetStr(pss.soulStoneElement.SoulStoneNameID), pss.totalReinforce));
        }
        else
        {
            mt_SoulStoneInfoReal.text = (mt_SoulStoneInfo.text += string.Format(" {0}\n", Translation.GetStr(pss.soulStoneElement.SoulStoneNameID)));
        }

        int initValue = Mathf.RoundToInt(pss.mainOption.InitValue);
        int addValue = Mathf.RoundToInt(pss.mainOption.ReinforceValue);
        int reinforce = pss.totalReinforce;
        int finalValue;
        string abilityName = EpicTales.s_Instance.getAbility(EpicTales.s_Instance.m_protoDataMgr.soulStoneMainOptionDataElementDic[pss.mainOption.OptionID].AbilityType);
        // A ValueType of 2 adds a percent sign to the main option's value.
        bool isPercent = EpicTales.s_Instance.m_protoDataMgr.soulStoneMainOptionDataElementDic[pss.mainOption.OptionID].ValueType == 2 ? true : false;

        // Each reinforce adds ReinforceValue. From 15 up, the last step uses FinishReinforceValue
        // instead: init 10, add 2, reinforce 15 and finish 8 give 10 + 14 × 2 + 8 = 46.
        finalValue = initValue + reinforce * addValue;
        if (pss.totalReinforce >= 15)
        {
            finalValue = initValue + (reinforce - 1) * addValue + Mathf.RoundToInt(pss.mainOption.FinishReinforceValue);
        }

        if (isPercent)
        {
            mt_SoulStoneInfoReal.text = (mt_SoulStoneInfo.text += string.Format("\n{0} +{1}%", abilityName, finalValue));
        }
        else
        {
            mt_SoulStoneInfoReal.text = (mt_SoulStoneInfo.text += string.Format("\n{0} +{1}", abilityName, finalValue));
        }


        for (int i = 0; i < pss.subOption.Length; i++)
        {
            // Sub options with abilityType 0 are skipped.
            if (pss.subOption[i].abilityType == 0)
            {
                continue;
            }
            mt_SoulStoneInfoReal.text = (mt_SoulStoneInfo.text += string.Format("\n{0} +{1}", EpicTales.s_Instance.getAbility(pss.subOption[i].abilityType), pss.subOption[i].Value));
        }
    }
}
