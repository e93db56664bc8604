/*
 * One-shot level-up effect: Play starts the position animation, and LateUpdate destroys the object
 * once that animation reports it has stopped.
 */
using UnityEngine;

public class LevelUpCell : MonoBehaviour
{
    public PositionAnimation    m_PositionAni;
    public AlphaAnimation       m_AlphaAni;

    bool                        mb_Play     = false;
    
    public void Play()
    {
        m_PositionAni.Play();
        mb_Play     = true;
    }

    void LateUpdate()
    {
        // Before Play is called, the object stays alive whatever the animation state.
        if( !mb_Play )
            return;

        // Checked every frame after Play; the first frame the animation is not playing destroys
        // the whole GameObject.
        if( !m_PositionAni.mb_IsPlay )
        {
            DestroyObject( gameObject );
        }
    }
}
