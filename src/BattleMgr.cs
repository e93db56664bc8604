/*
 * Holds the battle scene's shared state as a singleton and spawns GoldenIslands monsters. Awake
 * replaces any earlier instance, loads the auto-battle, speed, final-skill effect and view-type
 * preferences, forcing fixed values for repeat runs and the tutorial scene, and records camera
 * anchor poses. CachingGoldenIslandsCharObj caches prototype CharObjs and pre-instantiates point
 * monsters into queues. MakeMonsterWave queues a wave's normal ids and fills empty m_EnemyCharList
 * slots through RespawnMonster. MonsterSpawnByQueue starts the next wave once enough deaths are
 * counted. Other stage types refill one empty slot per call from respawnBufferQueue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public partial class BattleMgr : MonoBehaviour {
	public VFXPool pool;

	public const string SummonPath = "WorldObj/Player/";
	public const string MapPath = "BattleMap/";
	/* Dungeon info */
	//--- map1 ---//
	int islandsHuddleVal = 0;
	/// <summary>
	/// Number of GoldenIslands waves advanced by MonsterSpawnByQueue; wave making stops when it
	/// reaches 6, and RespawnMonster adds ten levels per step.
	/// </summary>
	int huddleDepth = 0;
	public int iDaedMonster = 0;//for NORMAL mode
	/// <summary>
	/// Deaths counted toward the current GoldenIslands wave; compared with the first round's
	/// dead[0] threshold and reset to 0 when that threshold is reached.
	/// </summary>
	int daedMonsterCount = 0;
	//--- map1 ---//

	public GuideAnimation tutorialFrame;
	public GameObject tutorialArrow;
	public CharObj moveCharObj;
	public GameObject hudHpCanvas;
    public GameObject hudBuffCanvas;
    public HudMgr hudText;
    public BuffMgr buffMgr;
    public List<GameObject> victoryPoints;
	public List<GameObject> testAllyPoints;
	public List<GameObject> testEnemyPoints;
	public List<GameObject> dungeonEnemyPoints;
	public List<GameObject> abyssEnemyPoints;
	public List<GameObject> abyssHeroPoints;
	public GameObject fadePanel;
    public Image finalBgImage;//오의 로딩 이미지
    public Image fadeBgImage;//전환될 배경 이미지
	public GameObject skillNamePanel;
	public Text finalSkillName;
	public SkillDescInfo skillDescInfo;
	public CharObj[] m_HeroCharList;
	public CharObj[] m_EnemyCharList;
	public List<CharObj> arrMonsterList;
	public List<CharObj> arrPlayerList;

	public List<SkillUIMgr> skillUIMgrList;
	public List<SkillUIMgr> autoSkillUIMgrList;
	float m_fReadyTime = 0.5f;
	eGameState m_GameState;
	public float m_iFinalSkillTime = 0.0f;
	public bool m_bSkillFinalEff = true;
	public bool m_bAbyssFinalSkill = false;// 싸그라스 오의 발동시 메소드 실행을 막아주는 옵션
	Renderer rendBg;
	public GameObject nextBtn;
	public GameObject pausePanel;
	public PauseBtn pauseBtn;
	public GameObject skipPanel;
	public OpeningSkipBtn skipBtn;
	GameObject abyssBg;
	public bool bSimulation = false;
    public bool bLive = false;
    public bool bTest = false;
    public Text mt_RoundText;
    public Text mt_GoldText;
    public Text mt_killText;
    public Text mt_killPointText;
    public Text mt_waveText;
    public Image m_waveTextBg;
    public Text mt_BoxCntText;
    public Text mt_RoundTime;
    public Text mt_PauseMsg;
    bool maxFinal = false;
    bool goldenIslandWaveClear = false;
    public ThrymObj heroThrymObj;
    public float heroThrymDelayTime = 0.0f;
    public ThrymObj enemyThrymObj;
    public float enemyThrymDelayTime = 0.0f;
    public CaptainSilverObj heroCaptainSilverObj;
    public float heroCaptainSilverDelayTime = 0.0f;
    public CaptainSilverObj enemyCaptainSilverObj;
    public float enemyCaptainSilverDelayTime = 0.0f;
    public XiaotianObj heroXiaotianObj;
    public float heroXiaotianDelayTime = 0.0f;
    public XiaotianObj enemyXiaotianObj;
    public float enemyXiaotianDelayTime = 0.0f;

    public GameObject map1;
    public int roundCount = 0;
    public float fRoundTime = 0.0f;
	public bool m_bAutoBattle = false;
	/// <summary>
	/// Speed index; only 0 and 1 change Time.timeScale (to 1 and 2), while other values leave the
	/// time scale as it was.
	/// </summary>
	public int iSpeedBattle = 0;//0x, 1x, 2x
	public int m_iBattleViewType = 0;
    /// <summary>
    /// Reapplies the stored speed to Time.timeScale directly, without the finish check that the
    /// m_iSpeedBattle setter makes.
    /// </summary>
    public void beforeSpeedBattle()
    {
        switch (m_iSpeedBattle)
        {
            case 0: Time.timeScale = 1; break;
            case 1: Time.timeScale = 2; break;
        }
    }
    /// <summary>
    /// Setting the speed after the battle has finished stores 0 and restores normal time instead of
    /// keeping the given value.
    /// </summary>
    public int m_iSpeedBattle{
        get{return iSpeedBattle;}
        set
        {
            if (!IsFinish())
            {
                iSpeedBattle = value;
                switch (iSpeedBattle)
                {
                    case 0: Time.timeScale = 1; break;
                    case 1: Time.timeScale = 2; break;
                }
            }
            else
            {
                iSpeedBattle = 0;
                Time.timeScale = 1;
            }
        }
    }

	/* Result popup UI */
	public RewardUIMgr rewardUIMgr;
	public GameObject goldInfo;
	public GameObject boxInfo;
	public GameObject goodsInfo;
	public GameObject roundInfo;
    public GameObject killCountInfo;
    public FriendInfo friendInfo;

	//[Paid buff]
	public GameObject paidBuffIncHpObj;
	public GameObject paidBuffIncAtkObj;
	public GameObject paidBuffIncDefObj;
	public GameObject paidBuffAutoFinal;

    GameObject treasureVFX;
    GameObject moneyVFX;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; other components reach the battle state through it.
    /// </summary>
    public static BattleMgr s_Instance = null;

    /// <summary>
    /// Ids waiting for a free m_EnemyCharList slot: outside GoldenIslands they index
    /// m_EnemyCharInfo, in GoldenIslands they are vnums passed to RespawnMonster.
    /// </summary>
    Queue<int> respawnBufferQueue = new Queue<int>();
    public List<HeroActivityRecord> heroRecordList = new List<HeroActivityRecord>();

    public int iTotalMonster = 45;
    public GameObject goldenIslandEndLabel;

    /* baseinfo */
    public GameObject btnInfo;
    public GameObject repeatInfo;
    public Text repeatText;
    public RepeatSetPopup repeatPopup;
    public AbyssGageMgr abyssGage;
    public Text mt_AbyssRoundTime;
    public ArenaBattleInfo arenaGage;
    public Text mt_ArenaRoundTime;

    public GameObject boxObj;
    IEnumerator coGameEndRoutine;

    /* graphic UI */
    public GameObject hudPanel;
    public CharObj finalChar;
    public bool finalTargeting = false;
    public float fAbyssFuryTime = 0.0f;

    /* Camera */
    public Animation cameraAnim;
    public Transform cameraMainTrans;

    //[adventure mode]
	public bool bGStar;
    public MaxSimpleFinalSkillMgr simpleFinalMgr;
    /////////////////////////////////////////////////
    //dungeon mode - [normal, utopia, treasure, point]
    public CharObj[] m_EnemyCharInfo;

    public float enemyDamageDec;
    public float allyDamageDec;

    private float m_fBlink = 0f;
    private float lastRealTime;
	private Vector3 originAmount = Vector3.zero;

    public AnimationCurve cameraCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f));
    public int iMonGold;
    public int iMonLastGold;
    public bool bTutorialEnd = false;
    public bool bAbyssEnd = false;
    [HideInInspector]
    public RankEventSystem.RankEventRecord myRankRecord;
    [HideInInspector]
    public bool bReachRankPoint;
	public long m_lfriendId;
    public bool bLockBtn = false;
    public string m_sFriendName = string.Empty;
    public CharObj finalObj;
    private Vector3 movePos = Vector3.zero;
    private bool bSkillFinal = true;
	public bool bAllyAttack = true;
    private bool _bShowFinish = true;
    public int killCount = 0;
    public int totalKillPoint = 0;
    private int waveCount = 0;

    //[유물 추가연출]
    private int currIncPoint = 0;
    public int normalMonsterKillPoint = 0;
    public int pointMonsterKillPoint = 0;
    /* 연출용 변수 */
    public Vector3 cameraPos = Vector3.zero;
    Quaternion cameraRot = Quaternion.identity;
    List<Vector3> cameraLocalPos = new List<Vector3>();
    List<Vector3> cameraLocalRot = new List<Vector3>();
    Vector3 cameraVictoryPos = Vector3.zero;
    Vector3 cameraVictoryRot = Vector3.zero;

	/* CachedCharObj */
    public Queue<int> respawnPointMonsterQueue = new Queue<int>();
    List<int> respawnNormVnum = new List<int>();
    List<int> respawnPointVnum = new List<int>();
    /// <summary>
    /// Per-step lists of normal and point monster vnums, indexed by islandsHuddleVal.
    /// </summary>
    List<List<int>> normMobBlcok = new List<List<int>>();
    List<List<int>> pointMobBlock = new List<List<int>>();
    /// <summary>
    /// Inactive, pre-built point monsters; RespawnMonster takes the next one instead of
    /// instantiating.
    /// </summary>
    Queue<CharObj> pointMonsterInstQueue = new Queue<CharObj>();
    int nullIndex = -1;

    /// <summary>
    /// Prototype CharObjs keyed by vnum, so each prototype is fetched from m_protoDataMgr once and
    /// then cloned.
    /// </summary>
    Dictionary<int, CharObj> charChachedDic = new Dictionary<int, CharObj>();
    /// <summary>
    /// Inactive clones of the mercenary heroes, rebuilt only while fewer exist than there are
    /// non-zero mercenary vnums.
    /// </summary>
    List<CharObj> respawnHeros = new List<CharObj>();

	void Awake()
	{
        //[perf check]
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
            DBG.Log("##############BattleMgr Start totalSec : " + (TimeManager.realtimeSinceStartup - EpicTales.s_Instance.testTime));

		// The earlier BattleMgr component is destroyed immediately so s_Instance always refers to
		// this one.
		if (BattleMgr.s_Instance) DestroyImmediate(BattleMgr.s_Instance);
        BattleMgr.s_Instance = this;

		pool = new VFXPool ();

        arrMonsterList = new List<CharObj>();
        arrMonsterList.Clear();

        arrPlayerList = new List<CharObj>();
        arrPlayerList.Clear();

        // Marker objects named SimulationMode, LiveMode and TestMode set the mode flags; each flag
        // is independent of the others.
        GameObject isSimulation = GameObject.Find("SimulationMode");
        GameObject isLive = GameObject.Find("LiveMode");
        GameObject isTest = GameObject.Find("TestMode");

        if (isSimulation)
            bSimulation = true;
        else
            bSimulation = false;

        if (isLive)
            bLive = true;
        else
            bLive = false;

        if (isTest)
            bTest = true;
        else
            bTest = false;


		// Repeat runs (m_iRepeatCnt above 0) force auto battle on and save it; otherwise the saved
		// value is used, and a missing key is stored as off.
		if (PlayerPrefsMgr.HasKey ("AutoBattle")) {
			if( EpicTales.s_Instance != null && EpicTales.s_Instance.m_iRepeatCnt > 0 ) {
				PlayerPrefsMgr.SaveValue("AutoBattle", 1);
				m_bAutoBattle = true;
			}else {
				int nAutoBattle = PlayerPrefsMgr.LoadValueInt ("AutoBattle", 0);
				m_bAutoBattle = System.Convert.ToBoolean (nAutoBattle);
			}
		}
		else {
			PlayerPrefsMgr.SaveValue ("AutoBattle", 0);
			m_bAutoBattle = false;
		}
		// The tutorial scene overrides the choice above and stores off.
		if (SceneDefine.IsScene ("TutorialScene")) {
			m_bAutoBattle = false;
			PlayerPrefsMgr.SaveValue ("AutoBattle", 0);
		}

		// Speed follows the same pattern: repeat runs force 1 (double time through the property
		// setter), and a missing key stores and uses 1.
		if (PlayerPrefsMgr.HasKey ("BattleSpeed")) {
			if( EpicTales.s_Instance != null && EpicTales.s_Instance.m_iRepeatCnt > 0 ) {
				PlayerPrefsMgr.SaveValue ("BattleSpeed", 1);
				m_iSpeedBattle = 1;
			}else {
				m_iSpeedBattle = PlayerPrefsMgr.LoadValueInt ("BattleSpeed", 0);
			}
		}
		else {
			PlayerPrefsMgr.SaveValue ("BattleSpeed", 1);
			m_iSpeedBattle = 1;
		}
		// The tutorial scene runs at speed 0 while the saved preference is set to 1.
		if (SceneDefine.IsScene ("TutorialScene")) {
			m_iSpeedBattle = 0;
			PlayerPrefsMgr.SaveValue ("BattleSpeed", 1);
		}

		// The final-skill effect defaults to on when no preference exists, and the tutorial scene
		// always forces it on.
		if (PlayerPrefsMgr.HasKey ("SkillFinal")) {
            int nSkillFinal = PlayerPrefsMgr.LoadValueInt("SkillFinal", 0);
            m_bSkillFinalEff = System.Convert.ToBoolean(nSkillFinal);
		}
		else {
			PlayerPrefsMgr.SaveValue ("SkillFinal", 1);
			m_bSkillFinalEff = true;
		}
		if (SceneDefine.IsScene ("TutorialScene")) {
			m_bSkillFinalEff = true;
			PlayerPrefsMgr.SaveValue ("SkillFinal", 1);
		}

		// 배틀 뷰 타입 저장
		if (PlayerPrefsMgr.HasKey ("BattleViewType")) {
			m_iBattleViewType = PlayerPrefsMgr.LoadValueInt ("BattleViewType", 0);
		}
		else {
			PlayerPrefsMgr.SaveValue ("BattleViewType", 0);
			m_iBattleViewType = 0;
		}
		if (SceneDefine.IsScene ("TutorialScene")) {
			m_iBattleViewType = 0;
			PlayerPrefsMgr.SaveValue ("BattleViewType", 0);
		}

		/* Camera */
		cameraAnim = Camera.main.GetComponent<Animation>();
        // With the main camera under CameraParent, the parent is the transform that moves. The
        // local poses of the origin, zoom-out, zoom-in and victory markers under
        // TestStageMap/BattleMap are recorded, so cameraLocalPos and cameraLocalRot hold three
        // entries in that order. Otherwise the camera itself moves and the lists stay empty.
        if (Camera.main.transform.parent.name == "CameraParent")
        {
            cameraMainTrans = Camera.main.transform.parent.transform;
            // 결전 배경 연출을 위한 카메라 위치 및 줌 포지션 콜렉션 생성
            cameraLocalPos.Add(GameObject.Find("TestStageMap").gameObject.transform.FindChild("BattleMap").gameObject.transform.FindChild("position1_origin").gameObject.transform.localPosition);
            cameraLocalPos.Add(GameObject.Find("TestStageMap").gameObject.transform.FindChild("BattleMap").gameObject.transform.FindChild("position1_zoomout").gameObject.transform.localPosition);
            cameraLocalPos.Add(GameObject.Find("TestStageMap").gameObject.transform.FindChild("BattleMap").gameObject.transform.FindChild("position1_zoomin").gameObject.transform.localPosition);
            cameraLocalRot.Add(GameObject.Find("TestStageMap").gameObject.transform.FindChild("BattleMap").gameObject.transform.FindChild("position1_origin").gameObject.transform.localRotation.eulerAngles);
            cameraLocalRot.Add(GameObject.Find("TestStageMap").gameObject.transform.FindChild("BattleMap").gameObject.transform.FindChild("position1_zoomout").gameObject.transform.localRotation.eulerAngles);
            cameraLocalRot.Add(GameObject.Find("TestStageMap").gameObject.transform.FindChild("BattleMap").gameObject.transform.FindChild("position1_zoomin").gameObject.transform.localRotation.eulerAngles);
            cameraVictoryPos = GameObject.Find("TestStageMap").gameObject.transform.FindChild("BattleMap").gameObject.transform.FindChild("position1_Victory").gameObject.transform.localPosition;
            cameraVictoryRot = GameObject.Find("TestStageMap").gameObject.transform.FindChild("BattleMap").gameObject.transform.FindChild("position1_Victory").gameObject.transform.localRotation.eulerAngles;
        }
        else
        {
            cameraMainTrans = Camera.main.transform;
        }

        // Captured after the transform is chosen, so this is the starting pose of whichever
        // transform will be moved.
        cameraPos = cameraMainTrans.localPosition;
        cameraRot = cameraMainTrans.localRotation;

        InitPlayerAwake();

        if (goldenIslandEndLabel != null) goldenIslandEndLabel.SetActive(false);
        if (EpicTales.s_Instance != null)
        {
            // Each of GoldenIslands and HuntingIsland has its own pause message string; every
            // other stage type shares one.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands) mt_PauseMsg.text = Translation.GetStr(6132);
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland) mt_PauseMsg.text = Translation.GetStr(2293);
            else mt_PauseMsg.text = Translation.GetStr(6099);
        }
    }

	/// <summary>
	/// Returns the audio box to the origin and clears the singleton.
	/// </summary>
	void OnDestroy(){
		if (EpicTales.s_Instance != null) EpicTales.s_Instance.m_audioBoxMgr.gameObject.transform.position = Vector3.zero;
		s_Instance = null;
	}

    /* spawn queue에 등록된 몬스터 소환 */
    private void MonsterSpawnByQueue()
    {
        // Other stages return at once when nothing is queued; GoldenIslands always goes on to its
        // wave check.
        if (respawnBufferQueue.Count == 0 && EpicTales.s_Instance.stageInfo.stageType != eStageType.GoldenIslands) return;
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
        {
            // Example: with a threshold of 10, the tenth counted death resets the count and raises
            // huddleDepth. A new wave is then made, unless huddleDepth has reached 6, in which
            // case goldenIslandWaveClear is set instead.
            if (daedMonsterCount >= EpicTales.s_Instance.stageInfo.roundInfo[0].dead[0])
            {
                daedMonsterCount = 0;
                huddleDepth++;
                if (huddleDepth < 6)
                {
                    MakeMonsterWave();
                }
                else
                {
                    goldenIslandWaveClear = true;
                }
            }
        }
        else
        {
            // Only the first empty slot is filled on each call. The dequeued id indexes
            // m_EnemyCharInfo, whose existing objects are reused rather than instantiated.
            for (int i = 0; i < m_EnemyCharList.Length; i++)//몬스터 프리팹 배열 => 대기열큐
            {
                if (m_EnemyCharList[i] == null)
                {
                    int vnum = respawnBufferQueue.Dequeue();
                    m_EnemyCharList[i] = m_EnemyCharInfo[vnum];

                    // Characters that are already initialised are put back in the slot without
                    // being reactivated or re-initialised.
                    if(!m_EnemyCharList[i].IsInitDone)
                    {
                        m_EnemyCharList[i].gameObject.SetActive(true);
                        m_EnemyCharList[i].InitCharacter();
                    }
                    break;
                }
            }
        }

    }

    private void MakeMonsterWave()
    {
        // Incremented before the banner coroutine reads it, so the banner shows the new wave
        // number.
        waveCount++;
        StartCoroutine(WaveTextMove());

        bool firstWave = false;//기본몹체크
        // New vnum blocks are taken only on the first wave or when huddleDepth is 1, and never
        // from wave 22 on; otherwise the previous wave's normal and point lists are reused.
        if (waveCount == 1 || huddleDepth == 1)
        {
            if (waveCount < 22)
            {
                firstWave = true;
            }
        }

        if (firstWave)
        {
            respawnNormVnum.Clear();
            respawnNormVnum = normMobBlcok[islandsHuddleVal];
        }

        for (int i = 0; i < respawnNormVnum.Count; i++)//normblock입력
        {
            respawnBufferQueue.Enqueue(respawnNormVnum[i]);
        }

        if (firstWave)
        {
            respawnPointVnum.Clear();
            respawnPointVnum = pointMobBlock[islandsHuddleVal];
            // Advanced after both lists are chosen, so RespawnMonster reads its grade and level
            // tables at islandsHuddleVal - 1, the block just taken.
            islandsHuddleVal++;
        }

        // Caps point-monster draws at three per wave. Each draw consumes one queue entry, even a
        // 0, and a 0 leaves its slot empty.
        int _iCheck = 0;
        for (int i = 0; i < m_EnemyCharList.Length; i++)
        {
            if (m_EnemyCharList[i] == null)
            {
                if (respawnBufferQueue.Count > 0)
                {
                    int nMonId = respawnBufferQueue.Dequeue();
                    m_EnemyCharList[i] = RespawnMonster(nMonId);

                    // A failed normal spawn ends the whole wave fill, while a failed point spawn
                    // only skips its slot.
                    if (m_EnemyCharList[i] == null) return;
                    m_EnemyCharList[i].InitCharacter();
                    m_EnemyCharList[i].gameObject.transform.position = dungeonEnemyPoints[UnityEngine.Random.Range(0, dungeonEnemyPoints.Count)].transform.position;
                    m_EnemyCharList[i].gameObject.SetActive(true);
                }
                else//point mob respawn timepoint
                {
                    if (_iCheck >= 3)
                    {
                        continue;
                    }
                    _iCheck++;
                    int npID = respawnPointMonsterQueue.Dequeue();
                    if (npID == 0)
                    {
                        continue;
                    }
                    m_EnemyCharList[i] = RespawnMonster(npID, true);

                    if (m_EnemyCharList[i] == null)
                    {
                        continue;
                    }
                    m_EnemyCharList[i].InitCharacter();
                    m_EnemyCharList[i].gameObject.transform.position = dungeonEnemyPoints[UnityEngine.Random.Range(0, dungeonEnemyPoints.Count)].transform.position;
                    m_EnemyCharList[i].gameObject.SetActive(true);

                    // Integer Random.Range excludes the upper bound, so the multiplier is 5 to 8;
                    // it is also shown on the monster's HUD.
                    m_EnemyCharList[i].mulPoint = UnityEngine.Random.Range(5, 9);
                    m_EnemyCharList[i].myHud.AddMulPointText(m_EnemyCharList[i].mulPoint);
                }
            }
        }

    }

    /// <summary>
    /// Shows the wave banner for two seconds, with alpha following sin(pi * ratio): it rises from 0
    /// to full at the midpoint and falls back to 0.
    /// </summary>
    IEnumerator WaveTextMove()
    {
        float durationTime = 2f;
        float playTime = 0f;
        float maxSize = 60f;

        mt_waveText.color = new Color(1f, 1f, 1f, 0f);
        m_waveTextBg.color = new Color(1f, 1f, 1f, 0f);
        m_waveTextBg.gameObject.SetActive(true);
        mt_waveText.gameObject.SetActive(true);

        while (playTime < durationTime)
        {
            yield return null;

            float deltaTime = Time.deltaTime;
            mt_waveText.text = string.Format(Translation.GetStr(2158), waveCount);

            float ratio = (playTime + deltaTime) / durationTime;
            // Past 80% the font size follows 60 * sin(pi * (ratio - 0.3)): 60 at ratio 0.8, 57 at
            // 0.9, about 48 at the end; before that the size is left unchanged.
            if (ratio > 0.8f)
            {
                mt_waveText.fontSize = (int)(maxSize * Mathf.Sin(Mathf.PI * (ratio - 0.3f)));
            }

            mt_waveText.color = new Color(1f, 1f, 1f, Mathf.Sin(Mathf.PI * ratio));
            m_waveTextBg.color = new Color(1f, 1f, 1f, Mathf.Sin(Mathf.PI * ratio));

            playTime += deltaTime;
        }

        // Full alpha is restored before the objects are hidden, so the next banner starts from a
        // known colour.
        mt_waveText.color = new Color(1f, 1f, 1f, 1f);
        m_waveTextBg.color = new Color(1f, 1f, 1f, 1f);

        mt_waveText.gameObject.SetActive(false);
        m_waveTextBg.gameObject.SetActive(false);
    }

    /// <summary>
    /// True for Abyss, BossRaid and EventBossRaid stages; although static, it reads the EpicTales
    /// singleton, which must exist.
    /// </summary>
    public static bool IsDragonBattle()
    {
        var stageType = EpicTales.s_Instance.stageInfo.stageType;
        return stageType == eStageType.Abyss || stageType == eStageType.BossRaid || stageType==eStageType.EventBossRaid;
    }


	private const float c_STOPTIME_WHEN_READY = 1.5f;

    public int iSumBattleGold = 0;

    /// <summary>
    /// Prepares GoldenIslands spawning. Before wave 22 it caches prototypes for the current block's
    /// vnums, skipping 0. It then pre-builds five rounds of three point-monster draws and clones
    /// the mercenary heroes when too few exist.
    /// </summary>
    void CachingGoldenIslandsCharObj()
    {
        if (EpicTales.s_Instance == null || EpicTales.s_Instance.stageInfo == null) return;

        // A map index of 0 is replaced with 7001 before the lookup; RespawnMonster does the same.
        if(EpicTales.s_Instance.stageInfo.iMapIdx == 0) EpicTales.s_Instance.stageInfo.iMapIdx = 7001;
        GoldenIslandElement info = EpicTales.s_Instance.m_protoDataMgr.goldenIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx];

        if (waveCount < 22)
        {
            float startTime = TimeManager.realtimeSinceStartup;

            // 기본 몬스터 생성 캐싱
            for (int i = 0; i < normMobBlcok[islandsHuddleVal].Count; i++)
            {
                int vnum = normMobBlcok[islandsHuddleVal][i];

                if (vnum == 0) continue;

                if (!charChachedDic.ContainsKey(vnum))
                {
                    CharObj co = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(vnum);
                    charChachedDic.Add(vnum, co);
                }
            }
            DBG.Log("norm mob inst " + (TimeManager.realtimeSinceStartup - startTime));
            startTime = TimeManager.realtimeSinceStartup;

            // 특수 몬스터 생성 캐싱
            for (int i = 0; i < pointMobBlock[islandsHuddleVal].Count; i++)
            {
                int vnum = pointMobBlock[islandsHuddleVal][i];

                if (vnum == 0) continue;

                CharObj x = null;
                if (!charChachedDic.ContainsKey(vnum))
                {
                    x = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(vnum);
                    charChachedDic.Add(vnum, x);
                }
            }
        }

        float startTime2 = TimeManager.realtimeSinceStartup;

        // 캐싱된 몬스터로 Queue에 삽입
        for (int i = 0; i < 5; i++)//round per monster array
        {
            // monstCount is 1 or 2, and each draw below picks index 0 or 1 of the point block.
            int monstCount = UnityEngine.Random.Range(1, 3);

            // Each round always adds three queue entries, so a call adds 15. Only the first
            // monstCount draws with a non-zero vnum keep it; the rest are 0. Example: monstCount 1
            // and non-zero picks give pmVnum, 0, 0 and one instance.
            for (int j = 0; j < 3; j++)// 1~2 pointMons per round
            {
                int vnum = UnityEngine.Random.Range(0, 2);
                // From wave 22 on, the index is pinned to the last point block.
                if (waveCount >= 22) islandsHuddleVal = pointMobBlock.Count - 1;

                int pmVnum = pointMobBlock[islandsHuddleVal][vnum];
                if (pmVnum == 0)
                {
                    respawnPointMonsterQueue.Enqueue(0);
                }
                else
                {
                    if (j < monstCount)
                    {
                        respawnPointMonsterQueue.Enqueue(pmVnum);
                    }
                    else
                    {
                        respawnPointMonsterQueue.Enqueue(0);
                        continue;
                    }

                    CharObj origin = null;
                    if (!charChachedDic.ContainsKey(pmVnum))
                    {
                        origin = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(pmVnum);
                        charChachedDic.Add(pmVnum, origin);
                    }else
                    {
                        origin = charChachedDic[pmVnum];
                    }

                    // Only real entries get an inactive clone, which keeps pointMonsterInstQueue
                    // aligned with the non-zero ids.
                    GameObject go = GameObject.Instantiate(origin.gameObject, Vector3.zero, origin.gameObject.transform.rotation) as GameObject;
                    CharObj o = go.GetComponent<CharObj>();
                    o.gameObject.SetActive(false);
                    pointMonsterInstQueue.Enqueue(o);
                }
            }
        }
        DBG.Log("point mob inst " + (TimeManager.realtimeSinceStartup - startTime2));

        float startTime3 = TimeManager.realtimeSinceStartup;
        // 용병 영웅 생성 캐싱
        int mercenaryAmount = 0;
        // Counts non-zero vnums. When respawnHeros holds fewer clones than that, every non-zero
        // vnum is cloned again and appended.
        for(int i = 0; i < EpicTales.s_Instance.m_mercernaryHeroVnum.Length; i++)
        {
            if(EpicTales.s_Instance.m_mercernaryHeroVnum[i] != 0) { ++mercenaryAmount; }
        }

        if (respawnHeros.Count < mercenaryAmount)
        {
            for (int i = 0; i < EpicTales.s_Instance.m_mercernaryHeroVnum.Length; i++)
            {
                int vnum = EpicTales.s_Instance.m_mercernaryHeroVnum[i];
                if (vnum == 0) continue;

                int vnum2 = vnum;

                CharObj origin = null;
                if (!charChachedDic.ContainsKey(vnum2))
                {
                    origin = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(vnum2);
                    charChachedDic.Add(vnum2, origin);
                }
                else
                {
                    origin = charChachedDic[vnum2];
                }

                CharObj mo = GameObject.Instantiate(origin) as CharObj;
                mo.gameObject.SetActive(false);
                respawnHeros.Add(mo);
            }
        }
        DBG.Log("mercernary Hero inst " + (TimeManager.realtimeSinceStartup - startTime3));
    }

    /* ================ respawn monster ================== */
    CharObj RespawnMonster(int vnum, bool pointMon = false)
    {
        // Builds a GoldenIslands monster for a vnum: stats come from BaseObj and the stage tables.
        // Point monsters are taken from the pre-built queue; normal ones are cloned from cached
        // prototypes. Each gets its own HUD and buff panels.
        BaseObj mod = null;
        // A vnum of 0 marks an empty draw and yields null.
        if (vnum == 0) return null;

        mod = new BaseObj(vnum);

        if(EpicTales.s_Instance.stageInfo.iMapIdx == 0) EpicTales.s_Instance.stageInfo.iMapIdx = 7001;

        GoldenIslandElement info = EpicTales.s_Instance.m_protoDataMgr.goldenIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx];

        int _count = info.stageElement.roundElement[0].EnemyIDList.Count;
        int Grade = 1;
        int lv = 1;
        if (pointMon)
        {
            // The tables are read at islandsHuddleVal - 1, so this needs MakeMonsterWave to have
            // advanced islandsHuddleVal at least once; pointMon selects the point-mob tables.
            Grade = info.PointMobGradeList[islandsHuddleVal - 1];
            lv = info.PointMobStartLvList[islandsHuddleVal - 1];
        }
        else
        {
            Grade = info.GradeList[islandsHuddleVal - 1];
            lv = info.StartLvList[islandsHuddleVal - 1];
        }

		mod.m_iGrade = Grade;
		mod.m_iUpgrade = Grade;
		// Level rises by ten per huddleDepth and is clamped to 1..200; e.g. start level 15 at
		// huddleDepth 3 gives 45.
		mod.m_iHeroLevel = Mathf.Clamp(lv + huddleDepth * 10, 1, 200);
		mod.m_bBoss = pointMon;
		mod.SetUpdateMonsterStat();
		mod.m_iObjType = 1;

        CharObj o = null;
        RuntimeAnimAdder ua = null;
        if (pointMon)
        {
            // The pre-built instance is reused as is, so CachingGoldenIslandsCharObj must have
            // queued one for each non-zero point id taken.
            o = pointMonsterInstQueue.Dequeue();
            o.gameObject.SetActive(true);
        }
        else
        {
            CharObj origin = null;
            // Normal monsters are cloned from the prototype for heroElement.heroID, which is
            // fetched and cached on first use; a null prototype returns null.
            if (charChachedDic.ContainsKey(mod.heroElement.heroID))
            {
                origin = charChachedDic[mod.heroElement.heroID];
            }
            else
            {
                origin = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(mod.heroElement.heroID);
                charChachedDic.Add(mod.heroElement.heroID, origin);
            }

            if (origin == null) return null;

            GameObject go = GameObject.Instantiate(origin.gameObject, Vector3.zero, origin.gameObject.transform.rotation) as GameObject;
            o = go.GetComponent<CharObj>();
        }
        o.gameObject.transform.localRotation = Quaternion.Euler(0f, 270f, 0f);
        ua = o.gameObject.GetComponent<RuntimeAnimAdder>();



        o.baseObj = mod;
        // The clone must carry a RuntimeAnimAdder; the clips it loads from Resources become the
        // animation name list.
        o.animNameList = ua.AddClipsFromResources();
        // Dummy monsters get no HUD or buff panel, and bPointMon is not set for them.
        if (!o.bDummyMon)
        {
            // The HUD and buff panels are cloned from the templates on the singleton. They are
            // parented under their canvases at local origin and unit scale, and linked both ways
            // with the character.
            HudMgr h = GameObject.Instantiate(s_Instance.hudText.gameObject).GetComponent<HudMgr>();
            h.gameObject.transform.SetParent(s_Instance.hudHpCanvas.gameObject.transform);
            h.gameObject.transform.localPosition = Vector3.zero;
            h.gameObject.transform.localScale = Vector3.one;
            h.charObj = o;
            o.myHud = h;

            BuffMgr b = GameObject.Instantiate(s_Instance.buffMgr.gameObject).GetComponent<BuffMgr>();
            b.gameObject.transform.SetParent(s_Instance.hudBuffCanvas.gameObject.transform);
            b.gameObject.transform.localPosition = Vector3.zero;
            b.gameObject.transform.localScale = Vector3.one;
            b.charObj = o;
            o.myBuff = b;

            o.bPointMon = pointMon;
        }

        return o;
    }

}
