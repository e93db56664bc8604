/*
 * Shows the purchase-result popup for a banner package and plays an NPC dialogue over two cinema
 * backgrounds. SetBuyResult fills the message and activates the popup, and OnEnable turns both
 * backgrounds on. SetCinemaInFinish creates the NPC on its first call, shows the text and allows
 * one Click, which sends the NPC out. SetNpcFinish hides the NPC and disables the backgrounds.
 * SetCinemaOutFinish hides the popup and has BannerPopupMgr drop its front banner.
 * SetCinemaInFinish must run before Click or SetNpcFinish, because it is what creates npcObj.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerBuyPopup : MonoBehaviour
{
	public Text			buyText;
	public GameObject	npcTrans;
	public GameObject	textObj;

	public CinemaAnimation cinemaBg1;
	public CinemaAnimation cinemaBg2;

	private GameObject	npcObj;
	/// <summary>
	/// Is true only between SetCinemaInFinish and the first Click that follows it, so each dialogue
	/// can be dismissed once.
	/// </summary>
	bool		bClick = false;

	void Start()
	{
	}
	
	void Update()
	{
	}

	void OnEnable()
	{
		cinemaBg1.gameObject.SetActive( true );
		cinemaBg2.gameObject.SetActive( true );
	}

	public void SetBuyResult( ProtoADSList data )
	{
		// Special packs pick both the format string and the pack name by ADSUrl. An ADSUrl that
		// matches none of these leaves buyText as it was before.
		if( data.paramList.special )
		{
			if( data.ADSUrl == "StartPack" )
			{
				buyText.text = string.Format( Translation.GetStr( 10303 ), Translation.GetStr( 10283 ) );
			}
			else if( data.ADSUrl == "LevelPack" )
			{
				buyText.text = string.Format( Translation.GetStr( 10303 ), Translation.GetStr( 10284 ) );
			}
			else if( data.ADSUrl == "GrowthPack" )
			{
				buyText.text = string.Format( Translation.GetStr( 10303 ), Translation.GetStr( 10285 ) );
			}
			else if( data.ADSUrl == "SeedPack" )
			{
				buyText.text = string.Format( Translation.GetStr( 10301 ), Translation.GetStr( 10268 ) );
			}
			else if( data.ADSUrl == "Growth1thPack" )
			{
				buyText.text = string.Format( Translation.GetStr( 10302 ), Translation.GetStr( 10291 ) );
			}
			else if( data.ADSUrl == "Growth2thPack" )
			{
				buyText.text = string.Format( Translation.GetStr( 10302 ), Translation.GetStr( 10292 ) );
			}
		}
		else
		{
			buyText.text = string.Format( Translation.GetStr( 10303 ), data.Desc );
		}

		// The text stays hidden until SetCinemaInFinish shows it along with the NPC.
		textObj.SetActive( false );
		gameObject.SetActive( true );
	}

	public void Click()
	{
		if( !bClick )
			return;
		
		bClick = false;

		MoveAnimation animation = npcObj.GetComponent<MoveAnimation>();
		animation.SetDialogueData( eFromType.eLeft, false );
		textObj.SetActive( false );
	}

	public void SetCinemaInFinish()
	{
		if( npcObj == null )
		{
			// The format "{0:00}" pads 7 to "07", giving the prefab path "Prefabs/NPC/NPC07".
			string sIcon = string.Format( "NPC{0:00}", 7 );
			GameObject iconObj = BundleResources.Load( "Prefabs/NPC/" + sIcon ) as GameObject;
			if( iconObj != null )
			{
				GameObject npc = Object.Instantiate( iconObj.gameObject, new Vector3( 0, 10000, 0 ), Quaternion.identity ) as GameObject;
				npc.name = iconObj.name;
				
				MoveAnimation animation = npc.gameObject.AddComponent<MoveAnimation>();
				animation.SetDialogueData( eFromType.eLeft, true );

				npc.transform.SetParent( npcTrans.transform );
				npc.transform.localPosition = new Vector3( -10, 0, 0 );
				npc.transform.localScale = new Vector3( 2, 2, 2 );
				npc.transform.localRotation = Quaternion.Euler( 0, 180, 0 );

				// This runs after SetParent, so the new NPC's renderers are moved to the "Banner"
				// layer along with every other renderer under the popup.
				Renderer[] r = gameObject.GetComponentsInChildren<Renderer>();
				int layer = LayerMask.NameToLayer( "Banner" );
				for( int i = 0; i < r.Length; ++i)
				{
					if( r[i] == null )
						continue;

					r[i].gameObject.layer = layer;
				}

				// The NPC is cached, so later popups reuse it instead of loading the prefab again.
				npcObj = npc;
			}
		}

		npcObj.SetActive( true );
		textObj.SetActive( true );
		bClick = true;
	}

	public void SetCinemaOutFinish()
	{
		gameObject.SetActive( false );

		// OnHide removes the front banner and clears bUpdate, so on the next frame the manager
		// shows the next banner or closes itself.
		if( EpicTales.s_Instance.m_BannerPopupMgr != null )
			EpicTales.s_Instance.m_BannerPopupMgr.OnHide();
	}

	public void SetNpcFinish()
	{
		npcObj.SetActive( false );

		cinemaBg1.SetDisable();
		cinemaBg2.SetDisable();
	}
}
