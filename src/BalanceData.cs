/*
 * Holds soul stone and upgrade data classes and a spatial helper. ProtoSoulStone is built from an
 * item id and a main option id by looking both up in the tables of
 * EpicTales.s_Instance.m_protoDataMgr. SetUpdateSoulStoneStat then rebuilds its mainStatus and
 * subStatus totals from the main option, the reinforce count and the sub options, and
 * GetMainOptionText formats the same main value for display. ProtoUpgrade keeps an object id and
 * two ability sets. RangeUtility offers static tests for whether components lie inside a
 * rectangle, a sector or a radius around an origin component, and draws the first two shapes as
 * gizmos around one target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#region User

#region Party

/// <summary>
/// Exposes two string lists as serialized component fields; no code in this class reads or fills
/// them.
/// </summary>
public class ProtoSlangMgr : MonoBehaviour
{
    public List<string> SlangList;
    public List<string> nameList;
}
#endregion


/// <summary>
/// One sub option slot: an ability type and a flat amount. The defaults None and 0 mark an empty
/// slot, which SetUpdateSoulStoneStat skips.
/// </summary>
[System.Serializable]
public class SoulStoneOption
{
    public eAbilityType abilityType = eAbilityType.None;
    public int Value = 0;
}


[System.Serializable]
public class ProtoSoulStone
{
    public int vnum;
    public long slotKey;

    /// <summary>
    /// Stored as an int, so the enum value is cast; nothing in this class reads it.
    /// </summary>
    public int grade = (int)SoulStoneProb.IndexNormal; //SoulStone grade
    /// <summary>
    /// Read by both the stat code and the text code. A count of 0 or less adds nothing beyond
    /// InitValue, 1 to 14 add ReinforceValue per step, and 15 or more is capped at 14 steps plus
    /// FinishReinforceValue.
    /// </summary>
    public int totalReinforce = 0; // SoulStone Reinforce 

    public SoulStoneMainOption mainOption = new SoulStoneMainOption();
    /// <summary>
    /// Four slots, each starting empty (None, 0); SetUpdateSoulStoneStat walks all of them and adds
    /// only the filled ones.
    /// </summary>
    public SoulStoneOption[] subOption = new SoulStoneOption[] { new SoulStoneOption(), new SoulStoneOption(), new SoulStoneOption(), new SoulStoneOption() };
    public SoulStoneElement soulStoneElement = new SoulStoneElement();

    /// <summary>
    /// Totals derived from mainOption and totalReinforce, rebuilt from zero by
    /// SetUpdateSoulStoneStat.
    /// </summary>
    public ProtoOptionAbility mainStatus = new ProtoOptionAbility();
    /// <summary>
    /// Totals derived from the filled subOption slots, also rebuilt from zero by
    /// SetUpdateSoulStoneStat.
    /// </summary>
    public ProtoAbility subStatus = new ProtoAbility();

    /// <summary>
    /// Assigns each field from soulStone. Afterwards both stones hold the same subOption array
    /// instance, so writing a slot through one stone shows in the other.
    /// </summary>
    public ProtoSoulStone(ProtoSoulStone soulStone)
    {
        vnum = soulStone.vnum;
        slotKey = soulStone.slotKey;
        grade = soulStone.grade;
        totalReinforce = soulStone.totalReinforce;
        mainOption = soulStone.mainOption;
        subOption = soulStone.subOption;
        soulStoneElement = soulStone.soulStoneElement;
        mainStatus = soulStone.mainStatus;
        subStatus = soulStone.subStatus;
    }

    /// <summary>
    /// Builds a stone from an item id and a main option id. If EpicTales.s_Instance is missing it
    /// returns with every field at its default, vnum included. If vnum has no entry in
    /// soulStoneElementDic, only vnum is set. Otherwise it takes the element, looks up the main
    /// option list for that element's Quality and keeps the first entry whose OptionID matches
    /// iMainOptionID.
    /// </summary>
    public ProtoSoulStone(int iVnum, int iMainOptionID)
    {
        if (EpicTales.s_Instance == null)
        {
            return;
        }

        vnum = iVnum;
        if (EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic.ContainsKey(vnum))
        {
            soulStoneElement = EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[vnum];
            // Indexed without a ContainsKey check, so a Quality with no entry throws
            // KeyNotFoundException.
            var tempMainOptionInfo = EpicTales.s_Instance.m_protoDataMgr.soulStoneMainOptionElementDic[soulStoneElement.Quality];

            // If no entry matches, mainOption keeps the empty default built by the field
            // initializer.
            for (int i = 0; i < tempMainOptionInfo.soulStoneMainOptionList.Count; i++)
            {
                if (tempMainOptionInfo.soulStoneMainOptionList[i].OptionID == iMainOptionID)
                {
                    mainOption = tempMainOptionInfo.soulStoneMainOptionList[i];
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns the ability name followed by the main option's total value, rounded to an int and
    /// wrapped in a colored rich-text tag. A percent sign is added when the option's ValueType is
    /// not Normal. The total uses the same reinforce rule as SetMainSoulStoneStat: with InitValue
    /// 10, ReinforceValue 2 and FinishReinforceValue 5, a totalReinforce of 3 gives 10 + 2*3 = 16,
    /// and any count of 15 or more gives 10 + 2*14 + 5 = 43.
    /// </summary>
    public string GetMainOptionText()
    {
        float Mainvalue = 0f;
        string Maintext = string.Empty;
        string MainOptionText = string.Empty;

        Mainvalue += mainOption.InitValue;
        if (totalReinforce > 0 && totalReinforce < 15)
        {
            Mainvalue += (mainOption.ReinforceValue * totalReinforce);
        }
        else if (totalReinforce >= 15)
        {
            Mainvalue += (mainOption.ReinforceValue * 14);
            Mainvalue += mainOption.FinishReinforceValue;
        }

        // OptionID must be a key of soulStoneMainOptionDataElementDic. Its entry supplies the
        // ability type whose name getAbility returns and the ValueType that picks the format
        // below.
        Maintext = EpicTales.s_Instance.getAbility(EpicTales.s_Instance.m_protoDataMgr.soulStoneMainOptionDataElementDic[mainOption.OptionID].AbilityType);

        if (EpicTales.s_Instance.m_protoDataMgr.soulStoneMainOptionDataElementDic[mainOption.OptionID].ValueType == (int)Common.soulstone.Definer.NumberType.Normal)
        {
            MainOptionText = string.Format("{0} <color=#FFCB00>+{1}</color>", Maintext, Mathf.RoundToInt(Mainvalue));
        }
        else
        {
            MainOptionText = string.Format("{0} <color=#FFCB00>+{1}%</color>", Maintext, Mathf.RoundToInt(Mainvalue));
        }

        return MainOptionText;
    }


    /// <summary>
    /// Rebuilds mainStatus and subStatus from the current options; call it after changing
    /// mainOption, subOption or totalReinforce.
    /// </summary>
    public void SetUpdateSoulStoneStat()
    {
        // Both totals are cleared before adding because the Set methods only add with +=. Without
        // the clears, calling this twice would double every value.
        mainStatus.Clear();
        // MainOtion
        SetMainSoulStoneStat(mainOption);

        // subOption
        subStatus.Clear();
        for (int i = 0; i < subOption.Length; ++i)
        {
            var sub = subOption[i];
            // Slots left at None or with a Value of 0 or less are skipped, so the empty default
            // slots add nothing.
            if (sub.abilityType != eAbilityType.None && sub.Value > 0)
            {
                SetSubSoulStoneStat(sub);
            }
        }
    }

    /// <summary>
    /// Adds the main option's value into one field of mainStatus, on top of whatever that field
    /// already holds. The option's AbilityType picks the stat. A ValueType of Normal writes to the
    /// flat field, and any other ValueType writes to its Per field. Only AttackDamage,
    /// AbilityPower, HitPoint, Armor and Resistance are handled; any other ability type adds
    /// nothing. The amount follows the reinforce rule on totalReinforce.
    /// </summary>
    public void SetMainSoulStoneStat(SoulStoneMainOption info)
    {
        // Indexed directly, so an OptionID missing from the table throws KeyNotFoundException
        // before any stat changes.
        var tempAbilityinfo = EpicTales.s_Instance.m_protoDataMgr.soulStoneMainOptionDataElementDic[info.OptionID];

        switch (tempAbilityinfo.AbilityType)
        {
            case eAbilityType.AttackDamage:
                if (tempAbilityinfo.ValueType == (int)Common.soulstone.Definer.NumberType.Normal)
                {
                    mainStatus.AttackDamage += info.InitValue;
                    if (totalReinforce > 0 && totalReinforce < 15)
                    {
                        mainStatus.AttackDamage += (info.ReinforceValue * totalReinforce);
                    }
                    else if (totalReinforce >= 15)
                    {
                        mainStatus.AttackDamage += (info.ReinforceValue * 14);
                        mainStatus.AttackDamage += info.FinishReinforceValue;
                    }
                }
                else
                {
                    mainStatus.AttackDamagePer += info.InitValue;
                    if (totalReinforce > 0 && totalReinforce < 15)
                    {
                        mainStatus.AttackDamagePer += (info.ReinforceValue * totalReinforce);
                    }
                    else if (totalReinforce >= 15)
                    {
                        mainStatus.AttackDamagePer += (info.ReinforceValue * 14);
                        mainStatus.AttackDamagePer += info.FinishReinforceValue;
                    }
                }

                break;
            case eAbilityType.AbilityPower:
                if (tempAbilityinfo.ValueType == (int)Common.soulstone.Definer.NumberType.Normal)
                {
                    mainStatus.AbilityPower += info.InitValue;
                    if (totalReinforce > 0 && totalReinforce < 15)
                    {
                        mainStatus.AbilityPower += (info.ReinforceValue * totalReinforce);
                    }
                    else if (totalReinforce >= 15)
                    {
                        mainStatus.AbilityPower += (info.ReinforceValue * 14);
                        mainStatus.AbilityPower += info.FinishReinforceValue;
                    }
                }
                else
                {
                    mainStatus.AbilityPowerPer += info.InitValue;
                    if (totalReinforce > 0 && totalReinforce < 15)
                    {
                        mainStatus.AbilityPowerPer += (info.ReinforceValue * totalReinforce);
                    }
                    else if (totalReinforce >= 15)
                    {
                        mainStatus.AbilityPowerPer += (info.ReinforceValue * 14);
                        mainStatus.AbilityPowerPer += info.FinishReinforceValue;
                    }
                }

                break;
            case eAbilityType.HitPoint:
                if (tempAbilityinfo.ValueType == (int)Common.soulstone.Definer.NumberType.Normal)
                {
                    mainStatus.HitPoint += info.InitValue;
                    if (totalReinforce > 0 && totalReinforce < 15)
                    {
                        mainStatus.HitPoint += (info.ReinforceValue * totalReinforce);
                    }
                    else if (totalReinforce >= 15)
                    {
                        mainStatus.HitPoint += (info.ReinforceValue * 14);
                        mainStatus.HitPoint += info.FinishReinforceValue;
                    }
                }
                else
                {
                    mainStatus.HitPointPer += info.InitValue;
                    if (totalReinforce > 0 && totalReinforce < 15)
                    {
                        mainStatus.HitPointPer += (info.ReinforceValue * totalReinforce);
                    }
                    else if (totalReinforce >= 15)
                    {
                        mainStatus.HitPointPer += (info.ReinforceValue * 14);
                        mainStatus.HitPointPer += info.FinishReinforceValue;
                    }
                }

                break;
            case eAbilityType.Armor:
                if (tempAbilityinfo.ValueType == (int)Common.soulstone.Definer.NumberType.Normal)
                {
                    mainStatus.Armor += info.InitValue;
                    if (totalReinforce > 0 && totalReinforce < 15)
                    {
                        mainStatus.Armor += (info.ReinforceValue * totalReinforce);
                    }
                    else if (totalReinforce >= 15)
                    {
                        mainStatus.Armor += (info.ReinforceValue * 14);
                        mainStatus.Armor += info.FinishReinforceValue;
                    }
                }
                else
                {
                    mainStatus.ArmorPer += info.InitValue;
                    if (totalReinforce > 0 && totalReinforce < 15)
                    {
                        mainStatus.ArmorPer += (info.ReinforceValue * totalReinforce);
                    }
                    else if (totalReinforce >= 15)
                    {
                        mainStatus.ArmorPer += (info.ReinforceValue * 14);
                        mainStatus.ArmorPer += info.FinishReinforceValue;
                    }
                }

                break;
            case eAbilityType.Resistance:
                if (tempAbilityinfo.ValueType == (int)Common.soulstone.Definer.NumberType.Normal)
                {
                    mainStatus.Resistance += info.InitValue;
                    if (totalReinforce > 0 && totalReinforce < 15)
                    {
                        mainStatus.Resistance += (info.ReinforceValue * totalReinforce);
                    }
                    else if (totalReinforce >= 15)
                    {
                        mainStatus.Resistance += (info.ReinforceValue * 14);
                        mainStatus.Resistance += info.FinishReinforceValue;
                    }
                }
                else
                {
                    mainStatus.ResistancePer += info.InitValue;
                    if (totalReinforce > 0 && totalReinforce < 15)
                    {
                        mainStatus.ResistancePer += (info.ReinforceValue * totalReinforce);
                    }
                    else if (totalReinforce >= 15)
                    {
                        mainStatus.ResistancePer += (info.ReinforceValue * 14);
                        mainStatus.ResistancePer += info.FinishReinforceValue;
                    }
                }

                break;
        }
    }


    /// <summary>
    /// Adds info.Value to the subStatus field that matches info.abilityType. Types without a case,
    /// None included, fall to default and add nothing. The value is added as given; the Value &gt;
    /// 0 filter lives in SetUpdateSoulStoneStat.
    /// </summary>
    public void SetSubSoulStoneStat(SoulStoneOption info)
    {
        switch (info.abilityType)
        {
            default:
                break;
            case eAbilityType.HitPoint: //hp
                subStatus.HitPoint += info.Value;
                break;
            case eAbilityType.AttackDamage: // ad
                subStatus.AttackDamage += info.Value;
                break;
            case eAbilityType.AbilityPower: //ap
                subStatus.AbilityPower += info.Value;
                break;
            case eAbilityType.Armor: // pd
                subStatus.Armor += info.Value;
                break;
            case eAbilityType.Resistance: //pr
                subStatus.Resistance += info.Value;
                break;
            case eAbilityType.HPRecovery: //hp recovery
                subStatus.HPRecovery += info.Value;
                break;
            case eAbilityType.MPRecovery: // mp Recovery
                subStatus.MPRecovery += info.Value;
                break;
            case eAbilityType.CriticalChance: // 치명확률
                subStatus.CriticalChance += info.Value;
                break;
            case eAbilityType.CriticalDamage: // 치명 데미지
                subStatus.CriticalDamage += info.Value;
                break;
            case eAbilityType.ArmorPenetration: // 방어구 관통
                subStatus.ArmorPenetration += info.Value;
                break;
            case eAbilityType.ResistReduction: // 마법관통
                subStatus.ResistReduction += info.Value;
                break;
            case eAbilityType.Dodge: // 회피 
                subStatus.Dodge += info.Value;
                break;
            case eAbilityType.HPSteal: // 체력 흡혈
                subStatus.HPSteal += info.Value;
                break;
            case eAbilityType.HPGrow: // 체력 성장
                subStatus.HPGrow += info.Value;
                break;
            case eAbilityType.Hit: // 명중
                subStatus.Hit += info.Value;
                break;
        }
    }

}

#region Factory

/// <summary>
/// Keeps an object id and two ability sets. maxStampSlot is a fixed table of seven entries that
/// nothing in this class reads.
/// </summary>
[System.Serializable]
public class ProtoUpgrade
{
    public int iVnum;
    public int[] maxStampSlot = { 0, 4, 6, 8, 10, 14, 18 };
    public ProtoAbility upgradeStatus = new ProtoAbility();
    public ProtoAbility AddUpgradeStaus = new ProtoAbility();

    /// <summary>
    /// Sets iVnum only when EpicTales.s_Instance exists; otherwise iVnum stays 0.
    /// </summary>
    public ProtoUpgrade(int Vnum)
    {
        if (EpicTales.s_Instance == null)
        {
            return;
        }
        iVnum = Vnum;
    }
    
    public void SetUpdateUpgradeStat()
    {
        int iUpgrade = 0;
        iUpgrade = EpicTales.s_Instance.baseObjDic[iVnum].m_iUpgrade;
        if (iUpgrade <= 0)
        {
            return;
        }
        upgradeStatus.Clear();
        AddUpgradeStaus.Clear();
       
    }
}
#endregion



#endregion

/// <summary>
/// Static helpers that filter components by their position relative to an origin component, plus a
/// scene-view preview. In the preview, isRangeTest false draws the width by height rectangle and
/// true draws the range and angle sector.
/// </summary>
public class RangeUtility : MonoBehaviour
{
    public Transform target;
    public bool isRangeTest = false;

    // For Test Width
    public float width = 2f;
    // For Test Height
    public float height = 4f;

    // For Test Range
    public float range = 4f;
    // For Test Angle
    public float angle = 50.0f;

    /// <summary>
    /// Runs only while a target is assigned. The outline is drawn along this transform's right and
    /// forward axes. A small wire sphere marks the target when the matching single-target test
    /// finds it inside.
    /// </summary>
    void OnDrawGizmos()
    {
        if (target != null)
        {
            List<Transform> inputs = new List<Transform>() { target };
            if (!isRangeTest)
            {
                Rect area = new Rect((this.transform.position + (Vector3.right * width * -0.5f)).x, transform.position.z, width, height);
                // Bottom
                Gizmos.DrawLine(this.transform.position + this.transform.right * width * 0.5f,
                                this.transform.position + this.transform.right * width * -0.5f);
                // Right
                Gizmos.DrawLine(this.transform.position + this.transform.right * width * 0.5f,
                                this.transform.position + this.transform.right * width * 0.5f + this.transform.forward * height);
                // Left
                Gizmos.DrawLine(this.transform.position + this.transform.right * width * -0.5f,
                                this.transform.position + this.transform.right * width * -0.5f + this.transform.forward * height);
                // Top
                Gizmos.DrawLine(this.transform.position + this.transform.right * width * 0.5f + this.transform.forward * height,
                                this.transform.position + this.transform.right * width * -0.5f + this.transform.forward * height);

                List<Transform> outputs = GetRectContains(width, height, this.transform, inputs);
                if (GetRectContains(width, height, this.transform, target))
                {
                    Gizmos.DrawWireSphere(target.position, 0.1f);
                }
            }
            else
            {
                Gizmos.DrawLine(this.transform.position + this.transform.forward * range, this.transform.position);
                Gizmos.DrawLine(this.transform.position + Quaternion.AngleAxis(angle * 0.5f, new Vector3(0, 1, 0)) * this.transform.forward * range, this.transform.position);
                Gizmos.DrawLine(this.transform.position + Quaternion.AngleAxis(angle * -0.5f, new Vector3(0, 1, 0)) * this.transform.forward * range, this.transform.position);

                List<Transform> outputs = GetSectorContains(range, angle, this.transform, inputs);
                if (GetSectorContains(range, angle, this.transform, target))
                {
                    Gizmos.DrawWireSphere(target.position, 0.1f);
                }
            }
        }
    }

    /// <summary>
    /// Returns the inputs inside a rectangle width wide and height long, centered sideways on
    /// origin and extending forward from it. Each input's offset is rotated by the rotation that
    /// turns origin's forward onto world +Z. This lets an axis-aligned Rect in the XZ plane do the
    /// test, spanning x from origin.x - width/2 to origin.x + width/2 and z from origin.z to
    /// origin.z + height. Example: origin at (0,0,0) facing +X, width 2, height 4, input at
    /// (3,0,0.5): the offset rotates to (-0.5,0,3), which lies inside.
    /// </summary>
    public static List<T> GetRectContains<T>(float width, float height, T origin, List<T> inputs, bool bReverse = false) where T : Component
    {
        List<T> result = new List<T>();
        Rect area = new Rect((origin.transform.position + (Vector3.right * width * -0.5f)).x, origin.transform.position.z, width, height);

        Quaternion fromToRotation = Quaternion.identity;
        // bReverse maps origin's backward direction onto +Z instead, so the same rectangle extends
        // behind origin.
        if (bReverse)
        {
            fromToRotation = Quaternion.FromToRotation(-origin.transform.forward, Vector3.forward);
        }
        else
        {
            fromToRotation = Quaternion.FromToRotation(origin.transform.forward, Vector3.forward);
        }

        for (int i = 0; i < inputs.Count; ++i)
        {
            var newInputs = inputs[i];
            var diff = newInputs.transform.position - origin.transform.position;
            var rotateDir = origin.transform.position + fromToRotation * diff;
            // Only the rotated x and z are tested; the y coordinate plays no part.
            if (area.Contains(new Vector2(rotateDir.x, rotateDir.z)))
            {
                result.Add(newInputs);
            }
        }

        return result;
    }

    /// <summary>
    /// Single-input form of the rectangle test above, with the same frame, bReverse rule and
    /// XZ-only check.
    /// </summary>
    public static bool GetRectContains(float width, float height, Component origin, Component input, bool bReverse = false)
    {
        Rect area = new Rect((origin.transform.position + (Vector3.right * width * -0.5f)).x, origin.transform.position.z, width, height);

        Quaternion fromToRotation = Quaternion.identity;
        if (bReverse)
        {
            fromToRotation = Quaternion.FromToRotation(-origin.transform.forward, Vector3.forward);
        }
        else
        {
            fromToRotation = Quaternion.FromToRotation(origin.transform.forward, Vector3.forward);
        }

        var diff = input.transform.position - origin.transform.position;
        var rotateDir = origin.transform.position + fromToRotation * diff;
        return area.Contains(new Vector2(rotateDir.x, rotateDir.z));
    }

    /// <summary>
    /// Returns the inputs within range of origin whose direction from origin lies within angle/2
    /// degrees of origin's facing, so angle is the full width of the sector. With angle 50, an
    /// input 20 degrees off forward passes and one 30 degrees off fails. Distance is compared as
    /// squared lengths, and a point exactly on the boundary counts as inside.
    /// </summary>
    public static List<T> GetSectorContains<T>(float range, float angle, T origin, List<T> inputs, bool bReverse = false) where T : Component
    {
        List<T> result = new List<T>();

        for (int i = 0; i < inputs.Count; ++i)
        {
            var newInputs = inputs[i];
            var diff = newInputs.transform.position - origin.transform.position;
            if (bReverse)
            {
                // bReverse turns origin's rotation by 180 degrees about Y, so the sector opens
                // behind origin.
                if (diff.sqrMagnitude <= range * range &&
                    Mathf.Abs(Quaternion.Angle(origin.transform.rotation * Quaternion.Euler(0f, 180f, 0f), Quaternion.LookRotation(diff))) <= angle * 0.5f)
                {
                    result.Add(newInputs);
                }
            }
            else if (diff.sqrMagnitude <= range * range &&
                Mathf.Abs(Quaternion.Angle(origin.transform.rotation, Quaternion.LookRotation(diff))) <= angle * 0.5f)
            {
                result.Add(newInputs);
            }
        }

        return result;
    }

    /// <summary>
    /// Single-input form of the sector test, with the same range, half-angle and bReverse rules.
    /// </summary>
    public static bool GetSectorContains(float range, float angle, Component origin, Component input, bool bReverse = false)
    {
        var diff = input.transform.position - origin.transform.position;
        if (bReverse)
        {
            return diff.sqrMagnitude <= range * range &&
                   Mathf.Abs(Quaternion.Angle(origin.transform.rotation * Quaternion.Euler(0f, 180f, 0f), Quaternion.LookRotation(diff))) <= angle * 0.5f;
        }

        return diff.sqrMagnitude <= range * range &&
               Mathf.Abs(Quaternion.Angle(origin.transform.rotation, Quaternion.LookRotation(diff))) <= angle * 0.5f;
    }

    public static List<T> GetRangeContains<T>(float range, T origin, List<T> inputs) where T : Component
    {
        List<T> result = new List<T>();

        for (int i = 0; i < inputs.Count; ++i)
        {
            var newInputs = inputs[i];
            if (Vector3.Distance(origin.transform.position, newInputs.transform.position) <= range)
            {
                result.Add(newInputs);
            }
        }

        return result;
    }

    /// <summary>
    /// Same distance test, measured from a world position instead of a component.
    /// </summary>
    public static List<T> GetRangeContains<T>(float range, Vector3 origin, List<T> inputs) where T : Component
    {
        List<T> result = new List<T>();

        for (int i = 0; i < inputs.Count; ++i)
        {
            var newInputs = inputs[i];
            if (Vector3.Distance(origin, newInputs.transform.position) <= range)
            {
                result.Add(newInputs);
            }
        }

        return result;
    }

    /// <summary>
    /// Single-input form of the distance test.
    /// </summary>
    public static bool GetRangeContains(float range, Component origin, Component input)
    {
        return Vector3.Distance(origin.transform.position, input.transform.position) <= range;
    }
}
