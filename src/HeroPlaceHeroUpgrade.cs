/*
 * Holds a hero place menu manager reference and exposes an upgrade click handler.
 */
using UnityEngine;
using Locus.NetMessage;

public class HeroPlaceHeroUpgrade : MonoBehaviour
{
    public HeroPlaceMenuManager m_HeroPlaceMenuManager = null;

    public void ClickHeroUpgrade()
    {
    }
}
