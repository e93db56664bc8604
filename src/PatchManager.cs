/*
 * Runs the startup sequence on the logo scene. It fetches and decrypts a version file, decides
 * whether this client may go on, and stores the URLs the file lists in RootSingleTone's static
 * fields. It then runs the asset patch, the intro movie download, and the package list and image
 * download, before handing control to LogoSceneManager.NextProcess. Each step is a coroutine that
 * starts the next one on success, in the order version, patch, movie, packages. A client matched
 * by the version file's build_rv goes straight from the patch to NextStep. Most failures show
 * EpicTales' warning popup, wait on a RootSingleTone flag, then restart the failed step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using SimpleJson;

/// <summary>
/// Unity component whose Start kicks off the whole chain; every later step is reached only through
/// the coroutine that finished before it.
/// </summary>
public class PatchManager : MonoBehaviour {
	
	private void Start()
	{
		// A build type whose enum value is zero or more turns debug logging off, and a negative
		// one turns it on, before any step logs anything.
		if((int)NetworkMgr.GetBuildType() >= 0) {
			DBG.bDebugEnable = false;
		}
		else {
			DBG.bDebugEnable = true;
		}
		VersionCheck();
	}

	/// <summary>
	/// Sets the status text, hides the progress bar and starts the version coroutine, which defers
	/// the request by one frame.
	/// </summary>
	void VersionCheck()
	{
		LogoSceneManager.s_Instance.SettingStateText(Translation.GetStr(384));//버젼 확인중
		LogoSceneManager.s_Instance.m_UIProgressBar.gameObject.SetActive(false);

		StartCoroutine(coVersionCheck());
	}

	void PatchDown()
	{
		LogoSceneManager.s_Instance.SettingStateText(Translation.GetStr(385));//패치 확인중
		StartCoroutine(coPatchDown());
	}
	/// <summary>
	/// The movie is fetched only when bundle patching is enabled and full.mp4 is not already in the
	/// persistent folder. Every other case goes straight on to the package step, so an existing
	/// file is never downloaded again.
	/// </summary>
	void MovieDown()
	{
		if(BundleResources.PatchEnabled) {
			if(!File.Exists(RootSingleTone.s_Instance.persistantPath + "/full.mp4")) {
				LogoSceneManager.s_Instance.SettingStateText(Translation.GetStr(386));//동영상 다운로드중
				LogoSceneManager.s_Instance.SettingLoading(0, string.Empty);
				LogoSceneManager.s_Instance.m_UIProgressBar.gameObject.SetActive(true);
				StartCoroutine(coMovieDown());
			}
			else {
				PackageDown();
			}
		}
		else {
			PackageDown();
		}
	}

	/// <summary>
	/// Hides the progress bar and starts the ads list download, which ends in the package step once
	/// every listed image is on disk.
	/// </summary>
	void AdsDown()
	{
		LogoSceneManager.s_Instance.m_UIProgressBar.gameObject.SetActive(false);
		StartCoroutine(coAdsDown());
	}

	void PackageDown()
	{
		LogoSceneManager.s_Instance.m_UIProgressBar.gameObject.SetActive(false);
		StartCoroutine(coPackageDown());
	}
	/// <summary>
	/// Builds the version file URL by filling the market type and build type names into the path.
	/// The editor always uses the first fixed host. A player build picks one of two hosts depending
	/// on whether the build type is Live.
	/// </summary>
	string versionLocation {
		get {
			string scriptMarket = string.Empty;
			string scriptCLanguage = string.Empty;

			eMarketType mark = NetworkMgr.GetMarketType();
			eBuildType build = NetworkMgr.GetBuildType();

			scriptMarket = mark.ToString();
			scriptCLanguage = build.ToString();
			string url = "http://203.0.113.10:27777/version/WeAreHeros_{0}_{1}.ver";
			if(!Application.isEditor) {
				if(build == eBuildType.Live) {
					url = "http://version.herogame.example:27777/version/WeAreHeros_{0}_{1}.ver";
				}
				else {
					url = "http://qa.herogame.example:27777/version/WeAreHeros_{0}_{1}.ver";
				}
			}
			url = string.Format(url, scriptMarket, scriptCLanguage);
			// The setting HERO_SERVER_HOST ("host" or "host:port"), when set, replaces the fixed host
			// (and port); the path stays.
			string host = System.Environment.GetEnvironmentVariable("HERO_SERVER_HOST");
			// A value with a colon after its first character is split at the last colon: the
			// digits after it become the port and the rest becomes the host. A value with no colon
			// changes only the host. The path and the placeholders already filled in are kept.
			if(!string.IsNullOrEmpty(host)) {
				System.UriBuilder uri = new System.UriBuilder(url);
				int colon = host.LastIndexOf(':');
				if(colon > 0) {
					uri.Port = int.Parse(host.Substring(colon + 1));
					host = host.Substring(0, colon);
				}
				uri.Host = host;
				url = uri.Uri.AbsoluteUri;
			}
			return url;
		}
	}

	/// <summary>
	/// Fallback store link opened when the version file gives no marketLink or an empty one;
	/// markets not listed use the default branch.
	/// </summary>
	string defaultMarketLink {
		get {
			eMarketType mark = NetworkMgr.GetMarketType();
			switch(mark) {
				case eMarketType.PlayStore:
					return "market://details?id=com.example.herogame";
				case eMarketType.AppStore:
					return "https://itunes.apple.com/app/id0000000000";
				case eMarketType.Editor:
				default:
					return "http://market.android.com/details?id=com.example.herogame";
			}
		}
	}

	/// <summary>
	/// Shows the popup for the given state and sets bPatchTry true, then yields each frame. The
	/// wait ends only once bPatchTry is cleared from outside this class or the singleton is
	/// destroyed. With bRetry set, the whole version check starts over afterwards.
	/// </summary>
	IEnumerator CoShowError(ConnectWarningState_E state, bool bRetry)
	{
		EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
		EpicTales.s_Instance.warningPopup.Setting(state);
		RootSingleTone.s_Instance.bPatchTry = true;
		while(RootSingleTone.s_Instance != null && RootSingleTone.s_Instance.bPatchTry) {
			yield return null;
		}
		if(bRetry) {
			StartCoroutine (CoGetVersion());
		}
	}

	/// <summary>
	/// Packs a dotted version into one integer as major*10000 + minor*100 + patch, so "1.2.3" gives
	/// 10203. A missing or non-numeric part stops the sum where it failed: "1.2" gives 10200, and a
	/// bad major gives 0.
	/// </summary>
	int GetBuildInt(string buildVer)
	{
		string[] verArr = buildVer.Split ('.');
		int buildInt = 0;
		try {
			buildInt += System.Convert.ToInt32 (verArr [0]) * 10000;
			buildInt += System.Convert.ToInt32 (verArr [1]) * 100;
			buildInt += System.Convert.ToInt32 (verArr [2]) * 1;
		} catch {
			DBG.Log ("Version Parsing Error. buildVer : " + buildVer + " buildInt : " + buildInt);
		}
		return buildInt;
	}

	/// <summary>
	/// Downloads and decrypts the version file, and applies the version rule. It then copies the
	/// file's URLs into RootSingleTone and, when all of that succeeds, moves on to PatchDown.
	/// </summary>
	IEnumerator CoGetVersion()
	{
		JsonObject versionJsonObj = null;

		// The random query value makes each request URL differ, so a cached copy of the version
		// file is not reused.
		using(WWW www = new WWW(versionLocation + "?t=" + Random.value)) {
			yield return www;
			// A network error shows the ConnectFail popup and ends here, with no wait and no retry
			// from this coroutine.
			if(www.error != null) {
				DBG.LogWarning("Version Faild : " + www.error.ToString());
				//실패 팝업
				EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
				EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.ConnectFail);
				yield break;
			} else {
				bool bError = false;
				// Any exception from decryption or JSON parsing sets bError, which leads to the
				// VersionFileError popup and a fresh version check.
				try {
					string encrypted = www.text;
					DBG.Log("str : " + AES.Decrypt(encrypted,"VERSION_FILE_KEY"));
					versionJsonObj = SimpleJson.SimpleJson.DeserializeObject(AES.Decrypt(www.text, "VERSION_FILE_KEY")) as JsonObject;
				}
				catch {
					DBG.LogWarning ("Decryption Faild");
					bError = true;
				}

				if(bError) {
					yield return StartCoroutine (CoShowError (ConnectWarningState_E.VersionFileError, true));
					yield break;
				}
			}
		}

		// Reset on every pass, so a retry after a failure does not keep a review flag from an
		// earlier run.
		NetworkMgr.isReviewVer = false;
		int iSvrVer = 0;
		int iCliVer = GetBuildInt (NetworkMgr.buildVer);

		if(versionJsonObj.ContainsKey("build")) {
			iSvrVer = GetBuildInt(versionJsonObj["build"].ToString());
		}

		// The client passes when its version string equals build. If it equals build_rv instead,
		// it runs in review mode. Otherwise the packed numbers decide: with client "1.0.5"
		// (10005), a server build of "1.0.4" (10004) gives VersionIsNotReady, while "1.1.0"
		// (10100) gives VersionIsLow.
		if(!versionJsonObj.ContainsKey("build") || versionJsonObj["build"].ToString() != NetworkMgr.buildVer) {
			//심사버전이 있는가?
			if(versionJsonObj.ContainsKey("build_rv") && versionJsonObj["build_rv"].ToString() == NetworkMgr.buildVer) {
				NetworkMgr.isReviewVer = true;
			}
			else {
				//심사아님 : 클라이언트 버전이 낮다면 마켓연결
				if(iSvrVer < iCliVer) {
					yield return StartCoroutine (CoShowError(ConnectWarningState_E.VersionIsNotReady, false));
					yield break;
				}

				DBG.LogWarning ("client version mismatch ");

				// After the VersionIsLow popup is released, the store page is opened and the
				// version check runs again, so the client keeps looping here until its version is
				// accepted.
				yield return StartCoroutine (CoShowError(ConnectWarningState_E.VersionIsLow, false));

				string link = string.Empty;
				
				if(versionJsonObj.ContainsKey("marketLink")) {
					link = versionJsonObj["marketLink"].ToString();
				}
				
				if(string.IsNullOrEmpty(link)) {
					link = defaultMarketLink;
				}

				Application.OpenURL(link);

				StartCoroutine (CoGetVersion());
				yield break;
			}
		}

		// Review mode reads the _rv keys and normal mode the plain ones. A missing patch key is
		// fatal and retried, while a missing server list key leaves the stored server URLs
		// untouched.
		string serverListURL = string.Empty;
		if(NetworkMgr.isReviewVer) {
			if(!versionJsonObj.ContainsKey ("patch_rv")) {
				DBG.LogWarning("patch version faild");
				yield return StartCoroutine (CoShowError(ConnectWarningState_E.VersionFileError, true));
				yield break;
			}
			RootSingleTone.PatchPath = versionJsonObj ["patch_rv"].ToString ();

			if(versionJsonObj.ContainsKey("serverList_rv")) {
				serverListURL = versionJsonObj["serverList_rv"].ToString();
			}
			
		}
		else {
			if(!versionJsonObj.ContainsKey ("patch")) {
				DBG.LogWarning("patch version faild");
				yield return StartCoroutine (CoShowError(ConnectWarningState_E.VersionFileError, true));
				yield break;
			}
			RootSingleTone.PatchPath = versionJsonObj ["patch"].ToString ();

			if(versionJsonObj.ContainsKey("serverList")) {
				serverListURL = versionJsonObj["serverList"].ToString();
			}
		}

		if(!string.IsNullOrEmpty(serverListURL)) {
			// The maintenance URL replaces the server list URL's last path segment:
			// "root/dir/list" becomes "root/dir/maintenanceInfo".
			int lastIndex = serverListURL.LastIndexOf("/");
			string maintenanceURL = serverListURL.Substring(0, lastIndex) + "/maintenanceInfo";

			RootSingleTone.ReceiveServerList = serverListURL;
			RootSingleTone.ReceiveMaintenance = maintenanceURL;
		}


		//ADS URL
		if(versionJsonObj.ContainsKey ("ads"))
		{
			RootSingleTone.ReceiveADSList = versionJsonObj["ads"].ToString();
		}


		// The event, package, board, event page and help URLs start from fixed defaults and are
		// replaced only when the matching key is present. The ads, movie and payment URLs keep
		// whatever value they already had when their key is missing.
		RootSingleTone.URLWebViewLink = "http://203.0.113.10:27777/event/eventLink.txt";
		if(versionJsonObj.ContainsKey ("event"))
		{
			RootSingleTone.URLWebViewLink = versionJsonObj["event"].ToString();
		}


		//패키지 URL
		RootSingleTone.URLJsonPackageList =  "http://203.0.113.10:27777/package/";
		if(versionJsonObj.ContainsKey ("pkg"))
		{
			RootSingleTone.URLJsonPackageList = versionJsonObj["pkg"].ToString();
		}


		//인트로 동영상 주소
		if(versionJsonObj.ContainsKey ("movie"))
		{
			RootSingleTone.MoviePath = versionJsonObj["movie"].ToString();
		}

		//결제 주소
		if(NetworkMgr.isReviewVer) {
			if(versionJsonObj.ContainsKey ("payment_rv"))
			{
				RootSingleTone.PaymentValidateURL = versionJsonObj["payment_rv"].ToString();
			}
			if(versionJsonObj.ContainsKey ("boardUrl_rv")) {
				RootSingleTone.BoardURL = versionJsonObj ["boardUrl_rv"].ToString ();
			}
			else {
				RootSingleTone.BoardURL = "http://qa.herogame.example:17107";
			}
		}
		else {
			if(versionJsonObj.ContainsKey ("payment"))
			{
				RootSingleTone.PaymentValidateURL = versionJsonObj["payment"].ToString();
			}
			if(versionJsonObj.ContainsKey ("boardUrl")) {
				RootSingleTone.BoardURL = versionJsonObj ["boardUrl"].ToString ();
			}
			else {
				RootSingleTone.BoardURL = "http://203.0.113.10:38080";
			}
		}

		if(versionJsonObj.ContainsKey ("eventUrl")) {
			RootSingleTone.EventURL = versionJsonObj ["eventUrl"].ToString ();
		} else {
			RootSingleTone.EventURL = "http://cdn.herogame.example/herogame/news/index_game.html";
		}

		if(versionJsonObj.ContainsKey ("helpUrl")) {
			RootSingleTone.HelpURL = versionJsonObj ["helpUrl"].ToString ();
		} else {
			RootSingleTone.HelpURL = "http://cdn.herogame.example/herogame/news/faq.html";
		}

		// Records when the version check passed; coPatchDown refreshes this time after a patch
		// that actually downloaded.
		RootSingleTone.s_Instance.fVersionCheckTime = TimeManager.realtimeSinceStartup;
		PatchDown ();
	}

	/// <summary>
	/// Waits one frame before the first version request.
	/// </summary>
	IEnumerator coVersionCheck()
	{
		yield return null;
		StartCoroutine (CoGetVersion ());
	}

	/// <summary>
	/// Downloads the intro movie, polling every frame and updating the progress bar.
	/// </summary>
	IEnumerator coMovieDown()
	{
		WWW www = new WWW(RootSingleTone.MoviePath);
		// Stall timer: each rise in progress pushes the deadline 15 seconds ahead. The check only
		// warns and never cancels the download.
		float endTime = TimeManager.realtimeSinceStartup + 15.0f;
		//다운로드 타임을 확인위한 체크값
		float oldProgress = www.progress;
		while(!www.isDone) {
			if(!string.IsNullOrEmpty(www.error)) { break; }
			if(www.progress > oldProgress) {
				endTime = TimeManager.realtimeSinceStartup + 15.0f;
				oldProgress = www.progress;
			}
			//타임아웃이 있는경우 이벤트 발생
			if(TimeManager.realtimeSinceStartup > endTime) {
				// Calls OnTimeoutDownloadMovie on this object to show the PatchWarning popup. The
				// deadline is then reset so the popup comes back at most once per 15 seconds of no
				// progress.
				SendMessage("OnTimeoutDownloadMovie", www);
				//처리하는동안 중복되어 들어가는것을 방지하기위해 미리 체크시간을 세팅합니다
				endTime = TimeManager.realtimeSinceStartup + 15.0f;
			}
			LogoSceneManager.s_Instance.SettingLoading(www.progress);
			yield return null;
		}
		// On success the bytes are written under the fixed name full.mp4, which is the name
		// MovieDown tests for. Any stall popup is hidden and the package step starts.
		if(string.IsNullOrEmpty(www.error)) {
			//체크 종료
			//서버와 동일한 이름으로 강제기록
			EpicTales.s_Instance.warningPopup.gameObject.SetActive(false);
			File.WriteAllBytes(RootSingleTone.s_Instance.persistantPath + "/full.mp4", www.bytes);

			LogoSceneManager.s_Instance.SettingLoading(1);
			yield return null;
			PackageDown();
		}
		else {
			DBG.Log ("Movie Download Fail.");
			//실패 팝업
			EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
			EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.MovieError);
			//주의! 나가게 되면 팝업스크립트가 삭제되면서 코루틴이 멈추므로 bAction이 염두에 뒤도록한다
			RootSingleTone.s_Instance.bConnectTry = true;
			while(RootSingleTone.s_Instance != null && RootSingleTone.s_Instance.bConnectTry) {
				yield return null;
			}
			//bAction값에 따라서 다시 시도하거나 종료함
			if(RootSingleTone.s_Instance != null) {
				StartCoroutine(coMovieDown());
			}
		}

	}
	
	/// <summary>
	/// Picks the ads list file for the current language, defaulting to the Korean name for other
	/// languages; review mode always uses the review list.
	/// </summary>
	IEnumerator coAdsDown()
	{	
		string jsonName = "ads_kr.json";
		switch (Translation.s_Instance.m_LocalizationType) {
		case eLocalizationType.KOREAN_0:
			jsonName = "ads_kr.json";
			break;
		case eLocalizationType.JAPANESE_JP_2:
			jsonName = "ads_jp.json";
			break;
		case eLocalizationType.ENGLISH_1:
			jsonName = "ads_en.json";
			break;
		default:
			break;
		}


		if(NetworkMgr.isReviewVer) {
			jsonName = "ads_review.json";
		}

		//ADS LIST 다운로드
		DBG.Log("ADS URL : " + RootSingleTone.ReceiveADSList + jsonName);
		WWW www =  new WWW(RootSingleTone.ReceiveADSList + jsonName);
		yield return www;
		if(string.IsNullOrEmpty(www.error))
		{
			// A response that does not parse ends the coroutine with the ConnectFail popup,
			// without the wait-and-retry loop used for network errors.
			SimpleJSON.JSONNode requestResult = SimpleJSON.JSON.Parse(www.text);
			
			if (requestResult == null) {
				DBG.LogError("ADSLIST_NO_RESPONSE");
				EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(false);
				//실패 팝업
				EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
				EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.ConnectFail);
				yield break;
			}

			DirectoryInfo dir = new DirectoryInfo(RootSingleTone.s_Instance.persistantPath + "/ads");
			if(!dir.Exists)
			{
				dir.Create();
			}

			// Holds names of .jpg files already in the ads folder that may be deleted. It is
			// filled only when the build stored under the AdsImg pref differs from the current
			// build. On first run the pref is set and nothing is deleted.
			List<string> imgNameList = new List<string>();

			//삭제리스트 저장
			if(PlayerPrefs.HasKey ("AdsImg")) {
				string imgName = PlayerPrefs.GetString("AdsImg");

				if(imgName != NetworkMgr.buildVer) {
					string[] filePath = Directory.GetFiles(RootSingleTone.s_Instance.persistantPath + "/ads/","*.jpg");
					
					for(int i = 0; i < filePath.Length; ++i) 
					{
						string[] str = filePath[i].Split('/');
						string name = str[str.Length-1];
						imgNameList.Add(name);
					}
				}
			}
			else {
				PlayerPrefs.SetString("AdsImg",NetworkMgr.buildVer);
			}

			// Every entry whose image name passes IsPlainFileName is struck off the delete list,
			// keeping that file on disk. An entry with no param object is then still left out of
			// adsList.
			for(int i = 0; i < requestResult.Count; ++i)
			{
				SimpleJSON.JSONNode jsonObj = requestResult[i];

				if(jsonObj == null) { continue; }

				ProtoADSList protoADS = new ProtoADSList();
				
				protoADS.ADSNo = int.Parse(jsonObj["no"]);
				protoADS.ADSUrl = jsonObj["url"];
				
				string[] str = protoADS.ADSUrl.Split('/');
				
				protoADS.ImgName = str[str.Length-1];

				// The name comes from the last URL segment and is used as a local file name, so
				// names with directory parts, empty names and dot names are skipped.
				if(!IsPlainFileName(protoADS.ImgName)) { continue; }


				if(imgNameList.Count > 0 && imgNameList.Contains (protoADS.ImgName)) {
					imgNameList.Remove (protoADS.ImgName);
				}

				SimpleJSON.JSONNode jsonParam = jsonObj["param"];
				
				if(jsonParam == null) { continue; }

				protoADS.paramList.link = int.Parse(jsonParam["link"]);
				protoADS.paramList.type = int.Parse(jsonParam["type"]);

				RootSingleTone.s_Instance.adsList.Add(protoADS);
			}

			//패치해야할 데이터 리스트
			if(imgNameList.Count > 0) {
				for(int j = 0; j < imgNameList.Count; ++j) {
					File.Delete(RootSingleTone.s_Instance.persistantPath + "/ads/" + imgNameList[j]);
				}
			}

			// Downloads any listed image not yet on disk; that coroutine then moves on to
			// PackageDown.
			StartCoroutine(CoLoadImage());
		}
		else {
			DBG.LogError("ADS WWW Error : " + www.error + " URL : " + RootSingleTone.ReceiveADSList + jsonName);
			DBG.Log ("Ads Download Fail.");
			//실패 팝업
			EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
			EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.MovieError);
			//주의! 나가게 되면 팝업스크립트가 삭제되면서 코루틴이 멈추므로 bAction이 염두에 뒤도록한다
			RootSingleTone.s_Instance.bConnectTry = true;
			while(RootSingleTone.s_Instance != null && RootSingleTone.s_Instance.bConnectTry) {
				yield return null;
			}
			//bAction값에 따라서 다시 시도하거나 종료함
			if(RootSingleTone.s_Instance != null) {
				StartCoroutine(coAdsDown());
			}
		}
	}


	/// <summary>
	/// Same flow as the ads list but for purchase packages: a language-based list file, pref-driven
	/// cleanup of stale images in the package folder, then the package image download.
	/// </summary>
	IEnumerator coPackageDown()
	{	
		//언어
		string jsonName = "package_kr.json";

		switch(Translation.s_Instance.m_LocalizationType)
		{
		case eLocalizationType.KOREAN_0:
			jsonName = "package_kr.json";
			break;
			
		case eLocalizationType.JAPANESE_JP_2:
			jsonName = "package_jp.json";
			break;
			
		case eLocalizationType.ENGLISH_1:
			jsonName = "package_en.json";
			break;
		}

		//심사버전이면
		if(NetworkMgr.isReviewVer) {
			jsonName = "package_review.json";
		}

		//Package LIST 다운로드
		WWW www =  new WWW(RootSingleTone.URLJsonPackageList + jsonName);
		yield return www;
		if(string.IsNullOrEmpty(www.error))
		{
			SimpleJSON.JSONNode requestResult = SimpleJSON.JSON.Parse(www.text);
			
			if (requestResult == null) {
				DBG.LogError("PACKAGELIST_NO_RESPONSE");
				EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(false);
				//실패 팝업
				EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
				EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.ConnectFail);
				yield break;
			}

			DirectoryInfo dir = new DirectoryInfo(RootSingleTone.s_Instance.persistantPath + "/package");
			if(!dir.Exists)
			{
				dir.Create();
			}

			List<string> imgNameList = new List<string>();
			//삭제리스트 저장
			if(PlayerPrefs.HasKey ("PackageImg")) {
				string imgName = PlayerPrefs.GetString("PackageImg");
					
				if(imgName != NetworkMgr.buildVer) {
					// Stale images are collected only when the PackageImg pref differs from the
					// current build, the same rule used for ads.
					string[] filePath = Directory.GetFiles(RootSingleTone.s_Instance.persistantPath + "/package/","*.jpg");
					
					for(int i = 0; i < filePath.Length; ++i) 
					{
						string[] str = filePath[i].Split('/');
						string name = str[str.Length-1];
						imgNameList.Add(name);
					}
				}
			}
			else {
				PlayerPrefs.SetString("PackageImg",NetworkMgr.buildVer);
			}



			// Each entry is parsed into a ProtoPackageList. Entries whose image name is not a
			// plain file name are skipped before they can keep or add a file.
			for(int i = 0; i < requestResult.Count; ++i)
			{
				SimpleJSON.JSONNode jsonObj = requestResult[i];
				
				if(jsonObj == null) { continue; }

				ProtoPackageList protoPackage = new ProtoPackageList();

				protoPackage.No	= int.Parse(jsonObj["no"]);
				protoPackage.CntIdx = int.Parse(jsonObj["cntIDx"]);
				
				protoPackage.Url = jsonObj["url"];
				protoPackage.BuyCount = int.Parse(jsonObj["buycount"]);
				protoPackage.Trophy = int.Parse(jsonObj["trophy"]);
				protoPackage.Desc = jsonObj["desc"];
				protoPackage.EndTime = jsonObj["endtime"];
				
				string[] str = protoPackage.Url.Split('/');
				
				protoPackage.ImgName = str[str.Length-1];

				if(!IsPlainFileName(protoPackage.ImgName)) { continue; }
				

				if(imgNameList.Count > 0 && imgNameList.Contains (protoPackage.ImgName)) {
					imgNameList.Remove (protoPackage.ImgName);
				}
				
				RootSingleTone.s_Instance.packageList.Add(protoPackage);
			}

			//패치해야할 데이터 리스트
			if(imgNameList.Count > 0) {
				for(int j = 0; j < imgNameList.Count; ++j) {
					File.Delete(RootSingleTone.s_Instance.persistantPath + "/package/" + imgNameList[j]);
				}
			}


			// false selects the package branch, which ends in NextStep instead of PackageDown.
			StartCoroutine(CoLoadImage(false));
		}
		else {
			DBG.LogError("PACKAGE WWW Error : " + www.error + " URL : " + RootSingleTone.URLJsonPackageList + jsonName);
			DBG.Log ("Package Download Fail.");
			//실패 팝업
			EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
			EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.MovieError);
			//주의! 나가게 되면 팝업스크립트가 삭제되면서 코루틴이 멈추므로 bAction이 염두에 뒤도록한다
			RootSingleTone.s_Instance.bConnectTry = true;
			while(RootSingleTone.s_Instance != null && RootSingleTone.s_Instance.bConnectTry) {
				yield return null;
			}
			//bAction값에 따라서 다시 시도하거나 종료함
			if(RootSingleTone.s_Instance != null) {
				StartCoroutine(coPackageDown());
			}
		}
	}

	/// <summary>
	/// Downloads, one at a time, each listed image missing from its folder, writing it under its
	/// ImgName. A failure waits on bConnectTry and restarts this coroutine from the start. Images
	/// saved earlier then pass the File.Exists check, so only the rest are fetched again.
	/// </summary>
	IEnumerator CoLoadImage(bool bAds = true)
	{
		if(bAds) {
			for(int i = 0; i < RootSingleTone.s_Instance.adsList.Count; ++i)
			{
				ProtoADSList adsList = RootSingleTone.s_Instance.adsList[i];
				
				if(!File.Exists(RootSingleTone.s_Instance.persistantPath + "/ads/" + adsList.ImgName))
				{
					LogoSceneManager.s_Instance.SettingStateText(Translation.GetStr(386));//동영상 다운로드중
					LogoSceneManager.s_Instance.SettingLoading(0, string.Empty);
					LogoSceneManager.s_Instance.m_UIProgressBar.gameObject.SetActive(true);
					
					WWW imgwww = new WWW(adsList.ADSUrl);
					
					while(!imgwww.isDone) 
					{
						LogoSceneManager.s_Instance.SettingLoading(imgwww.progress);
						yield return null;
					}
					
					if(string.IsNullOrEmpty(imgwww.error)) 
					{
						LogoSceneManager.s_Instance.SettingLoading(1);
						
						File.WriteAllBytes(RootSingleTone.s_Instance.persistantPath + "/ads/" + adsList.ImgName, imgwww.bytes);
						yield return null;
						
					}
					else 
					{
						DBG.Log ("Ads Image Download Fail.");
						//실패 팝업
						EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
						EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.MovieError);
						//주의! 나가게 되면 팝업스크립트가 삭제되면서 코루틴이 멈추므로 bAction이 염두에 뒤도록한다
						RootSingleTone.s_Instance.bConnectTry = true;
						while(RootSingleTone.s_Instance != null && RootSingleTone.s_Instance.bConnectTry) {
							yield return null;
						}
						//bAction값에 따라서 다시 시도하거나 종료함
						if(RootSingleTone.s_Instance != null) {
							StartCoroutine(CoLoadImage());
						}
						yield break;
					}
				}
			}
			// Reached only after every ads image exists locally; continues with the package list.
			PackageDown();
			
		}
		else 
		{
			for(int i = 0; i < RootSingleTone.s_Instance.packageList.Count; ++i)
			{
				ProtoPackageList packageList = RootSingleTone.s_Instance.packageList[i];
				
				if(!File.Exists(RootSingleTone.s_Instance.persistantPath + "/package/" + packageList.ImgName))
				{
					LogoSceneManager.s_Instance.SettingStateText(Translation.GetStr(386));//동영상 다운로드중
					LogoSceneManager.s_Instance.SettingLoading(0, string.Empty);
					LogoSceneManager.s_Instance.m_UIProgressBar.gameObject.SetActive(true);
					
					WWW imgwww = new WWW(packageList.Url);
					
					while(!imgwww.isDone) 
					{
						LogoSceneManager.s_Instance.SettingLoading(imgwww.progress);
						yield return null;
					}
					
					if(string.IsNullOrEmpty(imgwww.error)) 
					{
						LogoSceneManager.s_Instance.SettingLoading(1);
						
						File.WriteAllBytes(RootSingleTone.s_Instance.persistantPath + "/package/" + packageList.ImgName, imgwww.bytes);
						yield return null;
						
					}
					else 
					{
						DBG.Log ("Package Image Download Fail.");
						//실패 팝업
						EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
						EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.MovieError);
						//주의! 나가게 되면 팝업스크립트가 삭제되면서 코루틴이 멈추므로 bAction이 염두에 뒤도록한다
						RootSingleTone.s_Instance.bConnectTry = true;
						while(RootSingleTone.s_Instance != null && RootSingleTone.s_Instance.bConnectTry) {
							yield return null;
						}
						//bAction값에 따라서 다시 시도하거나 종료함
						if(RootSingleTone.s_Instance != null) {
							StartCoroutine(CoLoadImage(false));
						}
						yield break;
					}
				}
			}

			// Reached only after every package image exists locally; hands over to the next scene
			// step.
			NextStep();
		}
	}


	/// <summary>
	/// Target of the SendMessage call in coMovieDown's stall check; the download object is passed
	/// along but not used by the popup.
	/// </summary>
	void OnTimeoutDownloadMovie(WWW www)
	{
		DBG.Log ("OnTimeoutDownloadMovie.");
		StartCoroutine(coPopupWarning(www));
	}

	IEnumerator coPopupWarning(WWW www)
	{
		EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
		EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.PatchWarning);
		yield break;
	}

	/// <summary>
	/// Runs the asset bundle patch from the stored PatchPath. The argument is passed to
	/// InitializePatch; a retry after a Wi-Fi error passes RootSingleTone's bWifiMode instead.
	/// </summary>
	IEnumerator coPatchDown(bool forceWifi = true)
	{
		// Cache limit of 800 MiB, which is 838,860,800 bytes.
		Caching.maximumAvailableDiskSpace = 1024 * 1024 * 800;
		BundleResources.PatchProgress patch = BundleResources.InitializePatch(RootSingleTone.PatchPath, forceWifi);
		yield return null;
		bool bDownloading = false;
		// Polls every frame until the patch reports Done. bDownloading remembers whether the last
		// frame polled was downloading, which decides the final status display below.
		while(patch.ProgressCode != BundleResources.PatchProgressCode.Done) {
			if(patch.isDownloading) {
				bDownloading = true;
				LogoSceneManager.s_Instance.SettingStateText(Translation.GetStr(387));//패치 다운중
				LogoSceneManager.s_Instance.m_UIProgressBar.gameObject.SetActive(true);
				LogoSceneManager.s_Instance.SettingLoading(patch.PerFileProgress, patch.ProgressCounter);
			}
			else {
				bDownloading = false;
				
				string progress = string.Empty;
				if(!string.IsNullOrEmpty(patch.ProgressCounter)) {
					progress = string.Format("({0})",patch.ProgressCounter);
				}
				
				LogoSceneManager.s_Instance.m_UIProgressBar.gameObject.SetActive(false);
				
				LogoSceneManager.s_Instance.SettingStateText(string.Format("{0}{1}",Translation.GetStr(385),progress));//패치 확인중
			}
			yield return null;
		}

		if(patch.Aborted) {
			// The number shown to the user is the error enum value plus 300, so an error with
			// value 2 is shown as "(CODE : 302)".
			int code = (int)patch.ErrorCode+300;
			//패치가 아니라 와이파이 다운로드 에러인경우
			if(patch.ErrorCode == BundleResources.PatchErrorCode.WifiConnectionFaild) {
				EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
				EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.WifiConnectionFaild) ;
				RootSingleTone.s_Instance.bPatchTry = true;
				while(RootSingleTone.s_Instance != null && RootSingleTone.s_Instance.bPatchTry) {
					yield return null;
				}
				if(RootSingleTone.s_Instance != null) {
					StartCoroutine(coPatchDown(RootSingleTone.s_Instance.bWifiMode));
				}								
			}			
			else {
				BundleResources.PatchErrorCode error = patch.ErrorCode;
				string errorString = patch.ErrorString;

				ConnectWarningState_E warningState = ConnectWarningState_E.PatchError;
				if(patch.ErrorCode == BundleResources.PatchErrorCode.NotEnoughSpace) {
					warningState = ConnectWarningState_E.PatchNotEnoughSpace;
				}

				EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
				EpicTales.s_Instance.warningPopup.Setting(warningState, "(CODE : " + code + ")");
				RootSingleTone.s_Instance.bPatchTry = true;
				while(RootSingleTone.s_Instance != null && RootSingleTone.s_Instance.bPatchTry) {
					yield return null;
				}
				if(RootSingleTone.s_Instance != null) {
					StartCoroutine(coPatchDown(forceWifi));
				}	
			}
		}
		else {

			// After success the last counter or progress is shown once more. The version check
			// time is refreshed only when files were downloaded.
			yield return null;

			if(!bDownloading) {
				string progress = string.Empty;
				
				if(!string.IsNullOrEmpty(patch.ProgressCounter)) {
					progress = string.Format("({0})",patch.ProgressCounter);
				}
				
				LogoSceneManager.s_Instance.SettingStateText (string.Format ("{0}{1}", Translation.GetStr (385), progress));//패치 확인중
			} else {
				LogoSceneManager.s_Instance.SettingLoading (patch.PerFileProgress, patch.ProgressCounter);
				RootSingleTone.s_Instance.fVersionCheckTime = TimeManager.realtimeSinceStartup;
			}

			yield return new WaitForSeconds (0.2f);

			// After a short pause, a review-mode client skips the movie and package steps and goes
			// straight to the next scene step.
			if (NetworkMgr.isReviewVer) {
				NextStep ();
			} else {
				MovieDown ();
			}
		}
	}

	void NextStep()
	{
		LogoSceneManager.s_Instance.NextProcess();
	}

	/// <summary>
	/// Accepts a name only when it is non-empty, is not "." or "..", and has no directory part. For
	/// example, "a/b.jpg" gives "b.jpg" from GetFileName and is rejected, while "b.jpg" is
	/// accepted.
	/// </summary>
	private static bool IsPlainFileName(string fileName)
	{
		if(string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..") {
			return false;
		}
		return Path.GetFileName(fileName) == fileName;
	}
}
