/*
 * Shows the Image on this object at full alpha for m_Time seconds, optionally blinking it until
 * the final m_delayTime seconds, then fades it linearly to zero. Each enable restarts the
 * countdown through Excute. Update counts down either in game time or, with useRealTime set, in
 * elapsed TimeManager.realtimeSinceStartup seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaxFinalAnimation : MonoBehaviour
{
    public float m_Time;
    public float m_delayTime;

    public bool m_bTwinkling;
    public float m_twinklingTime;
    float m_fTwinklingTime = 0.1f;

    public bool useRealTime = false;

    float m_fActTime;
    float m_fStart;
    float m_fEnd;

    Image m_Sprite;

    float lastRealTime;

    
	// Use this for initialization

    void OnEnable()
    {
        Excute();
    }

	public void Excute () 
    {
        Init();

        m_Sprite = gameObject.GetComponent<Image>();

        m_Sprite.color = new Color(m_Sprite.color.r, m_Sprite.color.g, m_Sprite.color.b, 1f);
        
        m_fActTime = m_Time;
        m_fTwinklingTime = m_twinklingTime;
	}

    public void Init()
    {
        lastRealTime = TimeManager.realtimeSinceStartup;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (m_fActTime > 0)
        {
            if (useRealTime)
            {
                m_fActTime -= TimeManager.realtimeSinceStartup - lastRealTime;
                m_fTwinklingTime -= TimeManager.realtimeSinceStartup - lastRealTime;
            }
            else
            {
                m_fActTime -= Time.deltaTime;
                m_fTwinklingTime  -=Time.deltaTime;
            }
            // Updated every frame in either mode, so turning useRealTime on later does not
            // subtract the whole time since Init.
            lastRealTime = TimeManager.realtimeSinceStartup;
            float a = 1;

            if (m_fActTime > m_delayTime)
            {
                if (m_bTwinkling)
                {
                    // Each blink period runs the angle from 180 down to 0 degrees, so alpha goes
                    // from 0 up to 1 at the halfway point and back to 0.
                    a = Mathf.Sin(Mathf.Lerp(180f, 0f, 1 - (m_fTwinklingTime / m_twinklingTime)) * Mathf.Deg2Rad);
                    m_Sprite.color = new Color(m_Sprite.color.r, m_Sprite.color.g, m_Sprite.color.b, a);
                    if (m_fTwinklingTime <= 0)
                    {
                        // The blink timer restarts once it runs out, so blinking repeats until the
                        // fade phase begins.
                        m_fTwinklingTime = m_twinklingTime;
                    }
                }
            }
            else
            {
                // Example: with m_Time 3 and m_delayTime 1, when 0.5 is left the alpha is 0.5 / 1
                // = 0.5.
                a = Mathf.Lerp(1f, 0f, 1 - (m_fActTime / m_delayTime));
                m_Sprite.color = new Color(m_Sprite.color.r, m_Sprite.color.g, m_Sprite.color.b, a);

                // Once the countdown reaches zero, alpha is pinned to 0 and Update stops changing
                // it until the next enable.
                if (m_fActTime <= 0)
                {
                    m_Sprite.color = new Color(m_Sprite.color.r, m_Sprite.color.g, m_Sprite.color.b, 0);
                }
            }
        }
	}
}
