/*
 * Holds the data for one selectable hero slot and draws it in a cell. A click on the cell goes to
 * the info's OnClick, which proposes the opposite selection to the clickAction delegate. The
 * delegate's bool reply decides whether mb_isSelect changes. The cell then sets its highlight to
 * match the info's state. Setting VisibleInfo goes through OnVisible, which redraws the cell or
 * shows the empty block when given null.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleSettingHeroInfo
{
	public int ml_id;
	public int HeroGrade;
	public BaseObj m_HeroElement;

	public bool mb_isSelect;
	public bool mb_Deactive;

	public eStageType showingStageType;

	public delegate bool onClickEvent ( BaseObj selectHero, bool isSelect );

	public onClickEvent clickAction;

	/// <summary>
	/// Returns false only when no delegate is set. When the delegate rejects the toggle, the result
	/// is still true, but the selection stays as it was.
	/// </summary>
	public bool OnClick()
	{
		if(clickAction != null)
		{
			bool isSelect = !mb_isSelect;

			if( clickAction(m_HeroElement, isSelect) )
				mb_isSelect = isSelect;

			return true;
		}
		return false;
	}
}

public class BattleSettingHeroCell : MonoBehaviour
{
	public Image mi_HeroIcon;

	public Image mi_Frame;
	public GameObject mg_SelectBG;

	protected BattleSettingHeroInfo visibleInfo;

	public Image classIcon;
	public Text gradeText;
	public GameObject emtpyBlock;

	public BattleSettingHeroInfo VisibleInfo
	{
		set { OnVisible( value ); }
		get { return visibleInfo; }
	}

	public AutoMakeSpriteNumber levelNumSprite;

	void Awake()
	{
	}

	public void Click()
	{
		if( visibleInfo == null )
			return;

		// A deactivated hero ignores clicks completely.
		if( visibleInfo.mb_Deactive )
			return;

		if( !visibleInfo.OnClick())
		{
			DBG.LogWarning( "not has onclick delegate" );
			return;
		}

		if( visibleInfo == null)
		{
			SelectCell( false );
		}
		else
		{	
			// The highlight follows mb_isSelect, which is unchanged if the delegate rejected the
			// toggle.
			SelectCell( visibleInfo.mb_isSelect);
		}
	}

	public void Reset()
	{
		// Redraws from the current info. This needs visibleInfo to be non-null, because
		// LayoutTexture reads it.
		LayoutTexture();
	}

	protected virtual void LayoutTexture()
	{
		// Only ids that IsHero accepts are drawn. Otherwise the cell keeps the sprites it showed
		// before.
		if (EpicTales.s_Instance.IsHero (visibleInfo.ml_id))
		{
			BaseObj heroObj = visibleInfo.m_HeroElement;

			mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon( heroObj.heroElement.heroIcon );

			int heroGrade = heroObj.m_iGrade;
			int heroUpgrade = heroObj.m_iUpgrade;

			mi_Frame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG( heroUpgrade );

			int heroLevel = heroObj.m_iHeroLevelValue;
			if( !NetworkMgr.IsConnected() )
				heroLevel = Random.Range( 1, 100 );

			levelNumSprite.SetSpriteNumber( heroLevel, false );
			
			gradeText.text = heroGrade.ToString();
			
			classIcon.sprite = EpicTales.s_Instance.getHeroClassIcon( heroObj.heroElement.heroClass );
		}
	}

	public void OnVisible( BattleSettingHeroInfo info )
	{
		// A null info shows the empty block and clears visibleInfo, but leaves the old sprites
		// underneath.
		if( info == null )	
		{
			emtpyBlock.SetActive(true);
			visibleInfo = null;
		}
		else
		{
			emtpyBlock.SetActive( false);
			visibleInfo = info;
			LayoutTexture();
			SelectCell( info.mb_isSelect);
		}
	}

	public void SelectCell( bool state )
	{
		mg_SelectBG.SetActive( state );

		// The state is written back, so the info always mirrors the cell's highlight.
		if( visibleInfo != null)
			visibleInfo.mb_isSelect = state;
	}
}
