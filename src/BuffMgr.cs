/*
 * Keeps a character's buff effects in a row centered over its head bone. Each Inject or Clear call
 * loads and instantiates the effect prefab and configures it through BuffFx. It then adds the
 * effect to buffFxList and lays the whole row out again. LateUpdate repeats the layout every frame
 * so the row follows the head. Each BuffFx removes itself from the list through Remove before it
 * destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffMgr : MonoBehaviour {

    // 增加的Buff
    public int buffCnt;
    public CharObj charObj;
    public List<BuffFx> buffFxList;
    string fxPath = "Prefabs/Effect/Common/Fx_Debuff_Buff";

    /// <summary>
    /// Needs charObj and its headBone to be assigned; every placement is based on this position.
    /// </summary>
    private Vector3 headPos{
        get{return charObj.headBone.position;}
    }
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void LateUpdate () {
	    // Runs in LateUpdate so the row is placed after the head bone has moved this frame.
	    for(int i=0;i<buffFxList.Count;i++)
	    {
	        buffFxList[i].transform.position = OffSetPos + GetOffSetVector(i);
        }      
	}


    public void InjectNewBuff(iAttackCalculate attackAttr,bool isDebuff)
    {
        // The prefab is loaded by path on every call, and the clone is first placed at the head.
        var star = Resources.Load<BuffFx>(fxPath);
        var buff = Instantiate(star) as BuffFx;

        // This placement is replaced by the layout loop below once the effect is in the list.
        buff.transform.position = headPos;

        buff.Set(attackAttr, isDebuff,this);

        buffFxList.Add(buff);

        // Relaying out every entry keeps the row centered after the count has changed.
        for (int i = 0; i < buffFxList.Count; i++)
        {
            buffFxList[i].transform.position = OffSetPos + GetOffSetVector(i);
        }  
    }

    /// <summary>
    /// Start of the row: the head moved back by 0.25 per extra effect, along z in a dragon battle
    /// and along x otherwise. With 3 effects it is -0.5, and adding 0, 0.5 and 1.0 gives -0.5, 0
    /// and +0.5 around the head.
    /// </summary>
    Vector3 OffSetPos
    {
        get
        {
            if(BattleMgr.IsDragonBattle())
            {
                return headPos + new Vector3(0,0,-0.25f*(buffFxList.Count-1));
            }
            else{               
                return headPos + new Vector3(-0.25f*(buffFxList.Count-1),0,0);
            }
        }
    }

    /// <summary>
    /// Each effect sits 0.5 units from the one before it, along the same axis that OffSetPos uses.
    /// </summary>
    Vector3 GetOffSetVector(int i)
    {
        if(BattleMgr.IsDragonBattle())
        {
            return new Vector3(0,0,0.5f*i);
        }
        else
        {
            return new Vector3(0.5f*i,0,0);
        }
    }

    public void InjectNewBuff(iAbilityCalculate abilityAttr, bool isDebuff)
    {
        var star = Resources.Load<BuffFx>(fxPath);
        var buff = Instantiate(star) as BuffFx;

        buff.transform.position = headPos;

        buff.Set(abilityAttr, isDebuff, this);

        buffFxList.Add(buff);

        for (int i = 0; i < buffFxList.Count; i++)
        {
            buffFxList[i].transform.position = OffSetPos + GetOffSetVector(i);
        }  
    }

    public void InjectNewBuff(iArmorCalculate armorAttr, bool isDebuff)
    {
        var star = Resources.Load<BuffFx>(fxPath);
        var buff = Instantiate(star) as BuffFx;

        buff.transform.position = headPos;

        buff.Set(armorAttr, isDebuff, this);

        buffFxList.Add(buff);

        for (int i = 0; i < buffFxList.Count; i++)
        {
            buffFxList[i].transform.position = OffSetPos + GetOffSetVector(i);
        }  
    }

    public void InjectNewBuff(iResistCalculate resistAttr, bool isDebuff)
    {
        var star = Resources.Load<BuffFx>(fxPath);
        var buff = Instantiate(star) as BuffFx;

        buff.transform.position = headPos;

        buff.Set(resistAttr, isDebuff, this);

        buffFxList.Add(buff);

        for (int i = 0; i < buffFxList.Count; i++)
        {
            buffFxList[i].transform.position = OffSetPos + GetOffSetVector(i);
        }  
    }
    public void InjectNewBuff(iResistReduction resistAttr, bool isDebuff)
    {
        var star = Resources.Load<BuffFx>(fxPath);
        var buff = Instantiate(star) as BuffFx;

        buff.transform.position = headPos;

        buff.Set(resistAttr, isDebuff, this);

        buffFxList.Add(buff);

        for (int i = 0; i < buffFxList.Count; i++)
        {
            buffFxList[i].transform.position = OffSetPos + GetOffSetVector(i);
        }  
    }

    public void InjectNewBuff(iSubAttackCalculate attackAttr, bool isDebuff)
    {
        var star = Resources.Load<BuffFx>(fxPath);
        var buff = Instantiate(star) as BuffFx;

        buff.transform.position = headPos;

        buff.Set(attackAttr, isDebuff, this);

        buffFxList.Add(buff);

        for (int i = 0; i < buffFxList.Count; i++)
        {
            buffFxList[i].transform.position = OffSetPos + GetOffSetVector(i);
        }  
    }
    /// <summary>
    /// No Set call is made, so the effect keeps the prefab's own texture and color. The row also
    /// starts at -0.25 times the count along x. With 3 effects that gives -0.75, -0.25 and 0.25,
    /// and the next LateUpdate moves them back to the centered layout.
    /// </summary>
    public void InjectClearArmor()
    {
        var star = Resources.Load<BuffFx>(fxPath);
        var buff = Instantiate(star) as BuffFx;

        buff.transform.position = headPos;
        // Set is not called here, so parentMgr is set directly; this lets the effect remove itself
        // from the list when it expires.
        buff.parentMgr = this;

        buffFxList.Add(buff);

        Vector3 offPos = headPos + new Vector3(-0.25f*buffFxList.Count,0,0);

        for (int i = 0; i < buffFxList.Count; i++)
        {
            buffFxList[i].transform.position = offPos + GetOffSetVector(i);
        }  
    }

    /// <summary>
    /// Only shows the clear-buff effect through ClearAttr(false).
    /// </summary>
    public void InjectClearGoodBuff()
    {        
        ClearAttr(false);
    }

    public void InjectNewBuff(SilenceAttr silenceAttr)
    {
        var star = Resources.Load<BuffFx>(fxPath);
        var buff = Instantiate(star) as BuffFx;

        buff.transform.position = headPos;

        buff.Set(silenceAttr, this);

        buffFxList.Add(buff);

        for (int i = 0; i < buffFxList.Count; i++)
        {
            buffFxList[i].transform.position = OffSetPos + GetOffSetVector(i);
        }  
    }
    
    /// <summary>
    /// true shows the clear-debuff effect and false the clear-buff effect; after that it adds and
    /// lays out the effect like the other inject methods.
    /// </summary>
    public void ClearAttr(bool clearDebuff)
    {
        var star = Resources.Load<BuffFx>(fxPath);
        var buff = Instantiate(star) as BuffFx;

        buff.transform.position = headPos;

        if (clearDebuff)
        {
            buff.SetClearDeBuff(this);
        }
        else
        {
            buff.SetClearBuff(this);
        }

        buffFxList.Add(buff);

        for (int i = 0; i < buffFxList.Count; i++)
        {
            buffFxList[i].transform.position = OffSetPos + GetOffSetVector(i);
        }  

    }

    /// <summary>
    /// Called by BuffFx when its lifetime runs out. List.Remove takes out only the first match and
    /// does nothing if the effect is not in the list.
    /// </summary>
    public void Remove(BuffFx releaseFx)
    {
        buffFxList.Remove(releaseFx);
    }
}
