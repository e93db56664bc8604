using System;
using UnityEngine;

/// <summary>
/// Holds the dialogue scripts (tutorial, stage and summon dialogues) keyed by dialogue number;
/// lives on the prefab PlanData/ProtoDialogueMgr, which EpicTales.LoadMgrData instantiates.
/// </summary>
public class ProtoDialogueMgr : MonoBehaviour
{
    public IntDialogueElementDic dialogueElementDic = new IntDialogueElementDic();
}
