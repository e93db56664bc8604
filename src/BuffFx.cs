/*
 * Gives a spawned buff or debuff particle effect its look and a short lifetime. BuffMgr
 * instantiates the prefab and at once calls one Set overload or a SetClear method, picked by the
 * attribute type. That call looks up the particle components, stores the manager and chooses a
 * start color and a texture. Update then counts the lifetime down. When it runs out, Update takes
 * the effect out of its manager's list and destroys the GameObject.
 */
using UnityEngine;

public class BuffFx : MonoBehaviour
{ 
    /// <summary>
    /// The order of these values must match the order of the textureKey array set in the Inspector,
    /// because each value is cast to int and used as an index into it.
    /// </summary>
    private enum TextureIndex {
        AttackInc,
        AttackDec,
        AbilityInc,
        AbilityDec,
        ArmorInc,
        ArmorDec,
        ResInc,
        ResDec,
        ClearBuff,
        ClearDebuff,
        ShieldBreak,
        Silence,
    };
    
	/// <summary>
	/// Lifetime in seconds, copied into playTime in Start; with the default 1 at 60 frames per
	/// second the effect lasts about 60 frames.
	/// </summary>
	public float duration = 1;
	private float playTime;

    /// <summary>
    /// Index 0 is the start color for buffs and for the clear-debuff effect; index 1 is for
    /// debuffs, silence and the clear-buff effect.
    /// </summary>
    Color[] colorKey = new Color[2]{new Color(0.23f,0.67f,0.0f,1.0f),
                                    new Color(0.71f,0.0f,0.0f,0.93f),};

    private ParticleSystem particle;
    private ParticleSystemRenderer particleRenderer;

    /// <summary>
    /// Needs at least as many entries as TextureIndex has values for every Set call to find its
    /// texture.
    /// </summary>
    public Texture[] textureKey;

    // self destory
    [HideInInspector]
    public BuffMgr parentMgr;
	// Use this for initialization
	void Start () {
		// Start only starts the countdown. The components may already have been found by a Set
		// call, because Set runs straight after Instantiate and before Start.
		playTime = duration;
        particle = transform.GetComponentInChildren<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		// A duration of zero or less ends the effect on its first Update.
		if(playTime>0)
		{
			playTime -= Time.deltaTime;
		}
		else
		{
            // Removing the entry first keeps BuffMgr.LateUpdate from moving a destroyed object.
            if (parentMgr != null)
            {
                parentMgr.Remove(this);
            }
			// DestroyObject is the older Unity name for Destroy; the object is gone at the end of
			// the frame.
			DestroyObject(gameObject);
        }
	}

