/*
 * Spawns the result effects shown after shop draws, card composition, hero acquisition, evolution
 * and reincarnation. It also builds UI list cells, sells items through the game server and turns
 * ability stats into a dictionary. Each effect method follows the same pattern: play a UI sound,
 * clear the achievement notice, block escape on the goods canvas if it exists, load its prefab
 * into a cached field on first use, instantiate it, then pass the reward or hero data to a
 * component on the new object. Effects that show a hero start getCreateCharacter, which spawns the
 * model inside the effect, moves its renderers to a display layer and can play a victory animation
 * before a stand pose. Selling is guarded by mb_SellState, so only one sell request runs at a
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public partial class UIManager : MonoBehaviour
{
    /// <summary>
    /// Cached monster-combine effect prefab; ShowMonsterEff loads it on its first call and reuses
    /// it afterwards.
    /// </summary>
    GameObject mg_MonsterCombinEffPrefab = null;

    /// <summary>
    /// Result effect of a single-item draw (friendship shop, making one legend equipment): the
    /// summon_item00 effect lists rewardList.
    /// </summary>
    public void ShowShopSummonEff00(List<SvrRewardItem> rewardList, byte idx)
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(UISND_Cfg.TOUCH_002);
        // Each Show...Summon shop method clears bAchievementNotice and raises bShopSummon on the
        // shared game instance before spawning its effect.
        EpicTales.s_Instance.bAchievementNotice = false;
        EpicTales.s_Instance.bShopSummon = true;

        // The goods canvas may not exist in the current scene, so escape is blocked only when an
        // instance is present.
        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.bNotClickEscape = true;

        // Loaded from the bundle on the first call only; later calls reuse the cached prefab.
        if (mg_ShopSummonEffPrefab00 == null)
            mg_ShopSummonEffPrefab00 = BundleResources.Load<GameObject>("prefabs/UI/UIEff/summon_item00");

        // Instantiated at the origin with no parent, so the effect sits at the scene root.
        GameObject mg_ShopSummonEffObject = Instantiate(mg_ShopSummonEffPrefab00, Vector3.zero, Quaternion.identity) as GameObject;

        // The prefab must contain Canvas/Items with a SummonResultItemMgr, or this chain of
        // lookups throws before the rewards are shown.
        SummonResultItemMgr m_SummonResultItemMgr = mg_ShopSummonEffObject.transform.FindChild("Canvas").FindChild("Items").GetComponent<SummonResultItemMgr>();
        m_SummonResultItemMgr.ResultSetting(rewardList);
    }

    public void ShowShopSummonEff01(List<SvrRewardItem> rewardList, byte idx)
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(UISND_Cfg.TOUCH_002);
        EpicTales.s_Instance.bAchievementNotice = false;
        EpicTales.s_Instance.bShopSummon = true;

        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.bNotClickEscape = true;

        GameObject mg_ShopSummonEffObject = null;
        // The reward count picks the layout: 10 rewards use summon_item02, while 11 or more use
        // summon_item01.
        if (rewardList.Count < 11)
        {
            if (mg_ShopSummonEffPrefab02 == null)
                mg_ShopSummonEffPrefab02 = BundleResources.Load<GameObject>("prefabs/UI/UIEff/summon_item02");

            mg_ShopSummonEffObject = Instantiate(mg_ShopSummonEffPrefab02, Vector3.zero, Quaternion.identity) as GameObject;
        }
        else
        {
            if (mg_ShopSummonEffPrefab01 == null)
                mg_ShopSummonEffPrefab01 = BundleResources.Load<GameObject>("prefabs/UI/UIEff/summon_item01");

            mg_ShopSummonEffObject = Instantiate(mg_ShopSummonEffPrefab01, Vector3.zero, Quaternion.identity) as GameObject;
        }

        SummonResultItemMgr m_SummonResultItemMgr = mg_ShopSummonEffObject.transform.FindChild("Canvas").FindChild("Items").GetComponent<SummonResultItemMgr>();
        m_SummonResultItemMgr.ResultSetting(rewardList);
    }

    public void ShowShopSummonEff03(List<SvrRewardItem> rewardList, byte idx)
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(UISND_Cfg.TOUCH_002);
        EpicTales.s_Instance.bAchievementNotice = false;
        EpicTales.s_Instance.bShopSummon = true;

        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.bNotClickEscape = true;

        if (mg_ShopSummonEffPrefab03 == null)
            mg_ShopSummonEffPrefab03 = BundleResources.Load<GameObject>("prefabs/UI/UIEff/summon_item03");

        GameObject mg_ShopSummonEffObject = Instantiate(mg_ShopSummonEffPrefab03, Vector3.zero, Quaternion.identity) as GameObject;

        SummonResultItemMgr m_SummonResultItemMgr = mg_ShopSummonEffObject.transform.FindChild("Canvas").FindChild("Items").GetComponent<SummonResultItemMgr>();
        m_SummonResultItemMgr.ResultSetting(rewardList);
    }


    public void ShowShopHeroSummonEff01(List<ShopReward> rewardList, bool bGold = false)
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(UISND_Cfg.TOUCH_002);
        EpicTales.s_Instance.bAchievementNotice = false;
        EpicTales.s_Instance.bShopSummon = true;

        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.bNotClickEscape = true;

        GameObject mg_ShopHeroSummonEffObject = null;
        // bGold defaults to false, so callers that omit it get the silver effect.
        if (bGold)
        {
            if (mg_ShopHeroSummonGoldEffPrefab01 == null)
                mg_ShopHeroSummonGoldEffPrefab01 = BundleResources.Load<GameObject>("prefabs/UI/UIEff/Gacha_hero_gold");

            mg_ShopHeroSummonEffObject = Instantiate(mg_ShopHeroSummonGoldEffPrefab01, Vector3.zero, Quaternion.identity) as GameObject;
        }
        else
        {
            if (mg_ShopHeroSummonSilverEffPrefab01 == null)
                mg_ShopHeroSummonSilverEffPrefab01 = BundleResources.Load<GameObject>("prefabs/UI/UIEff/Gacha_hero_silver");

            mg_ShopHeroSummonEffObject = Instantiate(mg_ShopHeroSummonSilverEffPrefab01, Vector3.zero, Quaternion.identity) as GameObject;
        }

        ShopHeroSummonEffect m_ShopHeroSummonEffect = mg_ShopHeroSummonEffObject.GetComponent<ShopHeroSummonEffect>();
        m_ShopHeroSummonEffect.SetShopReward(rewardList);
    }

    public void ShowShopHeroSummonEff11(List<ShopReward> rewardList)
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(UISND_Cfg.TOUCH_002);
        EpicTales.s_Instance.bAchievementNotice = false;
        // Of the methods here, only this one also raises bShopTouch.
        EpicTales.s_Instance.bShopTouch = true;
        EpicTales.s_Instance.bShopSummon = true;

        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.bNotClickEscape = true;

        if (mg_ShopHeroSummonEffPrefab11 == null)
            mg_ShopHeroSummonEffPrefab11 = BundleResources.Load<GameObject>("prefabs/UI/UIEff/Gacha_hero_11");

        GameObject mg_ShopHeroSummonEffObject = Instantiate(mg_ShopHeroSummonEffPrefab11, Vector3.zero, Quaternion.identity) as GameObject;

        ShopHeroSummonEffect m_ShopHeroSummonEffect = mg_ShopHeroSummonEffObject.GetComponent<ShopHeroSummonEffect>();
        m_ShopHeroSummonEffect.SetShopReward(rewardList);
    }

    public void ShowShopItemSummonEff01(List<SvrRewardItem> rewardList)
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(UISND_Cfg.TOUCH_002);
        EpicTales.s_Instance.bAchievementNotice = false;
        EpicTales.s_Instance.bShopSummon = true;

        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.bNotClickEscape = true;

        if (mg_ShopItemSummonEffPrefab01 == null)
            mg_ShopItemSummonEffPrefab01 = BundleResources.Load<GameObject>("prefabs/UI/UIEff/Gacha_item_1");

        GameObject mg_ShopItemSummonEffObject = Instantiate(mg_ShopItemSummonEffPrefab01, Vector3.zero, Quaternion.identity) as GameObject;

        SummonResultItemMgr m_SummonResultItemMgr = mg_ShopItemSummonEffObject.transform.FindChild("Canvas").FindChild("Items").GetComponent<SummonResultItemMgr>();
        m_SummonResultItemMgr.ResultSetting(rewardList);

        // The rare-item effect is switched on after ResultSetting, so the result items are already
        // filled in when it runs.
        ShopSummonEffect m_ShopSummonEffect = mg_ShopItemSummonEffObject.GetComponent<ShopSummonEffect>();
        m_ShopSummonEffect.SetRareEff();
    }

    public void ShowShopItemSummonEff11(List<SvrRewardItem> rewardList)
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(UISND_Cfg.TOUCH_002);
        EpicTales.s_Instance.bAchievementNotice = false;
        EpicTales.s_Instance.bShopSummon = true;

        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.bNotClickEscape = true;

        if (mg_ShopItemSummonEffPrefab11 == null)
            mg_ShopItemSummonEffPrefab11 = BundleResources.Load<GameObject>("prefabs/UI/UIEff/Gacha_item_11");

        GameObject mg_ShopItemSummonEffObject = Instantiate(mg_ShopItemSummonEffPrefab11, Vector3.zero, Quaternion.identity) as GameObject;

        SummonResultItemMgr m_SummonResultItemMgr = mg_ShopItemSummonEffObject.transform.FindChild("Canvas").FindChild("Items").GetComponent<SummonResultItemMgr>();
        m_SummonResultItemMgr.ResultSetting(rewardList);

        ShopSummonEffect m_ShopSummonEffect = mg_ShopItemSummonEffObject.GetComponent<ShopSummonEffect>();
        m_ShopSummonEffect.SetRareEff();
    }

    /// <summary>
    /// Card compose result: idList holds the hero made, then the two heroes used. bBigSuccess
    /// shows the big-success banner instead of the plain one.
    /// </summary>
    public void ShowCardComposeSuccessEff(List<int> idList, int iGrade, bool bBigSuccess)
    {
        // Unlike the shop effects, this one plays no sound and leaves the goods canvas escape
        // setting alone.
        EpicTales.s_Instance.bAchievementNotice = false;

        if (mg_CardCompose == null)
            mg_CardCompose = BundleResources.Load<GameObject>("prefabs/UI/UIEff/CardCompose");

        GameObject composeObj = Instantiate(mg_CardCompose, Vector3.zero, Quaternion.identity) as GameObject;
        AnimationCardComposeEffect composeEff = composeObj.GetComponent<AnimationCardComposeEffect>();
        // idList needs at least three entries: index 0 is the finished hero, 1 the left source and
        // 2 the right source. A shorter list throws ArgumentOutOfRangeException.
        composeEff.SetFinishTarget(idList[0], iGrade, bBigSuccess);
        composeEff.SetLeftTarget(idList[1]);
        composeEff.SetRightTarget(idList[2]);
    }

    #region 뽑히츠
    public void ShopHeroGetEff(ShopReward shopReward, GameObject parentObj = null)
    {
        // Hero acquisition effects use the HERO_GET sound and do not raise bShopSummon.
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(UISND_Cfg.HERO_GET);
        EpicTales.s_Instance.bAchievementNotice = false;

        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.bNotClickEscape = true;

        if (mg_ShopHeroGetEffPrefab == null)
            mg_ShopHeroGetEffPrefab = BundleResources.Load<GameObject>("prefabs/UI/UIEff/Gacha_hero_Get");

        GameObject mg_ShopHeroGetEffObject = Instantiate(mg_ShopHeroGetEffPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        // Without a parent the effect stays at the scene root. With one, the offset set next is
        // taken relative to that parent.
        if (parentObj != null)
            mg_ShopHeroGetEffObject.transform.SetParent(parentObj.transform);

        // Set after parenting, so the -200 x offset applies in the parent's space when parentObj
        // is given.
        mg_ShopHeroGetEffObject.transform.localPosition = new Vector3(-200f, 0f, 0f);

        // One BaseObj built from the reward's Vnum is shared by the effect component and the
        // spawned character, so both refer to the same object.
        BaseObj tempBaseObj = new BaseObj(shopReward.Vnum);

        ShopHeroGetEffect m_ShopHeroGetEffect = mg_ShopHeroGetEffObject.GetComponent<ShopHeroGetEffect>();
        m_ShopHeroGetEffect.HeroGetSetting(shopReward, tempBaseObj, parentObj);
        // bShop is true here, so the spawned hero's renderers go on the Water layer instead of
        // UIEff.
        StartCoroutine(getCreateCharacter(shopReward.Vnum, tempBaseObj, false, m_ShopHeroGetEffect.heroPos.transform, true));
    }
    #endregion

    #region 몬스터 조합
    public void ShowMonsterEff(BaseObj bo, int iGrade, CharacterGetType_E Type)
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(UISND_Cfg.HERO_GET);
        EpicTales.s_Instance.bAchievementNotice = false;

        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.bNotClickEscape = true;

        if (mg_MonsterCombinEffPrefab == null)
            mg_MonsterCombinEffPrefab = BundleResources.Load<GameObject>("prefabs/UI/UIEff/Monster_Combin");

        GameObject mg_GradeUpEffObject = Instantiate(mg_MonsterCombinEffPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        mg_GradeUpEffObject.transform.localPosition = new Vector3(-200f, 0f, 0f);

        // The hero model is placed under Hero/Hero_Position inside the effect prefab.
        Transform heroPos = mg_GradeUpEffObject.transform.FindChild("Hero").FindChild("Hero_Position");

        var animPlayEffect = mg_GradeUpEffObject.GetComponent<Animation_Play_Effect>();
        // The last two arguments are zero here. HeroEff passes the hero's soul stone and
        // transcendence stone counts in those places.
        animPlayEffect.SetTarget(bo.m_iVnum,iGrade, Type, 0, 0);

        // No victory animation is played for a combined monster, so the model stays in the pose it
        // spawns with.
        StartCoroutine(getCreateCharacter(bo.m_iVnum, bo, false, heroPos, false));
    }
    #endregion

    #region 용병뽑히츠 위습,각성,진화
    public void ShowShopSummonHeroEff(BaseObj bo, int iGrade, CharacterGetType_E state, GameObject Target = null, string EndSendFunc = "")
    {
        // Passes straight through to HeroEff with the caller's grade and its optional end
        // callback.
        HeroEff(bo, iGrade, state, Target, EndSendFunc);
    }

    public void ShowEvolutionEff(BaseObj bo, CharacterGetType_E state)
    {
        // Uses the hero's own current grade and sends no callback, because Target and EndSendFunc
        // keep their defaults.
        HeroEff(bo, bo.m_iGrade, state);
    }

    void HeroEff(BaseObj bo, int iGrade, CharacterGetType_E state, GameObject Target = null, string EndSendFunc = "")
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(UISND_Cfg.HERO_GET);
        EpicTales.s_Instance.bAchievementNotice = false;

        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.bNotClickEscape = true;

        if (mg_GradeUpEffPrefab == null)
            mg_GradeUpEffPrefab = BundleResources.Load<GameObject>("prefabs/UI/UIEff/Hero_summon01");

        GameObject mg_GradeUpEffObject = Instantiate(mg_GradeUpEffPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        mg_GradeUpEffObject.transform.localPosition = new Vector3(-200f, 0f, 0f);

        // The lookup is keyed by the hero's id; an id missing from heroElementDic throws
        // KeyNotFoundException.
        HeroElement tempHeroEle = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[bo.heroElement.heroID];
        Transform heroPos = mg_GradeUpEffObject.transform.FindChild("Hero").FindChild("Hero_Position");

        var animPlayEffect = mg_GradeUpEffObject.GetComponent<Animation_Play_Effect>();
        // The callback target and message name are set before SetTarget. When ShowEvolutionEff
        // calls this, they are null and empty.
        animPlayEffect.SetSendMsg(Target, EndSendFunc);
        animPlayEffect.SetTarget(bo.heroElement.heroID, iGrade, state, bo.m_iSoulStone, bo.m_iTranscendenceStone);

        // VictoryAni is true, so the hero plays its victory animation and then returns to the
        // stand pose.
        StartCoroutine(getCreateCharacter(tempHeroEle.heroID, bo, false, heroPos, false, true));
    }
    #endregion
    public void ShowReincarnationEff(BaseObj bo) // 윤회 (위습,각성,진화)
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(UISND_Cfg.HERO_GET);
        EpicTales.s_Instance.bAchievementNotice = false;

        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.bNotClickEscape = true;

        if (mg_ReincarnationEffPrefab == null)
            mg_ReincarnationEffPrefab = BundleResources.Load<GameObject>("prefabs/UI/UIEff/Hero_summon00");

        GameObject mg_ReincarnationEffObject = Instantiate(mg_ReincarnationEffPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        mg_ReincarnationEffObject.transform.localPosition = new Vector3(-200f, 0f, 0f);

        // tempHeroEle comes from the proto table for the hero's id, while tempHeroAftEle is the
        // element held on bo itself.
        HeroElement tempHeroEle = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[bo.heroElement.heroID];
        HeroElement tempHeroAftEle = bo.heroElement;

        Transform avataPos = mg_ReincarnationEffObject.transform.FindChild("Avata").FindChild("Avata_Position");
        Transform heroPos = mg_ReincarnationEffObject.transform.FindChild("Hero").FindChild("Hero_Position");

        var animPlayEffect = mg_ReincarnationEffObject.GetComponent<Animation_Play_Effect>();
        // The animation is always given the WakeUp state here, whatever state the caller is in.
        animPlayEffect.SetTarget(tempHeroEle.heroID, bo.m_iGrade, CharacterGetType_E.WakeUp, 0, 0);

        // The model is spawned from bo's own hero element under the Avata position with isavatar
        // true, and no victory animation is played.
        StartCoroutine(getCreateCharacter(tempHeroAftEle.heroID, bo, true, avataPos));
    }


    /// <summary>
    /// Coroutine that spawns a character model under Parent for an effect. It sets the model's
    /// layer and position, loads its animation clips, and optionally plays victory and then
    /// stand_pose. For three listed Vnums it also spawns the 1207_Emily companion next to the hero.
    /// </summary>
    IEnumerator getCreateCharacter(int Vnum, BaseObj bo, bool isavatar, Transform Parent, bool bShop = false, bool VictoryAni = false)
    {
        // Spawning starts one frame later, after the effect object made by the caller has had its
        // first frame.
        yield return null;
        // Stays 0 when VictoryAni is false, so the later wait adds no real delay.
        float fVictoryAniTime = 0;

        CharObj prefab = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(Vnum);
        // Created at the prefab's own position, then reparented and moved to the local origin of
        // Parent.
        GameObject mg_HeroObj = Instantiate(prefab.gameObject, prefab.transform.position, Quaternion.identity) as GameObject;
        mg_HeroObj.transform.SetParent(Parent);
        mg_HeroObj.gameObject.transform.localPosition = Vector3.zero;

        CharObj m_CharObj = mg_HeroObj.GetComponent<CharObj>();

        Renderer[] myRenderer = mg_HeroObj.GetComponentsInChildren<Renderer>();
        // Renderers default to the UIEff layer; shop callers pass bShop so the Water layer is used
        // instead.
        int layer = LayerMask.NameToLayer("UIEff"); 
        if(bShop) // 샵은 Water 레이어로
        {
            layer = LayerMask.NameToLayer("Water");
        }
        // Only objects that carry a renderer change layer, other children keep theirs, and null
        // entries are skipped.
        for (int i = 0; i < myRenderer.Length; ++i)
        {
            if (myRenderer[i] == null)
                continue;

            myRenderer[i].gameObject.layer = layer;
        }

        mg_HeroObj.transform.localScale = Vector3.one;
        // For these three Vnums the hero is moved to x -0.25 so the companion spawned below can
        // sit at x +0.25, a little behind it at z -0.5.
        if (Vnum == 12019 || Vnum == 13033 || Vnum == 15023)
        {
            // The height comes from the character's fViewYPoint, so each model sits at its own
            // display height.
            mg_HeroObj.transform.localPosition = new Vector3(-0.25f, m_CharObj.fViewYPoint, -0f);
        }
        else
        {
            mg_HeroObj.transform.localPosition = new Vector3(0f, m_CharObj.fViewYPoint, 0);
        }
        m_CharObj.baseObj = bo;

        RuntimeAnimAdder m_runAnimObj = mg_HeroObj.GetComponent<RuntimeAnimAdder>();
        // The clips must be added before Play or PlayNow can find them by name below.
        m_CharObj.animNameList = m_runAnimObj.AddClipsFromResources();

        m_CharObj.InitSkillEffectPlayer();
        m_CharObj.shadowTransHide();

        // Waits one more frame after clip setup before starting any animation.
        yield return null;
        if (VictoryAni)
            fVictoryAniTime = m_runAnimObj.Play(EnumNames.GetName(AnimState.victory), 0.05f, true);

        // Defaults to the hero's animator so it is never null; only the companion branch replaces
        // it.
        RuntimeAnimAdder m_runAnimEmilyObj = m_runAnimObj;
        if (Vnum == 12019 || Vnum == 13033 || Vnum == 15023)     // 희동일때
        {
            CharObj emilyPrefab = EpicTales.s_Instance.m_protoDataMgr.GetCharObj("WorldObj/Player/1207_Emily");
            GameObject mg_EmilyObj = Instantiate(emilyPrefab.gameObject, emilyPrefab.transform.position, Quaternion.identity) as GameObject;
            mg_EmilyObj.transform.SetParent(Parent);
            mg_EmilyObj.transform.localEulerAngles = new Vector3(0, 0, 0);
            mg_EmilyObj.gameObject.transform.localPosition = Vector3.zero;

            CharObj m_EmilyCharObj = mg_EmilyObj.GetComponent<CharObj>();

            myRenderer = mg_EmilyObj.GetComponentsInChildren<Renderer>();
            layer = LayerMask.NameToLayer("UIEff");
            if (bShop) // 샵은 Water 레이어로
            {
                layer = LayerMask.NameToLayer("Water");
            }
            for (int i = 0; i < myRenderer.Length; ++i)
            {
                if (myRenderer[i] == null)
                    continue;

                myRenderer[i].gameObject.layer = layer;
            }

            mg_EmilyObj.transform.localScale = Vector3.one;
            // Offset to the right of and behind the hero, at the companion's own view height.
            mg_EmilyObj.transform.localPosition = new Vector3(0.25f, m_EmilyCharObj.fViewYPoint, -0.5f);

            // The companion gets a fresh BaseObj built from its own vnum, not the bo passed in.
            m_EmilyCharObj.baseObj = new BaseObj(m_EmilyCharObj.m_iVnum);

            m_runAnimEmilyObj = mg_EmilyObj.GetComponent<RuntimeAnimAdder>();
            m_EmilyCharObj.animNameList = m_runAnimEmilyObj.AddClipsFromResources();
            m_EmilyCharObj.InitSkillEffectPlayer();
            m_EmilyCharObj.shadowTransHide();

            yield return null;
            if (VictoryAni)
                fVictoryAniTime = m_runAnimEmilyObj.Play(EnumNames.GetName(AnimState.victory), 0.05f, true);
        }

        mg_HeroObj.transform.localEulerAngles = new Vector3(0, 0, 0);

        // Holds for the victory clip length; with VictoryAni false this is a zero-second wait.
        yield return new WaitForSeconds(fVictoryAniTime);

        // The null check also stops the switch when the model was destroyed during the wait, for
        // example when the effect was closed.
        if (VictoryAni && m_runAnimObj != null)
        {
            m_runAnimObj.PlayNow(EnumNames.GetName(AnimState.stand_pose), 0.0f);
            if (Vnum == 12019 || Vnum == 13033 || Vnum == 15023)
            {
                m_runAnimEmilyObj.PlayNow(EnumNames.GetName(AnimState.stand_pose), 0.0f);
            }
        }
    }

   
    /// <summary>
    /// Each kind has its own cached prefab, loaded once from ms_CellRoot joined with the name
    /// EnumNames gives for kind. Any kind not listed returns null without instantiating anything.
    /// </summary>
    public GameObject CreatePrefabCell(PrefabKind_E kind, Transform Grid)
    {
        GameObject tempObj = null;
        switch (kind)
        {
            case PrefabKind_E.StageCell:
                if (mg_StageCellPrefab == null)
                    mg_StageCellPrefab = BundleResources.Load(ms_CellRoot + EnumNames.GetName(kind)) as GameObject;

                tempObj = Instantiate(mg_StageCellPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                break;
            case PrefabKind_E.UserHeroCell:
                if (mg_UserHeroCellPrefab == null)
                    mg_UserHeroCellPrefab = BundleResources.Load(ms_CellRoot + EnumNames.GetName(kind)) as GameObject;

                tempObj = Instantiate(mg_UserHeroCellPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                break;
            case PrefabKind_E.SoulTowerHeroCell:
                if (mg_SoulTowerHeroCellPrefab == null)
                    mg_SoulTowerHeroCellPrefab = BundleResources.Load(ms_CellRoot + EnumNames.GetName(kind)) as GameObject;

                tempObj = Instantiate(mg_SoulTowerHeroCellPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                break;
            case PrefabKind_E.HeroHolyPlaceCell:
                if (mg_HeroHolyPlacePrefab == null)
                    mg_HeroHolyPlacePrefab = BundleResources.Load(ms_CellRoot + EnumNames.GetName(kind)) as GameObject;

                tempObj = Instantiate(mg_HeroHolyPlacePrefab, Vector3.zero, Quaternion.identity) as GameObject;
                break;
            case PrefabKind_E.ItemCell:
                if (mg_ItemCellPrefab == null)
                    mg_ItemCellPrefab = BundleResources.Load(ms_CellRoot + EnumNames.GetName(kind)) as GameObject;

                tempObj = Instantiate(mg_ItemCellPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                break;
            case PrefabKind_E.ReinforcementItemCell:
                if (mg_ReinforcementItemCellPrefab == null)
                    mg_ReinforcementItemCellPrefab = BundleResources.Load(ms_CellRoot + EnumNames.GetName(kind)) as GameObject;

                tempObj = Instantiate(mg_ReinforcementItemCellPrefab, Vector3.zero, Quaternion.identity) as GameObject;

                break;
            default:
                return tempObj;

        }
        // Reparented into Grid, then scale and position are reset so the cell sits at the grid's
        // origin at unit scale, whatever transform the grid has.
        tempObj.transform.SetParent(Grid);
        tempObj.transform.localScale = Vector3.one;
        tempObj.transform.localPosition = Vector3.zero;

        return tempObj;
    }

    public void BeforeListClear()
    {
        // Clears both the previous-popup and previous-menu history lists together.
        mlst_BeforePopupInfo.Clear();
        mlst_BeforeMenu.Clear();
    }




    #region 아이템 판매

    public void SellItem(int vnum, int count, long slotKey, GameObject SendFuncObj = null, string Func = "")
    {
        // With no connection, a notice popup is shown and no request is sent.
        if(!NetworkMgr.IsConnected())
        {
            s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            
            return;
        }

        // A second sell request while one is pending is dropped without any message.
        if (mb_SellState == true)
            return;

        // Set before the coroutine starts, and cleared at the end of SendSellItems whether the
        // sale succeeds or fails.
        mb_SellState = true;

        StartCoroutine(SendSellItems(vnum, count, slotKey, SendFuncObj, Func));
    }

    private IEnumerator SendSellItems(int vnum,int count, long slotkey, GameObject SendFuncObj = null, string Func = "")
    {
        // Arguments go in the order slot key, vnum, count; on success the int result is the
        // player's new gold total.
        var response = NetConnectionExtension.SendOPREncrypted<int>(NetworkMgr.GameServer, "SellItem", slotkey, vnum, count);
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            int iOldGold = EpicTales.s_Instance.m_iGold;
            // The server's total replaces the local gold, and the difference is reported as sell
            // progress: going from 1000 to 1250 reports 250.
            EpicTales.s_Instance.m_iGold = response.Result;

            EpicTales.s_Instance.AchievementUpdate((short)AchievementKind.SellItem, EpicTales.s_Instance.m_iGold - iOldGold);

            // The optional callback is sent by method name only on success.
            if (SendFuncObj != null)
                SendFuncObj.SendMessage(Func);

            EpicTales.s_Instance.m_InfoNotifyData.setNotify();
        }
        else
        {
            // Two inventory return codes show their own notices, for equipment in a team and for
            // locked equipment; any other failure goes to the generic error handler and is logged.
            if (response.ReturnCode == (int)PacketRC.Inventory_SellEquipInTeam)     // 팀에 있는 장비
            {
                ShowPopup(POPUPNAME_E.NoticePopup);
                m_NoticePopup.Setting(Translation.GetStr(264));
            }
            else if (response.ReturnCode == (int)PacketRC.Inventory_SellLockedEquip)        // 보호된 장비
            {
                ShowPopup(POPUPNAME_E.NoticePopup);
                m_NoticePopup.Setting(Translation.GetStr(34));
            }
            else
            {
                NetworkMgr.Instance.ProcessError(response);
                DBG.Log(response.ReturnCode);
            }
        }
        // Reset on both paths, so the next SellItem call can send again.
        mb_SellState = false;
    }
    #endregion


    /// <summary>
    /// Builds a map of only the stats that are strictly above zero; zero or negative stats are left
    /// out. For example, HitPoint 100, Armor 0 and Dodge 5 give {HitPoint: 100, Dodge: 5}. Each key
    /// is added at most once, so Add never meets a duplicate.
    /// </summary>
    public Dictionary<eAbilityType, float> GetUseAbilityDic(ProtoAbility pa)
    {
        Dictionary<eAbilityType, float> dic = new Dictionary<eAbilityType, float>();
        if (pa.HitPoint > 0)
        {
            dic.Add(eAbilityType.HitPoint, pa.HitPoint);
        }
        if (pa.AttackDamage > 0)
        {
            dic.Add(eAbilityType.AttackDamage, pa.AttackDamage);
        }
        if (pa.AbilityPower > 0)
        {
            dic.Add(eAbilityType.AbilityPower, pa.AbilityPower);
        }
        if (pa.Armor > 0)
        {
            dic.Add(eAbilityType.Armor, pa.Armor);
        }
        if (pa.Resistance > 0)
        {
            dic.Add(eAbilityType.Resistance, pa.Resistance);
        }
        if (pa.HPRecovery > 0)
        {
            dic.Add(eAbilityType.HPRecovery, pa.HPRecovery);
        }
        if (pa.MPRecovery > 0)
        {
            dic.Add(eAbilityType.MPRecovery, pa.MPRecovery);
        }
        if (pa.CriticalChance > 0)
        {
            dic.Add(eAbilityType.CriticalChance, pa.CriticalChance);
        }
        if (pa.CriticalDamage > 0)
        {
            dic.Add(eAbilityType.CriticalDamage, pa.CriticalDamage);
        }
        if (pa.ArmorPenetration > 0)
        {
            dic.Add(eAbilityType.ArmorPenetration, pa.ArmorPenetration);
        }
        if (pa.ResistReduction > 0)
        {
            dic.Add(eAbilityType.ResistReduction, pa.ResistReduction);
        }
        if (pa.Dodge > 0)
        {
            dic.Add(eAbilityType.Dodge, pa.Dodge);
        }
        if (pa.HPSteal > 0)
        {
            dic.Add(eAbilityType.HPSteal, pa.HPSteal);
        }
        if (pa.HPGrow > 0)
        {
            dic.Add(eAbilityType.HPGrow, pa.HPGrow);
        }
        if (pa.Hit > 0)
        {
            dic.Add(eAbilityType.Hit, pa.Hit);
        }

        // Returns an empty dictionary when no stat is positive.
        return dic;
    }
}
