using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a UI effect (hero summon, evolution, awakening, monster combination, soul stone
/// reinforce). SetShowEffDivisionIndex shows one variant of the effect (for the soul stone
/// effect 7 is success and 8 failure). SetTarget fills in the hero the effect presents and runs
/// it: when the effect time is over, the object named by SetSendMsg is sent its end message, the
/// screen input held during the effect is released and the effect removes itself.
/// </summary>
public class Animation_Play_Effect : MonoBehaviour
{
    /// <summary>The effect's variants, by division index.</summary>
    public GameObject[] m_DivisionEffects;
    public Text m_NameText;
    public Image m_GradeImage;
    public Text m_SoulStoneText;
    public Text m_TranscendenceStoneText;
    /// <summary>Length of the effect in real seconds.</summary>
    public float m_fPlayTime = 3f;

    private GameObject m_SendTarget;
    private string ms_SendFunc = string.Empty;
    private Coroutine m_Routine;

    /// <summary>Shows only variant index of the effect.</summary>
    public void SetShowEffDivisionIndex(int index)
    {
        if (m_DivisionEffects == null || index < 0 || index >= m_DivisionEffects.Length)
        {
            DBG.LogWarning("Animation_Play_Effect " + name + ": no division " + index);
            return;
        }
        for (int i = 0; i < m_DivisionEffects.Length; i++)
        {
            if (m_DivisionEffects[i] != null)
                m_DivisionEffects[i].SetActive(i == index);
        }
    }

    /// <summary>Object and method told when the effect ends (nothing when target is null or func empty).</summary>
    public void SetSendMsg(GameObject target, string func)
    {
        m_SendTarget = target;
        ms_SendFunc = func ?? string.Empty;
    }

    /// <summary>Presents hero heroVnum at grade with its stones, then runs the effect.</summary>
    public void SetTarget(int heroVnum, int grade, CharacterGetType_E type, int soulStone, int transcendenceStone)
    {
        HeroElement element = null;
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.m_protoDataMgr != null)
            EpicTales.s_Instance.m_protoDataMgr.heroElementDic.TryGetValue(heroVnum, out element);
        if (m_NameText != null && element != null)
            m_NameText.text = Translation.GetStr(element.heroNameID);
        if (m_GradeImage != null && EpicTales.s_Instance != null)
            m_GradeImage.sprite = EpicTales.s_Instance.getHeroGradeIcon(grade);
        if (m_SoulStoneText != null)
            m_SoulStoneText.text = soulStone.ToString("n0");
        if (m_TranscendenceStoneText != null)
            m_TranscendenceStoneText.text = transcendenceStone.ToString("n0");

        if (m_Routine != null)
            StopCoroutine(m_Routine);
        if (gameObject.activeInHierarchy)
            m_Routine = StartCoroutine(coPlay());
    }

    private IEnumerator coPlay()
    {
        float time = 0f;
        while (time < m_fPlayTime)
        {
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        m_Routine = null;
        EndEffect();
    }

    /// <summary>Ends the effect now (also the target of a tap on the effect).</summary>
    public void EndEffect()
    {
        if (m_Routine != null)
        {
            StopCoroutine(m_Routine);
            m_Routine = null;
        }
        if (m_SendTarget != null && !string.IsNullOrEmpty(ms_SendFunc))
            m_SendTarget.SendMessage(ms_SendFunc, null, SendMessageOptions.DontRequireReceiver);
        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.bNotClickEscape = false;
        if (EpicTales.s_Instance != null)
            EpicTales.s_Instance.bAchievementNotice = true;
        Destroy(gameObject);
    }
}