    /// <summary>
    /// Each overload finds the components lazily, because it is called before Start has run. The
    /// attribute argument only chooses the overload; its value is not read.
    /// </summary>
    public void Set(iAttackCalculate attackAttr, bool isDebuff, BuffMgr mgr)
    {
        if(particle == null)
        {
            particle = transform.GetComponentInChildren<ParticleSystem>();
        }
        if(particleRenderer==null)
        {
            particleRenderer = transform.GetComponentInChildren<ParticleSystemRenderer>();
        }
        parentMgr = mgr;
        // isDebuff false gives colorKey[0] and the increase texture; true gives colorKey[1] and
        // the decrease texture.
        if (!isDebuff)
        {
            particle.startColor = colorKey[0];
            // Reading Renderer.material gives this renderer its own material instance, so the
            // texture change does not affect other effects made from the prefab.
            particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.AttackInc];
        }
        else
        {
            particle.startColor = colorKey[1];
            particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.AttackDec];
        }
    }

    public void Set(iAbilityCalculate abilityAttr, bool isDebuff, BuffMgr mgr)
    {
        if (particle == null)
        {
            particle = transform.GetComponentInChildren<ParticleSystem>();
        }

        if (particleRenderer == null)
        {
            particleRenderer = transform.GetComponentInChildren<ParticleSystemRenderer>();
        }

        parentMgr = mgr;
        if (!isDebuff)
        {
            particle.startColor = colorKey[0];
            particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.AbilityInc];
        }
        else
        {
            particle.startColor = colorKey[1];
            particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.AbilityDec];
        }
    }

    public void Set(iArmorCalculate armorAttr, bool isDebuff, BuffMgr mgr)
    {
        if (particle == null)
        {
            particle = transform.GetComponentInChildren<ParticleSystem>();
        }

        if (particleRenderer == null)
        {
            particleRenderer = transform.GetComponentInChildren<ParticleSystemRenderer>();
        }
        parentMgr = mgr;
        if (!isDebuff)
        {
            particle.startColor = colorKey[0];
            particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.ArmorInc];
        }
        else
        {
            particle.startColor = colorKey[1];
            particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.ArmorDec];
        }
    }

    public void Set(iResistCalculate armorAttr, bool isDebuff, BuffMgr mgr)
    {
        if (particle == null)
        {
            particle = transform.GetComponentInChildren<ParticleSystem>();
        }

        if (particleRenderer == null)
        {
            particleRenderer = transform.GetComponentInChildren<ParticleSystemRenderer>();
        }
        parentMgr = mgr;
        if (!isDebuff)
        {
            particle.startColor = colorKey[0];
            particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.ResInc];
        }
        else
        {
            particle.startColor = colorKey[1];
            particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.ResDec];
        }
    }
    /// <summary>
    /// The isDebuff argument is not read here, so this overload always gets colorKey[1] and the
    /// ResDec texture.
    /// </summary>
    public void Set(iResistReduction armorAttr, bool isDebuff, BuffMgr mgr)
    {
        if (particle == null)
        {
            particle = transform.GetComponentInChildren<ParticleSystem>();
        }

        if (particleRenderer == null)
        {
            particleRenderer = transform.GetComponentInChildren<ParticleSystemRenderer>();
        }
        parentMgr = mgr;
        
        particle.startColor = colorKey[1];
        particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.ResDec];
        
    }

    /// <summary>
    /// Both branches set the AttackInc texture, so isDebuff changes only the start color.
    /// </summary>
    public void Set(iSubAttackCalculate attackAttr, bool isDebuff, BuffMgr mgr)
    {
        if (particle == null)
        {
            particle = transform.GetComponentInChildren<ParticleSystem>();
        }
        if (particleRenderer == null)
        {
            particleRenderer = transform.GetComponentInChildren<ParticleSystemRenderer>();
        }

        parentMgr = mgr;
        if (!isDebuff)
        {
            particle.startColor = colorKey[0];
            particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.AttackInc];
        }
        else
        {
            particle.startColor = colorKey[1];
            particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.AttackInc];
        }
    }
    
    /// <summary>
    /// Silence has no isDebuff flag and always uses colorKey[1].
    /// </summary>
    public void Set(SilenceAttr attr, BuffMgr mgr)
    {
        if (particle == null)
        {
            particle = transform.GetComponentInChildren<ParticleSystem>();
        }

        if (particleRenderer == null)
        {
            particleRenderer = transform.GetComponentInChildren<ParticleSystemRenderer>();
        }

        parentMgr = mgr;
        particle.startColor = colorKey[1];
        particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.Silence];
    }

    /// <summary>
    /// Used by BuffMgr.ClearAttr(true); it takes colorKey[0] with the ClearDebuff texture.
    /// </summary>
    public void SetClearDeBuff( BuffMgr mgr)
    {
        if (particle == null)
        {
            particle = transform.GetComponentInChildren<ParticleSystem>();
        }

        if (particleRenderer == null)
        {
            particleRenderer = transform.GetComponentInChildren<ParticleSystemRenderer>();
        }

        parentMgr = mgr;
        particle.startColor = colorKey[0];
        particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.ClearDebuff];
    }

    /// <summary>
    /// Used by BuffMgr.ClearAttr(false); it takes colorKey[1] with the ClearBuff texture.
    /// </summary>
    public void SetClearBuff( BuffMgr mgr)
    {
        if (particle == null)
        {
            particle = transform.GetComponentInChildren<ParticleSystem>();
        }

        if (particleRenderer == null)
        {
            particleRenderer = transform.GetComponentInChildren<ParticleSystemRenderer>();
        }

        parentMgr = mgr;
        particle.startColor = colorKey[1];
        particleRenderer.material.mainTexture = textureKey[(int)TextureIndex.ClearBuff];
    }
}
