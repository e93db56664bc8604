/*
 * Shows a queue of ad and package banners one at a time, with adsDataList[0] always as the current
 * one. SetAdsList copies the incoming list and displays its first entry at once. OnDailyHide and
 * OnHide remove the front entry and clear bUpdate. The next Update then either displays the new
 * front or, once the queue is empty, clears EpicTales.isBannerOpen and deactivates the object.
 * RefreshBuyBtn sets whether the buy button is visible from the player's purchase state, and
 * OnClickBanner runs the same kind of checks before it calls BuyPackage. BannerBuyPopup reports
 * the purchase result for the current entry when RefreshBuyBtn is passed true.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class BannerPopupMgr : MonoBehaviour
{
	public Image		mi_adsImg;
	public GameObject	DailyHideBtn;
	public GameObject	BuyBtn;
	public BannerBuyPopup	BannerBuyPopup;

	/// <summary>
	/// This is the queue of banners still to show. Every method here reads index 0, so it must not
	/// be empty while a banner is on screen.
	/// </summary>
	List<ProtoADSList>	adsDataList = new List<ProtoADSList>();

	/// <summary>
	/// True means the current front entry is already displayed. False asks Update to show the next
	/// entry on the following frame.
	/// </summary>
	bool bUpdate = false;

	
	void Start()
	{
	}
	
	void Update()
	{
		// Update does its work only once after each removal. It sets bUpdate first, so a displayed
		// banner is not reloaded every frame.
		if( bUpdate )
			return;

		if( adsDataList.Count == 0 )
		{
			bUpdate = true;
			EpicTales.s_Instance.isBannerOpen = false;
			gameObject.SetActive( false );
			return;
		}


		bUpdate = true;
		adsView();
	}

	public void SetAdsList( List<ProtoADSList> dataList, bool bDailyBtn = true )
	{
		DailyHideBtn.SetActive( bDailyBtn );
		EpicTales.s_Instance.isBannerOpen = true;

		adsDataList.Clear();
		// The list is copied, so removing shown entries never changes the caller's list.
		adsDataList = new List<ProtoADSList>( dataList );

		// bUpdate is set because the banner is displayed directly here, and Update must not
		// display it a second time.
		bUpdate = true;
		adsView();
		gameObject.SetActive( true );
	}

	public void adsView()
	{
		RefreshBuyBtn();

		string fileType = ".jpg";
		switch( Translation.s_Instance.m_LocalizationType )
		{

			case eLocalizationType.KOREAN_0:
				fileType = "_kr.jpg";
				break;
		}


		string sPath;

		//시스템 팩키지인경우 bundle에서 불러온다.
		if( adsDataList[0].ADSUrl == "LevelPack" )
		{
			mi_adsImg.sprite = BundleResources.Load<Sprite>( "Texture/UI/PackageUI/LevelPack" );
		}
		else if( adsDataList[0].ADSUrl == "GrowthPack" )
		{
			mi_adsImg.sprite = BundleResources.Load<Sprite>( "Texture/UI/PackageUI/GrowthPack" );
		}
		else if( adsDataList[0].ADSUrl == "StartPack" )
		{
			mi_adsImg.sprite = BundleResources.Load<Sprite>( "Texture/UI/PackageUI/StartPack" );
		}
		else if( adsDataList[0].ADSUrl == "SeedPack" )
		{
			mi_adsImg.sprite = BundleResources.Load<Sprite>( "Texture/UI/PackageUI/SeedPack" );
		}
		else if( adsDataList[0].ADSUrl == "Growth1thPack" )
		{
			mi_adsImg.sprite = BundleResources.Load<Sprite>( "Texture/UI/PackageUI/Growth1thPack" );
		}
		else if( adsDataList[0].ADSUrl == "Growth2thPack" )
		{
			mi_adsImg.sprite = BundleResources.Load<Sprite>( "Texture/UI/PackageUI/Growth2thPack" );
		}

		else
		{
			// A non-empty Desc marks a package. For example, ImgName "a.jpg" with an empty Desc is
			// read from persistantPath + "/ads/a.jpg". If the file is missing, the previous sprite
			// stays in place.
			sPath = "/ads/";
			if( !string.IsNullOrEmpty( adsDataList[0].Desc ) )
				sPath = "/package/";
			
			if( System.IO.File.Exists( RootSingleTone.s_Instance.persistantPath + sPath + adsDataList[0].ImgName ) )
			{
				byte[] imageBytes = System.IO.File.ReadAllBytes( RootSingleTone.s_Instance.persistantPath + sPath + adsDataList[0].ImgName );
				Texture2D tex = new Texture2D( 1024, 1024, TextureFormat.ARGB32, false );
				// LoadImage resizes the texture to the image's own size, which is why the rect
				// reads tex.width and tex.height after loading instead of using 1024.
				tex.LoadImage( imageBytes );

				Rect rect = new Rect( 0, 0, tex.width, tex.height );
				mi_adsImg.sprite = Sprite.Create( tex, rect, new Vector2( 0, 0 ), 0.01f );
			}
		}
	}

	public void OnDailyHide()
	{
		// The hide lasts until 23:59:59 local time today. At 14:20, for example, that is today at
		// 23:59:59, or 14:59:59 when the test-build branch below applies.
		DateTime date = new DateTime( System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 23, 59, 59 );

		//test일때 테스트하기 쉽게 1시간 뒤로 변경.
		if( NetworkMgr.GetBuildType() < 0 )
		{
			date = new DateTime( System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, 59, 59 );
		}

		string endTime = date.ToString();

		// The key suffix is the banner's index in the global ad list, found by ImgName. Only the
		// first match is stored.
		for( int i = 0; i < RootSingleTone.s_Instance.adsList.Count; ++i )
		{
			if( RootSingleTone.s_Instance.adsList[i].ImgName == adsDataList[0].ImgName )
			{
				PlayerPrefs.SetString( "Banner"+i, endTime );
				break;
			}
		}

		for( int i = 0; i < RootSingleTone.s_Instance.packageList.Count; ++i )
		{
			if( RootSingleTone.s_Instance.packageList[i].ImgName == adsDataList[0].ImgName )
			{
				PlayerPrefsMgr.SaveValue( "BannerPackage"+i, endTime );
				break;
			}
		}

		// Of the special packs, only these four get a fixed key by name in addition to the index
		// keys above.
		if( adsDataList[0].ADSUrl == "GrowthPack" )
		{
			PlayerPrefsMgr.SaveValue( "BannerGrowthPack", endTime );
		}

		if( adsDataList[0].ADSUrl == "StartPack" )
		{
			PlayerPrefsMgr.SaveValue( "BannerStartPack", endTime );
		}

		if( adsDataList[0].ADSUrl == "Growth1thPack" )
		{
			PlayerPrefsMgr.SaveValue( "BannerGrowth1thPack", endTime );
		}

		if( adsDataList[0].ADSUrl == "Growth2thPack" )
		{
			PlayerPrefsMgr.SaveValue( "BannerGrowth2thPack", endTime );
		}
		
		// Removing the front entry and clearing bUpdate makes the next Update show the following
		// banner, or close the manager if none is left.
		adsDataList.RemoveAt( 0 );

		bUpdate = false;
	}

	public void OnHide()
	{
		adsDataList.RemoveAt( 0 );

		bUpdate = false;
	}

	public void RefreshBuyBtn( bool bBuy = false )
	{
		// Passing true also opens the buy-result popup for the current banner.
		if( bBuy )
		{
			BannerBuyPopup.SetBuyResult( adsDataList[0] );
		}

		// An entry with no product id never shows a buy button.
		if( string.IsNullOrEmpty( adsDataList[0].paramList.product ) )
		{
			BuyBtn.SetActive( false );
		}
		else
		{
			BuyBtn.SetActive( true );

			if( adsDataList[0].paramList.special )
			{
				if( adsDataList[0].ADSUrl == "StartPack" )
				{
					if( EpicTales.s_Instance.m_PackageShop.StartPackBuy )
						BuyBtn.SetActive( false );
				}
				else if( adsDataList[0].ADSUrl == "LevelPack" )
				{
					// The level pack is offered only from lord level 20, at most once per ten
					// levels, and for at most 8 steps. For example, at level 35 the limit is 35 /
					// 10 = 3, so the button shows only while LevelPackBuyStep is 0 to 2.
					if( EpicTales.s_Instance.m_iLordLevel < 20 || EpicTales.s_Instance.m_PackageShop.LevelPackBuyStep >= EpicTales.s_Instance.m_iLordLevel / 10 || EpicTales.s_Instance.m_PackageShop.LevelPackBuyStep >= 8 )
						BuyBtn.SetActive( false );
				}
				else if( adsDataList[0].ADSUrl == "GrowthPack" )
				{
					if( EpicTales.s_Instance.m_PackageShop.GrowthPackBuyCount >= 3 )
						BuyBtn.SetActive( false );
				}
				else if( adsDataList[0].ADSUrl == "SeedPack" )
				{
					if( EpicTales.s_Instance.m_PackageShop.SeedPackDay > 0 )
						BuyBtn.SetActive( false );
				}
				else if( adsDataList[0].ADSUrl == "Growth1thPack" )
				{
					if( EpicTales.s_Instance.m_PackageShop.Growth1thPackBuy )
						BuyBtn.SetActive( false );
				}
				else if( adsDataList[0].ADSUrl == "Growth2thPack" )
				{
					if( EpicTales.s_Instance.m_PackageShop.Growth2thPackBuy )
						BuyBtn.SetActive( false );
				}
			}

			//일반패키지는 마지막 TIME을 검사한다.
			else
			{
				if( RootSingleTone.s_Instance != null )
				{
					// The package entry is found by matching its No with the banner's ADSNo. Only
					// the first match is checked.
					List<ProtoPackageList> originalList = new List<ProtoPackageList>( RootSingleTone.s_Instance.packageList );
					for( int i = 0; i < originalList.Count; ++i )
					{
						ProtoPackageList data = originalList[i];
						if( data.No == adsDataList[0].ADSNo )
						{
							if( UIManager.s_Instance.IsPackageBuyPeriod( data ) <= 0 )
								BuyBtn.SetActive( false );

							if( data.BuyCount > 0 )
							{
								// PackBuyCountList is indexed by No - 1, so package numbers start
								// at 1. A BuyCount of 0 means there is no purchase limit. With a
								// BuyCount of 2, the button hides after the second purchase.
								if( EpicTales.s_Instance.m_PackageShop.PackBuyCountList[ data.No - 1 ] >= data.BuyCount )
								{
									BuyBtn.SetActive( false );
								}
							}
							break;
						}
					}
				}
			}
		}
	}

	public void OnClickBanner()
	{
		// paramList.product must parse as an int, and int.Parse throws if it does not. The value
		// is later cast to byte as the package index.
		int iStartIndex = int.Parse( adsDataList[0].paramList.product );

		// Each special pack repeats its availability check at click time. If the pack is no longer
		// available, the button is hidden and nothing is bought.
		if( adsDataList[0].paramList.special )
		{
			if( adsDataList[0].ADSUrl == "StartPack" )
			{
				if( !EpicTales.s_Instance.m_PackageShop.StartPackBuy )
				{
					EpicTales.s_Instance.BuyPackage( PackageType.Special, (byte)iStartIndex );
				}
				else
				{
					BuyBtn.SetActive( false );
				}
			}
			else if( adsDataList[0].ADSUrl == "LevelPack" )
			{
				// The purchase goes ahead only when the lord level is at least 20 and
				// LevelPackBuyStep is below level / 10.
				if( EpicTales.s_Instance.m_iLordLevel >= 20  && EpicTales.s_Instance.m_PackageShop.LevelPackBuyStep < EpicTales.s_Instance.m_iLordLevel / 10 )
				{
					EpicTales.s_Instance.BuyPackage( PackageType.Special, (byte)iStartIndex );
				}
				else
				{
					BuyBtn.SetActive( false );
				}
			}
			else if( adsDataList[0].ADSUrl == "GrowthPack" )
			{
				if( EpicTales.s_Instance.m_PackageShop.GrowthPackBuyCount < 3 )
				{
					EpicTales.s_Instance.BuyPackage( PackageType.Special, (byte)iStartIndex );
				}
				else
				{
					BuyBtn.SetActive( false );
				}
			}
			else if( adsDataList[0].ADSUrl == "SeedPack" )
			{
				if( EpicTales.s_Instance.m_PackageShop.SeedPackDay > 0 )
				{
					BuyBtn.SetActive( false );
				}
				else
				{
					EpicTales.s_Instance.BuyPackage( PackageType.Special, (byte)iStartIndex );
				}
			}
			else if( adsDataList[0].ADSUrl == "Growth1thPack" )
			{
				if( !EpicTales.s_Instance.m_PackageShop.Growth1thPackBuy )
				{
					EpicTales.s_Instance.BuyPackage( PackageType.Special, (byte)iStartIndex );
				}
				else
				{
					BuyBtn.SetActive( false );
				}
			}
			else if( adsDataList[0].ADSUrl == "Growth2thPack" )
			{
				if( !EpicTales.s_Instance.m_PackageShop.Growth2thPackBuy )
				{
					EpicTales.s_Instance.BuyPackage( PackageType.Special, (byte)iStartIndex );
				}
				else
				{
					BuyBtn.SetActive( false );
				}
			}
		}

		//일반패키지는 마지막 TIME을 검사한다.
		else
		{
			if( RootSingleTone.s_Instance != null )
			{
				// The purchase stops at the first matching package if it is outside its sale
				// period or its buy limit is reached. Otherwise the package is bought as
				// PackageType.Package.
				List<ProtoPackageList> originalList = new List<ProtoPackageList>( RootSingleTone.s_Instance.packageList );
				for( int i = 0; i < originalList.Count; ++i )
				{
					ProtoPackageList data = originalList[i];
					if( data.No == adsDataList[0].ADSNo )
					{
						if( UIManager.s_Instance.IsPackageBuyPeriod( data ) <= 0 )
						{
							BuyBtn.SetActive( false );
							break;
						}

						if( data.BuyCount > 0 )
						{
							if( EpicTales.s_Instance.m_PackageShop.PackBuyCountList[ data.No - 1 ] >= data.BuyCount )
							{
								BuyBtn.SetActive( false );
								break;
							}
						}

						EpicTales.s_Instance.BuyPackage( PackageType.Package, (byte)iStartIndex );
						break;
					}
				}
			}
		}
		
	}
}
