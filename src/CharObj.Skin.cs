/*
 * Part of the character component that drives status visuals and a few small combat helpers.
 * Status skins tint every Toon/Toon material on the body meshes through ChangeSkinColor. The rim
 * effect instead swaps outline materials on the "line" mesh to the Shield shader and back, keeping
 * the replaced thickness in a shared field between the on and off calls. AddMyRenderer grows the
 * renderer array as pieces are attached. The nested types and delegates give buffs and skills a
 * shared set of callback shapes, debuff values and buff records.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime;
using Locus.NetMessage;


public partial class CharObj : MonoBehaviour
{
    /// <summary>
    /// Resets the delay to the sum of the base attack delay and fAddAttackSpeed; e.g. 1.2 and 0.3
    /// give 1.5.
    /// </summary>
    public void ResetAttackRandomDelayTime()
    {
        m_fAttackRandomDelayTime = AttackDelay + fAddAttackSpeed;
    }

    /// <summary>
    /// The bleeding, freeze and blight skins all go through ChangeSkinColor with a fixed tint. Only
    /// the colour differs, and blight uses plain white.
    /// </summary>
    public void SetBleedingSkin(bool active)
    {
        ChangeSkinColor(active, new Color(210f / 255f, 22f / 255f, 22f / 255f), 1f);
    }

    /// <summary>
    /// Bloodlust does not tint the body; it turns on the rim outline in dark red at the default
    /// thickness.
    /// </summary>
    public void SetBloodlustSkin(bool active)
    {   
        CharRimOutline(active, new Color(186f / 255f, 0, 0), 0.0146f);
    }

    public void SetFreezeSkin(bool active)
    {
        ChangeSkinColor(active, new Color(0, 160f / 255f, 1), 1f);
    }

    public void SetBlightSkin(bool active)
    {   
        ChangeSkinColor(active, new Color(1f, 1f, 1f), 1f);
    }

    /// <summary>
    /// Turning on writes the tint and sets _BuffVelue to 1 on each Toon/Toon material. Turning off
    /// writes white and 0, so materials on other shaders are left alone. The shadow plane and the
    /// "line" outline mesh are skipped, and the buffValue argument is not read here.
    /// </summary>
    protected virtual void ChangeSkinColor(bool active, Color setColor, float buffValue)
    {
        if(active)
        {
            for(int i=0; i<mySkinnedMeshRenderer.Length; ++i)
            {
                SkinnedMeshRenderer temp = mySkinnedMeshRenderer[i];
                string meshName = temp.gameObject.name;
                // A mesh named "line_Egg" is not equal to "line", so it is tinted like the body;
                // only its activation below is skipped.
                if(meshName == "shadow_Plane")
                    continue;
                else if(meshName != "line")
                {
                    // 이 부위의 메쉬 컬러를 이펙트 컬러로 변경
                    for(int j=0; j<temp.materials.Length; ++j)
                    {
                        // Renderer.materials hands back this renderer's own material instances, so
                        // the tint stays on this character rather than changing the shared asset.
                        Material tempMat = temp.materials[j];
                        
                        if(tempMat.shader.name == "Toon/Toon")
                        {
                            tempMat.SetColor("_BuffColor", setColor);
                            tempMat.SetFloat("_BuffVelue", 1);
                        }
                    }
                    // Egg meshes keep whatever active state they already have. Every other tinted
                    // mesh is forced active, in both branches.
                    if(meshName == "Egg" || meshName == "line_Egg")
                        continue;
					
                    temp.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            for(int i=0; i<mySkinnedMeshRenderer.Length; ++i)
            {
                SkinnedMeshRenderer temp = mySkinnedMeshRenderer[i];
                string meshName = temp.gameObject.name;
                if(meshName == "shadow_Plane")
                    continue;
                else if(meshName != "line")
                {
                    for(int j=0; j<temp.materials.Length; ++j)
                    {
                        Material tempMat = temp.materials[j];
                        
                        if(tempMat.shader.name == "Toon/Toon")
                        {
                            tempMat.SetColor("_BuffColor", new Color(1f, 1f, 1f));
                            tempMat.SetFloat("_BuffVelue", 0);
                        }
                    }
                    if(meshName == "Egg" || meshName == "line_Egg")
                        continue;
					
                    temp.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Only materials on the "line" mesh take part. Turning on swaps Toon/OutLine to the Shield
    /// shader and sets the colour and thickness. Turning off swaps Shield back and restores the
    /// saved thickness, so the off call relies on an earlier on call having filled tempTickness.
    /// </summary>
    public void CharRimOutline(bool bShine, Color lightColor, float tickness = 0.0146f)
    {   
        if(bShine)
        {
            for(int i=0; i<mySkinnedMeshRenderer.Length; ++i)
            {
                SkinnedMeshRenderer temp = mySkinnedMeshRenderer[i];
                string meshName = temp.gameObject.name;
                if(meshName == "line")
                {
                    for(int j=0; j<temp.materials.Length; ++j)
                    {
                        Material tempMat = temp.materials[j];
                        
                        if(tempMat.shader.name == "Toon/OutLine")
                        {
                            // A single field holds the saved thickness. With several outline
                            // materials, the one read last is what every material gets back when
                            // the rim is switched off.
                            tempTickness = tempMat.GetFloat("_Ticknees");
                            tempMat.shader = Shader.Find("Shield");
                            tempMat.SetColor("_Color", lightColor);
                            tempMat.SetFloat("_Ticknees", tickness);
                        }
                    }
                }
            }
        }
        else
        {
            for(int i=0; i<mySkinnedMeshRenderer.Length; ++i)
            {
                SkinnedMeshRenderer temp = mySkinnedMeshRenderer[i];
                string meshName = temp.gameObject.name;
                if(meshName == "line")
                {
                    for(int j=0; j<temp.materials.Length; ++j)
                    {
                        Material tempMat = temp.materials[j];
                        
                        // The match is on the Shield shader name, so any Shield material on this
                        // mesh is turned back into an outline, whether or not this method swapped
                        // it.
                        if(tempMat.shader.name == "Shield")
                        {
                            tempMat.shader = Shader.Find("Toon/OutLine");
                            tempMat.SetFloat("_Ticknees", tempTickness);
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Builds a new array with the old renderers first and the new ones after. For example, 3
    /// existing and 2 found gives 5 entries, with the new ones at indices 3 and 4.
    /// GetComponentsInChildren also returns renderers on addTarget itself, and calling twice with
    /// the same target adds them twice.
    /// </summary>
    protected void AddMyRenderer(GameObject addTarget)
    {
        UnityEngine.Renderer[] temp = addTarget.transform.GetComponentsInChildren<UnityEngine.Renderer>();

        UnityEngine.Renderer[] extandRender = new Renderer[myRenderer.Length + temp.Length];

        for (int i = 0; i < myRenderer.Length; ++i)
        {
            extandRender[i] = myRenderer[i];
        }
        int idx = 0;
        for (int j = myRenderer.Length; j < myRenderer.Length + temp.Length; ++j)
        {
            extandRender[j] = temp[idx];
            ++idx;
        }

        myRenderer = extandRender;
    }

    #region AgmarAuto1Debuff
    /// <summary>
    /// Holds this debuff's two percentages, fixed at construction and read-only afterwards, plus a
    /// slot for the effect object shown with it.
    /// </summary>
    public class AgmarAuto1Debuff
    {
        private float attackFailedPer = 0f;
        private float reflectDmgPer = 0f;

        public AgmarAuto1Debuff(float failedPer, float reflectPer)
        {
            attackFailedPer = failedPer;
            reflectDmgPer = reflectPer;
        }

        public float AttackFailedPer
        {
            get { return attackFailedPer; }
        }

        public float ReflectDmgPer
        {
            get { return reflectDmgPer; }
        }

        public GameObject DebuffEffect;
    }
    #endregion

    #region 인터페이스
    /// <summary>
    /// Callback shapes a character uses to notify listeners of actions, each returning a bool to
    /// the caller. The damage form takes dmg by ref, so a handler can change the amount the caller
    /// sees.
    /// </summary>
    public delegate bool ActionNotifyEvent(CharObj thisChar, List<CharObj> actionTargets);
    public delegate bool ActionNotifyEventBasic(CharObj thisChar);
    public delegate bool ActionNotifyEventDmg(CharObj thisChar, CharObj attacker, ref float dmg);
    public delegate bool ActionNotifyEventSetBuff(CharObj thisChar, BuffData buffData);
    public delegate bool ActionNotifyEvent2(CharObj thisChar, CharObj otherChar);
    public delegate bool ActionNotifyEventSteal(CharObj thisChar, float stealHp);
    
    /// <summary>
    /// Serializable record of a buff by name, with who cast it and its data.
    /// </summary>
    [Serializable]
    public class BuffAttrNode
    {
        public string buffName;
        public CharObj Caster;
        public BuffData buffData;
     
        public BuffAttrNode() { }
    }
    
    /// <summary>
    /// Stores the controller in basicAttackCC, replacing any earlier one.
    /// </summary>
    private void SetBasicAttackCC(OnAttackController ccAttr)
    {   
        basicAttackCC = ccAttr;
    }

    #endregion
}
