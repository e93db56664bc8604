/*
 * Plays an afterimage trail of an item's icon at a target. ShowAfterImage looks up the icon by
 * Vnum and starts coAterImage, which cycles a fixed pool of Image objects for 90% of the given
 * time. AllHide stops the coroutine by name and hides the whole pool.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MaterialAffterImage : MonoBehaviour {

    public GameObject[] mg_AfterImages;

    Transform mt_Target;
    ItemElement m_ItemElement;
    Sprite m_Sp;
    float mf_Time;

    public void ShowAfterImage(Transform Target, int Vnum, float Time)
    {
        mt_Target = Target;
        m_ItemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[Vnum];
        m_Sp = EpicTales.s_Instance.getItemIcon(m_ItemElement.ItemIcon);
        mf_Time = Time * 0.9f;

        // Started by name so AllHide can stop it with StopCoroutine using the same string.
        StartCoroutine("coAterImage");
    }

    IEnumerator coAterImage()
    {
        Image m_Image;
        bool Loop = true;
        float Frame = 0;
        float Start = Time.time;

        while (Loop)
        {
            // Each inactive image is placed at the target's current local position and activated,
            // followed by a wait of 5% of mf_Time. Active images whose alpha has reached 0 are
            // deactivated for reuse. Example: a Time of 1 gives an mf_Time of 0.9 and a 0.045 s
            // gap.
            for (int i = 0; i < mg_AfterImages.Length; i++)
            {
                m_Image = mg_AfterImages[i].GetComponent<Image>();

                if (!mg_AfterImages[i].activeSelf)
                {
                    m_Image.sprite = m_Sp;
                    mg_AfterImages[i].transform.localPosition = mt_Target.localPosition;
                    mg_AfterImages[i].SetActive(true);
                    yield return new WaitForSeconds((mf_Time) * 0.05f);
                }else{
                    if (m_Image.color.a <= 0.0f)
                    {
                        mg_AfterImages[i].SetActive(false);
                    }
                }
            }

            // Frame is the time elapsed since the trail began, including the waits inside the pass.
            yield return null;
            Frame = Time.time - Start;
            // The end time is checked only after a full pass, so the trail can run slightly past
            // mf_Time.
            if (mf_Time <= Frame) Loop = false;
        }
    }
    
    public void AllHide()
    {
        StopCoroutine("coAterImage");
        for (int i = 0; i < mg_AfterImages.Length; i++)
        {
            mg_AfterImages[i].SetActive(false);
        }
    }
}
