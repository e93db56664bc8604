/*
 * Builds and animates the 3D characters on the main menu and moves them between a left and a right
 * layout. Start filters the configured character vnums, and CreateChar spawns one clone per
 * remaining vnum at the positions for the current scroll index; the vnums 12019, 13033 and 15023
 * also get a second child character held in emilyObj. Something outside this class must clear
 * bAllMoveOK and then call CharMoveUpdate every frame with 0 or 1; each call walks the characters
 * toward that side's targets until all arrive. Taps raycast from mainMenuCharCamera to start a
 * victory animation coroutine, and MoveCam slides the camera in step with the menu scroll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuCharManager : MonoBehaviour
{
    public Camera mainMenuCharCamera;

    //캐릭터 리스트
    public List<CharObj> mainMenuCharList = new List<CharObj>();
    /// <summary>
    /// Starts true, so CharMoveUpdate does nothing until another caller sets it to false;
    /// CharMoveUpdate sets it back to true once every character reaches its target.
    /// </summary>
    [HideInInspector] public bool bAllMoveOK = true;

    /// <summary>
    /// Per-slot base positions; y and z are always used as given, while x is overwritten with the
    /// final target x after each completed move.
    /// </summary>
    public Vector3[] charPosList;
    public Vector3[] charLeftRotList;
    public Vector3[] charRightRotList;
    /// <summary>
    /// Maps character slot i to an index into charMoveLeftPosXList; the right-side array below
    /// works the same way for charMoveRightPosXList. Both need at least as many entries as
    /// charPosList.
    /// </summary>
    public int[] leftCharPosIndex;
    public int[] rightcharPosIndex;

    /// <summary>
    /// Multiplier for the camera offset in MoveCam, computed in Start from the scroll manager's
    /// maximum position.
    /// </summary>
    public float revisionNum;
    //캐릭터 리스트 왼쪽 최대치 리스트
    private List<float> charMoveLeftPosXList = new List<float>();
    //캐릭터 리스트 오른쪽 최대치 리스트
    public List<float> charMoveRightPosXList = new List<float>();

    private List<bool> bCharRotList = new List<bool>();

    private int currentIdx = -1;

    //카메라 이동 거리
    public float camMoveDist = 500f;
    //캐릭터 이동 스피드
    public float charMoveSpeed = 150f;
    //캐릭터 로테이션 스피드
    public float charRotSpeed = 25f;

    public static MainMenuCharManager sInstance;

    /// <summary>
    /// The extra child character spawned for vnums 12019, 13033 and 15023; only one reference is
    /// held and it is rebuilt on each CreateChar.
    /// </summary>
    private CharObj emilyObj;

    /// <summary>
    /// Exactly one of these two lights is on at a time: Update switches to charLight while a menu
    /// or popup is showing and back to mainLight otherwise.
    /// </summary>
    public GameObject mainLight;
    public GameObject charLight;
    void Awake()
    {
        // Set in Awake so other components can reach the instance from their own Start calls.
        sInstance = this;
    }

    void Start()
    {
        // For example, if targetMaxPosX is -683, this gives 683 / 1366 + 0.008 = 0.508.
        revisionNum = Mathf.Abs(MainMenuScrollManager.sInstance.targetMaxPosX) / 1366f + 0.008f;

        DBG.Log(revisionNum);

        // The left-side target x values are copied from the inspector positions, so the left
        // layout's targets are the starting x coordinates of charPosList.
        for (int i = 0; i < charPosList.Length; i++)
        {
            charMoveLeftPosXList.Add(charPosList[i].x);
            bCharRotList.Add(false);
        }

        // Zeroes the vnum of any character whose grade is 0 or less, so that CreateChar skips it.
        for(int i = 0; i < EpicTales.s_Instance.m_mainCharVnum.Length; ++i)
        {
            if (EpicTales.s_Instance.m_mainCharVnum[i] == 0)
                continue;

            if (EpicTales.s_Instance.baseObjDic[EpicTales.s_Instance.m_mainCharVnum[i]].m_iGrade <= 0)
                EpicTales.s_Instance.m_mainCharVnum[i] = 0; 
        }

        // Must run after the left target list is filled, because CreateChar reads
        // charMoveLeftPosXList when placing characters.
        CreateChar();        
    }

    void Update()
    {
        // Raycasting happens only on the frame the primary button is pressed, not while it is
        // held.
        if (Input.GetMouseButtonDown(0))
        {
            ShootRay();
        }

        if(UIManager.s_Instance != null && UIManager.s_Instance.GetIsShowMenuORPopup())
        {
            mainLight.SetActive(false);
            charLight.SetActive(true);
            MainMenuScrollManager.sInstance.mainEffect.SetActive(false);
        }
        else
        {
            mainLight.SetActive(true);
            charLight.SetActive(false);
            MainMenuScrollManager.sInstance.mainEffect.SetActive(true);
        }
    }

    /// <summary>
    /// Stops victory sounds, returns any character still in victory to stand_pose and turns off
    /// trails; null entries are skipped.
    /// </summary>
    public void stopVictorySound()
    {
        for (int i = 0; i < mainMenuCharList.Count; i++)
        {
            if (mainMenuCharList[i] == null)
                continue;

            if (mainMenuCharList[i].m_SoundPlayer != null)
            {
                mainMenuCharList[i].m_SoundPlayer.Sound_Victory_Stop();
            }
            if (mainMenuCharList[i].anim.currentAnimation == EnumNames.GetName(AnimState.victory))
            {
                mainMenuCharList[i].anim.Play(EnumNames.GetName(AnimState.stand_pose), 0.05f, true);
            }
            mainMenuCharList[i].OffTrailController();
        }
    }

    public void CreateChar()
    {
        // Old characters are destroyed first, so calling this again rebuilds the list instead of
        // adding duplicates.
        ClearCharList();
        List<int> mainMenuVnum = new List<int>();
        // Zero vnums are dropped here, so mainMenuVnum stays dense and its index i matches the
        // index of each character added to mainMenuCharList below.
        for (int i = 0; i < EpicTales.s_Instance.m_mainCharVnum.Length; i++)
        {
            DBG.Log("Main Char VNum = " + EpicTales.s_Instance.m_mainCharVnum[i]);
            if (EpicTales.s_Instance.m_mainCharVnum[i] == 0)
            {
                continue;
            }
            mainMenuVnum.Add(EpicTales.s_Instance.m_mainCharVnum[i]);
        }

        for (int i = 0; i < mainMenuVnum.Count; i++)
        {
            if (mainMenuVnum[i] == 0)
            {
                continue;
            }

            CharObj originCharObj = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(EpicTales.s_Instance.baseObjDic[mainMenuVnum[i]].heroElement.heroID);

            // Clones the prototype's object; the prototype itself is not placed in the scene.
            GameObject charObj = (GameObject)GameObject.Instantiate(originCharObj.gameObject, Vector3.zero, Quaternion.identity);
            mainMenuCharList.Add(charObj.gameObject.GetComponent<CharObj>());

            mainMenuCharList[i].transform.SetParent(this.gameObject.transform);
            // Scroll index 0 uses the left layout and 1 uses the right layout; for example, slot 2
            // with leftCharPosIndex[2] = 0 takes x from charMoveLeftPosXList[0] and y, z from
            // charPosList[2]. Any other value leaves the clone at the origin with identity
            // rotation.
            switch (EpicTales.s_Instance.mainMenuScrollIndex)
            {
                case 0:
                    mainMenuCharList[i].transform.localPosition = new Vector3(charMoveLeftPosXList[leftCharPosIndex[i]], charPosList[i].y, charPosList[i].z);
                    mainMenuCharList[i].transform.rotation = Quaternion.Euler(charLeftRotList[i]);
                    break;
                case 1:
                    mainMenuCharList[i].transform.localPosition = new Vector3(charMoveRightPosXList[rightcharPosIndex[i]], charPosList[i].y, charPosList[i].z);
                    mainMenuCharList[i].transform.rotation = Quaternion.Euler(charRightRotList[i]);
                    break;
            }
            // The clones are scaled up 45 times, so the collider sizes below are in the model's
            // unscaled local units.
            mainMenuCharList[i].transform.localScale = new Vector3(45f, 45f, 45f);

            // ShootRay matches the hit object against these roots, so this collider is what makes
            // a character tappable.
            CapsuleCollider col = mainMenuCharList[i].gameObject.AddComponent<CapsuleCollider>();
            col.height = 1.5f;
            col.center = new Vector3(0f, 1f, 0f);

            // The clip list loaded on the clone is stored on the prototype's animNameList.
            originCharObj.animNameList = mainMenuCharList[i].anim.AddClipsFromResources();
            mainMenuCharList[i].anim.Play(EnumNames.GetName(AnimState.stand_pose), 0.05f, true);

            // 4주년 에밀리 렌더링 예외처리 => 12019, 13033, 15023
            if (mainMenuVnum[i] == 12019 || mainMenuVnum[i] == 13033 || mainMenuVnum[i] == 15023)
            {
                // Loads the extra character by its resource path and attaches it to the current
                // clone.
                CharObj originEmilyCharObj = EpicTales.s_Instance.m_protoDataMgr.GetCharObj("WorldObj/Player/1207_Emily");

                GameObject emilyObjGame = (GameObject)GameObject.Instantiate(originEmilyCharObj.gameObject, Vector3.zero, Quaternion.identity);
                emilyObj = emilyObjGame.GetComponent<CharObj>();
                emilyObj.anim = emilyObjGame.GetComponent<RuntimeAnimAdder>();

                // Parented to the clone, so the local offset and the unit scale below are relative
                // to the clone, and the child inherits the clone's 45x scale.
                emilyObj.transform.SetParent(mainMenuCharList[i].transform);
                emilyObj.transform.localPosition = new Vector3(0.4f, 0.1f, -0.45f);
                switch (EpicTales.s_Instance.mainMenuScrollIndex)
                {
                    case 0:
                        emilyObj.transform.rotation = Quaternion.Euler(charLeftRotList[i]);
                        break;
                    case 1:
                        emilyObj.transform.rotation = Quaternion.Euler(charRightRotList[i]);
                        break;
                }
                emilyObj.transform.localScale = new Vector3(1, 1, 1);

                // The child gets its own clips, its shadow is hidden, and it starts in stand_pose
                // like its parent.
                emilyObj.anim.AddClipsFromResources();
                emilyObj.shadowTransHide();
                emilyObj.anim.Play(EnumNames.GetName(AnimState.stand_pose), 0.05f, true);
            }
        }
    }

    /// <summary>
    /// Shows or hides every character; when showing, it restarts stand_pose, including on the extra
    /// child for the three special vnums.
    /// </summary>
    public void ShowCharList(bool bShow)
    {
        for (int i = 0; i < mainMenuCharList.Count; i++)
        {
            if (mainMenuCharList[i] != null)
            {
                mainMenuCharList[i].gameObject.SetActive(bShow);
                if (bShow)
                {
                    mainMenuCharList[i].anim.Play(EnumNames.GetName(AnimState.stand_pose), 0.05f, true);
                    if (mainMenuCharList[i].m_iVnum == 12019 || mainMenuCharList[i].m_iVnum == 13033 || mainMenuCharList[i].m_iVnum == 15023) 
                    {
                        emilyObj.anim.Play(EnumNames.GetName(AnimState.stand_pose), 0.05f, true);
                    }
                }
            }
        }
    }


    /// <summary>
    /// The extra child is a descendant of one of the characters, so it is destroyed and its
    /// reference cleared before the parents are destroyed. DestroyImmediate removes everything
    /// before CreateChar adds replacements in the same call.
    /// </summary>
    void ClearCharList()
    {
        if(emilyObj != null)
        {
            DestroyImmediate(emilyObj.gameObject);
            emilyObj = null;
        }

        if (mainMenuCharList.Count == 0) return;

        for (int i = 0; i < mainMenuCharList.Count; i++)
        {
            DestroyImmediate(mainMenuCharList[i].gameObject);
        }

        mainMenuCharList.Clear();
    }

    /// <summary>
    /// A tap is ignored while a menu or popup, the chat window, the tutorial or a banner is open.
    /// </summary>
    void ShootRay()
    {
        if (EpicTales.s_Instance == null)
            return;
        if (UIManager.s_Instance.GetIsShowMenuORPopup())
            return;
        if (EpicTales.s_Instance.onShowChatwindow)
            return;
        if (EpicTales.s_Instance.isTutorial)
            return;

        if (EpicTales.s_Instance.isBannerOpen)
            return;

        Ray ray = mainMenuCharCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // Rays reach up to 1000 units; only the first hit is checked, and it must be a character's
        // root object carrying the added capsule.
        if (Physics.Raycast(ray, out hit, 1000f))
        {
            Debug.DrawLine(mainMenuCharCamera.transform.position, hit.point, Color.red, 10f);
            for (int i = 0; i < mainMenuCharList.Count; i++)
            {
                if (mainMenuCharList[i].gameObject == hit.transform.gameObject)
                {
                    // A character that is already in victory or running is left alone, so repeated
                    // taps do not restart the animation or break a move.
                    if (mainMenuCharList[i].anim.currentAnimation != EnumNames.GetName(AnimState.victory)
                        && mainMenuCharList[i].anim.currentAnimation != EnumNames.GetName(AnimState.run))
                    {
                        StartCoroutine(StartVictoryAnim(i));

                        // 4주년 에밀리 렌더링 예외처리 => 12019, 13033, 15023
                        if (mainMenuCharList[i].m_iVnum == 12019 || mainMenuCharList[i].m_iVnum == 13033 || mainMenuCharList[i].m_iVnum == 15023)
                        {
                            StartCoroutine(StartEmilyVictoryAnim());
                        }
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Plays victory once for its length, using the duration that Play returns, and then returns to
    /// stand_pose. If anything else replaces the victory clip first, such as a run from
    /// CharMoveUpdate or stopVictorySound, the coroutine exits without touching the pose.
    /// </summary>
    IEnumerator StartVictoryAnim(int idx)
    {
        if (mainMenuCharList[idx] == null)
            yield break;

        float animMaxTime = mainMenuCharList[idx].anim.Play(EnumNames.GetName(AnimState.victory), 0.05f, true);
        float currentTime = 0.0f;

        if (mainMenuCharList[idx].m_SoundPlayer != null)
            mainMenuCharList[idx].m_SoundPlayer.Sound_Victory(true);

        while (true)
        {
			if (mainMenuCharList[idx] == null || mainMenuCharList[idx].anim.currentAnimation != EnumNames.GetName(AnimState.victory))
            {
                yield break;
            }

            if (currentTime >= animMaxTime)
            {
                break;
            }

            // Time is counted with Time.deltaTime one frame at a time, so the check above runs
            // once per frame.
            currentTime += Time.deltaTime;

            yield return null;
        }

		if (mainMenuCharList[idx] != null) 
		{
			mainMenuCharList [idx].anim.Play (EnumNames.GetName (AnimState.stand_pose), 0.05f, true);
		}
    }

    // 4주년 에밀리 전용 빅토리
    IEnumerator StartEmilyVictoryAnim()
    {
        if (emilyObj == null)
            yield break;

        float animMaxTime = emilyObj.anim.Play(EnumNames.GetName(AnimState.victory), 0.05f, true);
        float currentTime = 0.0f;

        if (emilyObj.m_SoundPlayer != null)
        {
            emilyObj.m_SoundPlayer.Sound_Victory(true);
        }

        while (true)
        {
            if (emilyObj == null || emilyObj.anim.currentAnimation != EnumNames.GetName(AnimState.victory))
            {
                yield break;
            }

            if (currentTime >= animMaxTime)
            {
                break;
            }

            currentTime += Time.deltaTime;

            yield return null;
        }

        if (emilyObj != null)
        {
            emilyObj.anim.Play(EnumNames.GetName(AnimState.stand_pose), 0.05f, true);
        }
    }

    /// <summary>
    /// Turns off the trail effect on every character.
    /// </summary>
    public void OffCharTrainEff()
    {
        for (int i = 0; i < mainMenuCharList.Count; i++)
        {
            mainMenuCharList[i].OffTrailController();
        }
    }

    /// <summary>
    /// For example, with camMoveDist 500, a ratio of 0.5 and revisionNum 0.508, the camera's local
    /// x becomes 5 * 0.5 * 0.508 = 1.27, while its y and z are kept.
    /// </summary>
    public void MoveCam(float ratio)
    {
        float moveDist = ((camMoveDist / 100) * ratio);
        mainMenuCharCamera.transform.localPosition = new Vector3(moveDist * revisionNum, mainMenuCharCamera.transform.localPosition.y, mainMenuCharCamera.transform.localPosition.z);
    }

    /// <summary>
    /// Advances one frame of movement toward the side given by idx, which must be 0 (left) or 1
    /// (right). currentIdx records the last side requested.
    /// </summary>
    public void CharMoveUpdate(int idx)
    {
        //모두 이동이 끝나면 정지한다
        if (bAllMoveOK)
        {
            return;
        }

        currentIdx = idx;

        //왼쪽, 0번일 경우 이동
        if (idx == 0)
        {
            // Counts the characters already at their target; when it equals the list size, the
            // whole move is done.
            int excuteUpdateCount = 0;
            for (int i = 0; i < mainMenuCharList.Count; i++)
            {
                // Arrival is tested with <=, so a character that overshoots in one frame is
                // snapped back to its exact target x and turned to its left-layout rotation.
                if (mainMenuCharList[i].transform.localPosition.x <= charMoveLeftPosXList[leftCharPosIndex[i]])
                {
                    mainMenuCharList[i].transform.localPosition = new Vector3(
                        charMoveLeftPosXList[leftCharPosIndex[i]],
                        mainMenuCharList[i].transform.localPosition.y,
                        mainMenuCharList[i].transform.localPosition.z);
                    mainMenuCharList[i].transform.rotation = Quaternion.Euler(charLeftRotList[i]);

                    // The animation switch back to stand_pose at normal speed happens only once,
                    // on the first frame after arrival.
                    if (mainMenuCharList[i].anim.currentAnimation != EnumNames.GetName(AnimState.stand_pose))
                    {
                        mainMenuCharList[i].anim.Play(EnumNames.GetName(AnimState.stand_pose), 0.05f, true);
                        mainMenuCharList[i].anim.AnimationSpeed(1);

                        if (mainMenuCharList[i].m_iVnum == 12019 || mainMenuCharList[i].m_iVnum == 13033 || mainMenuCharList[i].m_iVnum == 15023)
                        {
                            emilyObj.anim.Play(EnumNames.GetName(AnimState.stand_pose), 0.05f, true);
                            emilyObj.anim.AnimationSpeed(1);
                        }
                    }

                    excuteUpdateCount++;
                    continue;
                }
                else if (mainMenuCharList[i].transform.localPosition.x > charMoveLeftPosXList[leftCharPosIndex[i]])
                {
                    // Run starts only once per move; it stops any victory sound and plays at
                    // double speed, and the extra child mirrors this.
                    if (mainMenuCharList[i].anim.currentAnimation != EnumNames.GetName(AnimState.run))
                    {
                        mainMenuCharList[i].anim.Play(EnumNames.GetName(AnimState.run), 0.05f, true);

                        if (mainMenuCharList[i].m_SoundPlayer != null)
                            mainMenuCharList[i].m_SoundPlayer.Sound_Victory_Stop();

                        mainMenuCharList[i].anim.AnimationSpeed(2);

                        if (mainMenuCharList[i].m_iVnum == 12019 || mainMenuCharList[i].m_iVnum == 13033 || mainMenuCharList[i].m_iVnum == 15023)
                        {
                            emilyObj.anim.Play(EnumNames.GetName(AnimState.run), 0.05f, true);

                            if (emilyObj.m_SoundPlayer != null)
                                emilyObj.m_SoundPlayer.Sound_Victory_Stop();

                            emilyObj.anim.AnimationSpeed(2);
                        }
                    }

                    // While walking left, the character faces 270 degrees around y.
                    mainMenuCharList[i].transform.rotation = Quaternion.Euler(0, 270,0);

                    // Moves charMoveSpeed units per second to the left; for example, 150 * 0.02 s
                    // = 3 units in one frame.
                    mainMenuCharList[i].transform.localPosition = new Vector3(
                        mainMenuCharList[i].transform.localPosition.x + ((charMoveSpeed * Time.deltaTime) * -1),
                        mainMenuCharList[i].transform.localPosition.y,
                        mainMenuCharList[i].transform.localPosition.z);
                }
            }
            if (excuteUpdateCount == mainMenuCharList.Count)
            {
                bAllMoveOK = true;

                // Stores the reached x values, so charPosList reflects the current layout after
                // the move.
                for (int i = 0; i < charPosList.Length; i++)
                {
                    charPosList[i].x = charMoveLeftPosXList[leftCharPosIndex[i]];
                }
            }
            return;
        }

        //오른쪽, 1번일 경우 이동!
        if (idx == 1)
        {
            //캐릭터의 위치가 모두 끝에 갈때까지 이동한다
            int excuteUpdateCount = 0;
            for (int i = 0; i < mainMenuCharList.Count; i++)
            {
                // Mirror of the left branch: arrival is tested with >= against the right targets,
                // and overshoot is snapped back.
                if (mainMenuCharList[i].transform.localPosition.x >= charMoveRightPosXList[rightcharPosIndex[i]])
                {
                    mainMenuCharList[i].transform.localPosition = new Vector3(
                        charMoveRightPosXList[rightcharPosIndex[i]],
                        mainMenuCharList[i].transform.localPosition.y,
                        mainMenuCharList[i].transform.localPosition.z);
                    mainMenuCharList[i].transform.rotation = Quaternion.Euler(charRightRotList[i]);

                    if (mainMenuCharList[i].anim.currentAnimation != EnumNames.GetName(AnimState.stand_pose))
                    {
                        mainMenuCharList[i].anim.Play(EnumNames.GetName(AnimState.stand_pose), 0.05f, true);
                        mainMenuCharList[i].anim.AnimationSpeed(1);

                        if (mainMenuCharList[i].m_iVnum == 12019 || mainMenuCharList[i].m_iVnum == 13033 || mainMenuCharList[i].m_iVnum == 15023)
                        {
                            emilyObj.anim.Play(EnumNames.GetName(AnimState.stand_pose), 0.05f, true);
                            emilyObj.anim.AnimationSpeed(1);
                        }
                    }

                    excuteUpdateCount++;
                    continue;
                }
                else if (mainMenuCharList[i].transform.localPosition.x < charMoveRightPosXList[rightcharPosIndex[i]])
                {
                    if (mainMenuCharList[i].anim.currentAnimation != EnumNames.GetName(AnimState.run))
                    {
                        mainMenuCharList[i].anim.Play(EnumNames.GetName(AnimState.run), 0.05f, true);

                        if (mainMenuCharList[i].m_SoundPlayer != null)
                            mainMenuCharList[i].m_SoundPlayer.Sound_Victory_Stop();

                        mainMenuCharList[i].anim.AnimationSpeed(2);

                        if (mainMenuCharList[i].m_iVnum == 12019 || mainMenuCharList[i].m_iVnum == 13033 || mainMenuCharList[i].m_iVnum == 15023)
                        {
                            emilyObj.anim.Play(EnumNames.GetName(AnimState.run), 0.05f, true);

                            if (emilyObj.m_SoundPlayer != null)
                                emilyObj.m_SoundPlayer.Sound_Victory_Stop();

                            emilyObj.anim.AnimationSpeed(2);
                        }
                    }

                    // While walking right, the character faces 90 degrees around y.
                    mainMenuCharList[i].transform.rotation = Quaternion.Euler(0, 90, 0);

                    mainMenuCharList[i].transform.localPosition = new Vector3(
                        mainMenuCharList[i].transform.localPosition.x + (charMoveSpeed * Time.deltaTime),
                        mainMenuCharList[i].transform.localPosition.y,
                        mainMenuCharList[i].transform.localPosition.z);
                }
            }
            if (excuteUpdateCount == mainMenuCharList.Count)
            {
                bAllMoveOK = true;

                for (int i = 0; i < charPosList.Length; i++)
                {
                    charPosList[i].x = charMoveRightPosXList[rightcharPosIndex[i]];
                }
            }
            return;
        }
    }

    /// <summary>
    /// Eases character idx toward its left-layout rotation. Each frame, Lerp covers Time.deltaTime
    /// * charRotSpeed of the remaining rotation, for example 0.02 * 25 = 0.5, so half the remaining
    /// angle. Once the y angle is within 1 degree, the target rotation is set exactly and the
    /// coroutine ends.
    /// </summary>
    IEnumerator StartCharLeftRot(int idx)
    {
        float errorAngle = 1;
        while (true)
        {
            mainMenuCharList[idx].transform.rotation = Quaternion.Lerp(
                                                        mainMenuCharList[idx].transform.rotation,
                                                        Quaternion.Euler(charLeftRotList[idx]),
                                                        Time.deltaTime * charRotSpeed);

            float diffAngle = Mathf.Abs(mainMenuCharList[idx].transform.rotation.eulerAngles.y - charLeftRotList[idx].y);
            if (diffAngle <= errorAngle)
            {
                mainMenuCharList[idx].transform.rotation = Quaternion.Euler(charLeftRotList[idx]);
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Same easing as StartCharLeftRot, toward charRightRotList[idx].
    /// </summary>
    IEnumerator StartCharRightRot(int idx)
    {
        float errorAngle = 1;

        while (true)
        {
            mainMenuCharList[idx].transform.rotation = Quaternion.Lerp(
                                                        mainMenuCharList[idx].transform.rotation,
                                                        Quaternion.Euler(charRightRotList[idx]),
                                                        Time.deltaTime * charRotSpeed);

            float diffAngle = Mathf.Abs(mainMenuCharList[idx].transform.eulerAngles.y - charRightRotList[idx].y);
            if (diffAngle <= errorAngle)
            {
                mainMenuCharList[idx].transform.rotation = Quaternion.Euler(charRightRotList[idx]);
                break;
            }
            yield return null;
        }
    }
}
