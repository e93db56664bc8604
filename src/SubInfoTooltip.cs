/*
 * Shows one item, currency, soul stone or hero tooltip at a time and places it beside a target
 * rect. ToolTipWindowMgr is a lazily created singleton holding the current SubInfoTooltip, set
 * either by InitTooltip on an existing tooltip or by GetInstanceToolTip cloning the prefab. Each
 * info method switches currentPhase to the matching SubInfoDetail panel, which also updates
 * bgRect, and then fills that panel. LayoutCalculate sizes from that bgRect, so content should be
 * set before layout, and Show and Close only toggle visibility.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolTipWindowMgr
{
	private static ToolTipWindowMgr instance;
	
	
	public SubInfoTooltip toolTip;
	
	public static ToolTipWindowMgr getInstance
	{
		get
		{
			if(instance == null)
			{
				instance = new ToolTipWindowMgr();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Unlike getInstance, this returns null instead of creating the manager, so it stays null
	/// until something has called getInstance.
	/// </summary>
	public static SubInfoTooltip getToolTip
	{
		get
		{
			if(instance != null)
				return instance.toolTip;
			return null;
		}
	}
	
	/// <summary>
	/// Requires the manager to exist already, since instance is dereferenced directly; each call
	/// clones a fresh tooltip and makes it the stored one.
	/// </summary>
	public static SubInfoTooltip GetInstanceToolTip(Transform parentTransform)
	{		
		// Instantiate tooltip prefab
		GameObject toolTipObj = EpicTales.s_Instance.ItemInfo;
		GameObject clone = GameObject.Instantiate(toolTipObj, Vector3.zero, Quaternion.identity) as GameObject;
		
		// Get Component & Setup
		instance.toolTip = clone.GetComponent<SubInfoTooltip>();

		// Scale is reset to one after reparenting so the clone keeps its prefab size under a
		// scaled parent.
		instance.toolTip.transform.SetParent(parentTransform);
		instance.toolTip.transform.localScale = Vector3.one;
		// Return
		return instance.toolTip;
	}	
}

public class SubInfoTooltip : MonoBehaviour
{
	ToolTipButton.ToolTipAnchor anchorType;
	
	RectTransform bgRect;
	
	public SubInfoDetail NormalItemTooltip;
	public SubInfoDetail RewardItemTooltip;
	public SubInfoDetail RewardSoulStoneTooltip;
	public SubInfoDetail CommonHeroTooltip;
    public SubInfoDetail StageMonsterTooltip;
    public SubInfoDetail ArenaHeroTooltip;
    public SubInfoDetail RandomSoulStoneTooltip;
	
	SubInfoDetail _currentPhase;	
	/// <summary>
	/// Setter hides the previous panel, shows the new one and caches its background RectTransform
	/// for LayoutCalculate; the assigned value must not be null.
	/// </summary>
	SubInfoDetail currentPhase
	{
		set
		{
			if(_currentPhase != null)
				_currentPhase.gameObject.SetActive(false);
			value.gameObject.SetActive(true);
			_currentPhase = value;
			
			bgRect = currentPhase.bgRect.GetComponent<RectTransform>();
		}
		get
		{
			return _currentPhase;			
		}
	}
			
	/// <summary>
	/// Hides the listed panels and then selects NormalItemTooltip, so bgRect is set before any
	/// layout call.
	/// </summary>
	private void Awake()
	{
		NormalItemTooltip.gameObject.SetActive(false);
		RewardItemTooltip.gameObject.SetActive(false);
		RewardSoulStoneTooltip.gameObject.SetActive(false);
		CommonHeroTooltip.gameObject.SetActive(false);
        StageMonsterTooltip.gameObject.SetActive(false);
        ArenaHeroTooltip.gameObject.SetActive(false);
		currentPhase = NormalItemTooltip;		
	}
	
	public void NormalItemInfo(eItemKind itemKind, int iValue)
	{
		// Amounts of zero or below are ignored, leaving the current panel and its content as they
		// were; the null checks below behave the same way.
		if(0 >= iValue)
			return;
		currentPhase = NormalItemTooltip;
		currentPhase.RewardGoodsInfo(itemKind, iValue);
	}
	
	public void RewardItemInfo(ItemElement itemElement)
	{
		if(itemElement == null)
			return;
		currentPhase = RewardItemTooltip;
		currentPhase.RewardItemInfo(itemElement);
	}
	
	public void RewardRandomSoulStoneInfo(ItemElement itemElement)
	{
		if(itemElement == null)
			return;
		currentPhase = RandomSoulStoneTooltip;
		currentPhase.RandomSoulStoneInfo(itemElement);
	}
	
	public void RewardSoulStoneInfo(SoulStoneElement soulStoneElement, int grade)
	{
		if(soulStoneElement == null)
			return;
		
		currentPhase = RewardSoulStoneTooltip;
		currentPhase.RewardSoulStoneInfo(soulStoneElement, grade);

	}
	
	public void CommonHeroInfo(HeroElement heroElement)
	{
		if(heroElement == null)
			return;
		
		currentPhase = CommonHeroTooltip;
		currentPhase.RewardHeroInfo(heroElement);

	}

    public void StageMonsterInfo(HeroElement heroElement)
    {
        if (heroElement == null)
            return;

        currentPhase = StageMonsterTooltip;
        currentPhase.StageMonsterInfo(heroElement);

    }

	public void ArenaHeroInfo(ArenaSystem.ArenaHero heroElement)
	{
		if(heroElement == null)
			return;
		
		currentPhase = ArenaHeroTooltip;
		currentPhase.ArenaHeroInfo(heroElement);
	}
	
	/// <summary>
	/// Registers this existing tooltip as the manager's tooltip and hides it until Show is called.
	/// </summary>
	public void InitTooltip()
	{
		ToolTipWindowMgr.getInstance.toolTip = this;
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// RectTransform of this tooltip, fetched on first use and then cached.
	/// </summary>
	private RectTransform _toolTipRectTrans;
	RectTransform toolTipRectTrans
	{
		get
		{
			if (_toolTipRectTrans == null)
			{
				_toolTipRectTrans = this.GetComponent<RectTransform>();				
			}	
			return _toolTipRectTrans;
		}
	}	
	
	/// <summary>
	/// First moves the tooltip's pivot onto the target's world position, then shifts it in local
	/// space by half its own size and half the target's so the two sit corner to corner, pulled 20
	/// units back toward the target and then moved by offsetVector. Sizes come from sizeDelta,
	/// which equals the real size only for non-stretched anchors. For TopLeft with a 300x200
	/// tooltip, a 100x50 target and zero offset, x grows by 150 - 50 - 20 = 80 and y by 100 + 25 -
	/// 20 = 105. Any other anchor value leaves the tooltip at the target's position.
	/// </summary>
	public void LayoutCalculate(ToolTipButton.ToolTipAnchor anchorType, RectTransform calcPosition, Vector2 offsetVector)
	{
		toolTipRectTrans.position = calcPosition.position;

		float width = bgRect.sizeDelta.x ;
		float height = bgRect.sizeDelta.y;
		
		float thisWidth = calcPosition.sizeDelta.x;
		float thisHeight = calcPosition.sizeDelta.y;
		
		float spaceBetween = 20;
	
		if (anchorType == ToolTipButton.ToolTipAnchor.TopLeft) // TopLeft
		{
            toolTipRectTrans.localPosition = new Vector3 (
                toolTipRectTrans.localPosition.x + width / 2 - thisWidth / 2 + offsetVector.x - spaceBetween, 
                toolTipRectTrans.localPosition.y + height/2 + thisHeight/2 + offsetVector.y - spaceBetween, 
                toolTipRectTrans.localPosition.z);
		}
		else if (anchorType == ToolTipButton.ToolTipAnchor.TopRight) // TopRight
		{
			toolTipRectTrans.localPosition = new Vector3 (
				toolTipRectTrans.localPosition.x - width/2 + thisWidth/2 + offsetVector.x + spaceBetween, 
				toolTipRectTrans.localPosition.y + height/2 + thisHeight/2 + offsetVector.y - spaceBetween, 
				toolTipRectTrans.localPosition.z);
		}
        else if (anchorType == ToolTipButton.ToolTipAnchor.BottomLeft) // Bottom Left
        {
            toolTipRectTrans.localPosition = new Vector3 (
                toolTipRectTrans.localPosition.x + width / 2 - thisWidth / 2 + offsetVector.x - spaceBetween, 
                toolTipRectTrans.localPosition.y - height/2 - thisHeight/2 + offsetVector.y + spaceBetween, 
                toolTipRectTrans.localPosition.z);
        }
        else if (anchorType == ToolTipButton.ToolTipAnchor.BottomRight) // Bottom Right
        {
            toolTipRectTrans.localPosition = new Vector3 (
                toolTipRectTrans.localPosition.x - width/2 + thisWidth/2 + offsetVector.x + spaceBetween, 
                toolTipRectTrans.localPosition.y - height/2 - thisHeight/2 + offsetVector.y + spaceBetween, 
                toolTipRectTrans.localPosition.z);

        }
	}
	
	public void Show()
	{
		
		this.gameObject.SetActive(true);
	}
	
	public void Close()
	{
		this.gameObject.SetActive(false);
	}
}
