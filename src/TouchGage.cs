/*
 * Drives one timed tap target: after PlayGage, a ring shrinks from full size to zero over the
 * given seconds, and a single tap succeeds only while the ring is at a quarter of its size or
 * smaller but not yet gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchGage : MonoBehaviour
{
    public GameObject magicCircle;
    public Image magicImg;
    public Sprite normalSpr;
    public Sprite failSpr;
    public Sprite successSpr;

    float fActTime;
    float fShowTime = 0.1f;

    bool bPlayGage = false;   //인게임 타이머는 멈춘 상태이므로 게이지 연출은 직접관리한다

    Vector3 originRing = new Vector3(1, 1, 1);

    bool isClick = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (bPlayGage == false)
            return;

        // Dividing by timeScale turns scaled frame time back into real time, so the ring keeps its
        // real length while the manager slows the game; at timeScale 0.1 a scaled delta of 0.01
        // still removes 0.1.
        fActTime -= Time.deltaTime / Time.timeScale;
        // With showTime 0.5 the scale reaches 0.25 after 0.375 seconds, which opens the success
        // window below.
        magicCircle.transform.localScale = originRing * (fActTime / fShowTime);

        if(magicCircle.transform.localScale.x <= 0f)
        {
            magicImg.sprite = failSpr;
            bPlayGage = false;
            magicCircle.transform.localScale *= 0f;
        }
        else if(magicCircle.transform.localScale.x <= 0.25f)
        {
            magicImg.sprite = successSpr;
        }
    }

    public void InitGage()
    {
        bPlayGage = false;
        isClick = false;
        magicCircle.transform.localScale *= 0f;
        magicImg.sprite = normalSpr;

        gameObject.SetActive(true);
    }

    public void PlayGage(float showTime)
    {
        fShowTime = showTime;
        fActTime = showTime;
        bPlayGage = true;
    }

    //---UI Event-----
    public void OnClick()
    {
        if (isClick) //연타 방지를 위함
            return;

        isClick = true;

        // A success stops the ring and reports to whichever manager exists; a tap at zero scale,
        // before PlayGage or after the ring ran out, counts as a fail.
        if(magicCircle.transform.localScale.x <= 0.25f && magicCircle.transform.localScale.x > 0f)
        {
            magicImg.sprite = successSpr;
            bPlayGage = false;
            magicCircle.transform.localScale *= 0f;

            if (TouchGageMgr.s_Instance != null)
                TouchGageMgr.s_Instance.SkillWeaken();

            if (TouchTestMgr.s_Instance != null)
                TouchTestMgr.s_Instance.SkillWeaken();
        }
        else
        {
            magicImg.sprite = failSpr;
            bPlayGage = false;
            magicCircle.transform.localScale *= 0f;
        }
    }
}
