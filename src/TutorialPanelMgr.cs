/*
 * Plays a scripted dialogue sequence over the scene. SetDialogueData copies a list of DialogueData
 * entries and shows the panel, and Update then takes entries from the front one at a time, but
 * only after SetCinemaInFinish has set bCinema. bUpdate works as a lock: Update sets it before
 * handing the first entry to a handler chosen by dialogueType, and that handler, or NextStep after
 * a click, clears it so the next entry runs. bFinish is a shared signal that the public finish
 * methods set and the coroutines poll. Once the list is empty, Update disables both cinema
 * animations, and SetCinemaOutFinish destroys the spawned objects, restores Time.timeScale and
 * hides the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TutorialPanelMgr : MonoBehaviour
{
    /// <summary>
    /// Voice clip player for desc-panel lines; it is stopped when the speaker changes or an eOut
    /// entry closes the panel.
    /// </summary>
    public AudioSource                      m_charSound;
    public GameObject whiteBg;
    public Image dialogueBg;
    public GameObject descPanel;
    public GameObject namePanel;
    public GameObject skipBtn;
    public TextAnimation  descText;
    public Text nameText;
    public CinemaAnimation cinemaBg1;
    public CinemaAnimation cinemaBg2;
    public GameObject lordPanel;
    public TextAnimation  lordText;
    public Animation lordSpeech;
    public Image lordEmotion;

    public Image heroIcon;

	/// <summary>
	/// While true, Update does nothing; it stays true from dispatch until a handler finishes or the
	/// player advances with NextStep.
	/// </summary>
	bool bUpdate = false;
    
    //캐릭터 위치
    public List<GameObject> charPosList = new List<GameObject>();

    /// <summary>
    /// Hero objects spawned by CoCharReg, found again through baseObj.heroElement.heroID for exit
    /// moves and removal.
    /// </summary>
    List<CharObj> arrCharList;
    /// <summary>
    /// NPC objects spawned by CoNarratorReg, found again by GameObject name in the "NPCnn" form.
    /// </summary>
    List<NpcObj> arrObjList;
    /// <summary>
    /// Set from outside to release a coroutine that is waiting, and reset after each entry so a
    /// stale signal is not carried over.
    /// </summary>
    bool bFinish = false;
    /// <summary>
    /// Stays false until SetCinemaInFinish, so no entry is processed while the cinema bars are
    /// still animating in.
    /// </summary>
    bool bCinema = false;
    ScaleAnimation scaleObj;
    bool isClick = false;
    
    /// <summary>
    /// Tells NextStep whether descText or lordText is the text currently waiting for clicks.
    /// </summary>
    eDialogueType dialogType = eDialogueType.eLine;

    /// <summary>
    /// When true, SetCinemaOutFinish leaves Time.timeScale as it is, which is 0 if a battle was
    /// paused by SetDialogueData.
    /// </summary>
    bool bEndStop = false;

    /// <summary>
    /// Cleared by SetDialogueData and set by SetCinemaOutFinish, so other code can poll whether the
    /// whole sequence has ended.
    /// </summary>
    public bool dialogueEnd = false;

    /// <summary>
    /// Speaker of the line shown in the desc panel; CoLineReg compares it with the next entry to
    /// decide whether the panel must close first.
    /// </summary>
    int                                     iHeroID         = 0;
    List<DialogueData>                      dialogueDataList = new List<DialogueData>();

    void Awake()
    {
        arrCharList = new List<CharObj>();
        arrCharList.Clear();

        arrObjList = new List<NpcObj>();
        arrObjList.Clear();
        // Links each TextAnimation to the LocalizedText on the same object, which it animates.
        descText.animText  = descText.GetComponent<LocalizedText>();
        lordText.animText  = lordText.GetComponent<LocalizedText>();
        

        scaleObj  = descPanel.gameObject.GetComponent<ScaleAnimation>();
    }

    void OnEnable()
    {
        // Resets every panel on each activation, so a new sequence starts hidden except for the
        // cinema bars, and the skip button appears only once the cinema-in has finished.
        whiteBg.SetActive(false);
        descPanel.SetActive(false);
        namePanel.SetActive(false);
        cinemaBg1.gameObject.SetActive(true);
        cinemaBg2.gameObject.SetActive(true);
		lordPanel.SetActive(false);
        dialogueBg.sprite = null;
        dialogueBg.gameObject.SetActive(false);
        skipBtn.SetActive(false);
    }

    // Use this for initialization
    void Start ()
    {
    
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Waits both for the cinema-in to finish and for the previous entry to release the lock.
        if (bUpdate == true || bCinema == false)
            return;
			
		// With no entries left, Update locks itself and starts closing the cinema bars.
		if (dialogueDataList.Count == 0)
        {
            bUpdate = true;
            cinemaBg1.SetDisable();
            cinemaBg2.SetDisable();
            return;
        }
        
		// The lock is taken before dispatch, so the next frame cannot start a second handler for
		// the same entry.
		bUpdate = true;
		
        // Only the front entry is handled; every handler removes it from the list when it is done.
        switch(dialogueDataList[0].dialogueType)
        {
        case eDialogueType.eChar:
            StartCoroutine(CoCharReg());
            break;
        case eDialogueType.eNarrator:
            StartCoroutine(CoNarratorReg());
            break;
        case eDialogueType.eLordLine:
		  	LordLineReg();
			break;
        case eDialogueType.eLine:
		  	StartCoroutine(CoLineReg());
			break;
        }
    }
    

    /// <summary>
    /// Brings a hero model in or sends one out. On eIn it spawns the model into a slot; on any
    /// other value it starts the exit move of the matching hero already on screen.
    /// </summary>
    IEnumerator CoCharReg()
    {
		lordPanel.SetActive(false);
		// This local hides the iHeroID field, so speaker tracking in CoLineReg is not affected
		// here.
		int iHeroID = dialogueDataList[0].heroID;
		// A positive dialogueBg is used as a number in the sprite path; zero or less hides the
		// background.
		if(dialogueDataList[0].dialogueBg > 0)
		{
			dialogueBg.sprite = BundleResources.Load<Sprite>("Texture/DialogueBg/"+dialogueDataList[0].dialogueBg);
			dialogueBg.gameObject.SetActive(true);
		}
		else
		{
			dialogueBg.gameObject.SetActive(false);
		}
		if(dialogueDataList[0].dialogueInOut == eInOutType.eIn)
        {
            CharObj prefab = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(iHeroID);
            if (prefab != null)
            {

                // Spawned far off at height 10000, then reparented and placed locally within the
                // same frame.
                GameObject obj = (GameObject)Instantiate(prefab.gameObject, new Vector3(0, 10000, 0), Quaternion.identity);

                MoveAnimation moveObj = obj.gameObject.AddComponent<MoveAnimation>();
                moveObj.SetDialogueData(dialogueDataList[0].dialogueFrom, true);

                CharObj charObj = obj.gameObject.GetComponent<CharObj>();

                charObj.bRootBone = false;
                charObj.baseObj = new BaseObj(iHeroID);
                // The dictionary indexer throws if the hero ID has no entry, so every eIn hero
                // must exist in heroElementDic.
                charObj.baseObj.heroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[iHeroID];

                //캐릭터를 캐릭터 위치에 Parent로 배치한다.
                charObj.transform.SetParent(charPosList[dialogueDataList[0].dialogueTo-1].transform);

                // Starts 10 units to the left or right of the slot, on the side given by
                // dialogueFrom.
                if(dialogueDataList[0].dialogueFrom == eCharInfo.eLeft)
				{
					charObj.transform.localPosition = new Vector3(-10, 0, 0);
				}
				else
				{
					charObj.transform.localPosition = new Vector3(10, 0, 0);
				}
				
				// A flip is done by mirroring the x scale, not by rotating.
				if(dialogueDataList[0].bFlip == true)
				{
					charObj.transform.localScale = new Vector3(-1, 1, 1);
				}
				else
				{
					charObj.transform.localScale = new Vector3(1, 1, 1);
				}
				// The base yaw of 180 is offset by fAngle; for example, an fAngle of 20 gives a
				// yaw of 200 degrees.
				charObj.transform.localRotation = Quaternion.Euler(0f,180 + dialogueDataList[0].fAngle,0f);

                // The clip names are stored on the prefab asset, not on the spawned copy.
                prefab.animNameList = charObj.anim.AddClipsFromResources();
                charObj.TutorialChar(EnumNames.GetName(AnimState.stand_pose));

                if(iHeroID == 12019 || iHeroID == 13033 || iHeroID == 15023)
                {
                    //유디와 타탄, 하무르는 활 무기도 등에 가지고 있기 때문에 그도 세팅을 해준다
                    CharObj emilyPrefab = EpicTales.s_Instance.m_protoDataMgr.GetCharObj("WorldObj/Player/1207_Emily");
                    GameObject tempObj = (GameObject)Instantiate(emilyPrefab.gameObject, Vector3.zero, Quaternion.identity);
                    CharObj emilyObj = tempObj.GetComponent<CharObj>();

                    charObj.bRootBone = false;
                    emilyObj.transform.SetParent(charObj.transform);
                    
                    // The extra object is a child of the hero, and its x offset of 0.25 changes
                    // sign with the flip so it stays on the same side of the mirrored model.
                    if(dialogueDataList[0].bFlip == true)
	        		{
	        			emilyObj.transform.localScale = new Vector3(-1, 1, 1);
        				emilyObj.transform.localPosition = new Vector3(-0.25f, 0, -0.5f);
	        		}
	        		else
	        		{
	        			emilyObj.transform.localScale = new Vector3(1, 1, 1);
        				emilyObj.transform.localPosition = new Vector3(0.25f, 0, -0.5f);
	        		}
	        		
                    emilyObj.transform.localRotation = Quaternion.Euler(0f,0f,0f);
	                    
                    emilyPrefab.animNameList = emilyObj.anim.AddClipsFromResources();

                    emilyObj.TutorialChar(EnumNames.GetName(AnimState.stand_pose));
                }

                arrCharList.Add(charObj);
            }
        }
        else
        {
            // Only the first hero with a matching ID receives the exit move.
            for (int i = 0; i < arrCharList.Count; i++)
            {
                if (arrCharList[i].baseObj.heroElement.heroID == iHeroID)
                {
                    MoveAnimation moveObj = arrCharList[i].gameObject.GetComponent<MoveAnimation>();
                    moveObj.SetDialogueData(dialogueDataList[0].dialogueFrom, false);
                    break;
                }
            }

			// For the last entry, the coroutine waits until SetCharFinish confirms the exit;
			// otherwise the list would empty and Update would close the cinema while the hero is
			// still leaving.
			if(dialogueDataList.Count == 1)
			{
				while(!bFinish)
				{
					yield return null;
				}
			}
        }
        
        // Removing the entry and clearing the lock hand control back to Update for the next entry.
        if(dialogueDataList.Count > 0)
        {
            dialogueDataList.RemoveAt(0);
        }
        bFinish = false;
       	bUpdate = false;
    }
    
    IEnumerator CoNarratorReg()
    {
		lordPanel.SetActive(false);
		// NPC names come from the absolute heroID padded to two digits: -3 gives "NPC03" and 12
		// gives "NPC12".
		string npcPath = string.Format("NPC{0:00}", Mathf.Abs(dialogueDataList[0].heroID));
		if(dialogueDataList[0].dialogueBg > 0)
		{
			dialogueBg.sprite = BundleResources.Load<Sprite>("Texture/DialogueBg/"+dialogueDataList[0].dialogueBg);
			dialogueBg.gameObject.SetActive(true);
		}
		else
		{
			dialogueBg.gameObject.SetActive(false);
		}
		if(dialogueDataList[0].dialogueInOut == eInOutType.eIn)
        {
		    GameObject npcObj = BundleResources.Load("Prefabs/NPC/"+npcPath) as GameObject;
			if (npcObj != null)
            {
                GameObject obj = (GameObject)Instantiate(npcObj.gameObject, new Vector3(0, 10000, 0), Quaternion.identity);

                // Renaming to the prefab name drops Unity's "(Clone)" suffix, so lookups by
                // npcPath can match only if the prefab itself is named that way.
                obj.name = npcObj.name;

                MoveAnimation moveObj = obj.gameObject.AddComponent<MoveAnimation>();
                moveObj.SetDialogueData(dialogueDataList[0].dialogueFrom, true);

                NpcObj npcFace = obj.gameObject.GetComponent<NpcObj>();
                if(npcFace != null)
                {
                    npcFace.SetFace(dialogueDataList[0].heroID, dialogueDataList[0].emotion);
                }

                //캐릭터를 캐릭터 위치에 Parent로 배치한다.
                obj.transform.SetParent(charPosList[dialogueDataList[0].dialogueTo-1].transform);

                if(dialogueDataList[0].dialogueFrom == eCharInfo.eLeft)
				{
					obj.transform.localPosition = new Vector3(-10, 0, 0);
				}
				else
				{
					obj.transform.localPosition = new Vector3(10, 0, 0);
				}
				
				if(dialogueDataList[0].bFlip == true)
				{
					// NPCs use double scale, with the flip applied as a negative x.
					obj.transform.localScale = new Vector3(-2, 2, 2);
				}
				else
				{
					obj.transform.localScale = new Vector3(2, 2, 2);
				}
				obj.transform.localRotation = Quaternion.Euler(0f,180,0f);

				// Collects every Renderer under this manager's own GameObject, not just under the
				// new NPC, and moves all of them to the Tutorial layer.
				Renderer[] myRenderer = gameObject.GetComponentsInChildren<Renderer>();
                int layer = LayerMask.NameToLayer("Tutorial");
				for(int i = 0 ; i < myRenderer.Length ; i++)
				{
					if(myRenderer[i] == null)
					{
						continue;
					}
					myRenderer[i].gameObject.layer = layer;
				}

                // npcFace may be null if the prefab has no NpcObj. In that case the spawned object
                // is destroyed and nothing is added to the list.
                if(npcFace != null)
                {
                    arrObjList.Add(npcFace);
                }
                else
                {
                    Destroy(obj);
                }
            }
        }
        else
        {
            // Exit for an NPC: the first object whose name equals npcPath starts moving out.
            for (int i = 0; i < arrObjList.Count; i++)
            {
                if (arrObjList[i].gameObject.name == npcPath)
                {
                    MoveAnimation moveObj = arrObjList[i].gameObject.GetComponent<MoveAnimation>();
                    moveObj.SetDialogueData(dialogueDataList[0].dialogueFrom, false);
                    break;
                }
            }

			// As with heroes, the last entry waits for SetNpcFinish so the cinema does not close
			// before the NPC has left.
			if(dialogueDataList.Count == 1)
			{
				while(!bFinish)
				{
					yield return null;
				}
			}
        }
        
        if(dialogueDataList.Count > 0)
        {
            dialogueDataList.RemoveAt(0);
        }
        bFinish = false;
       	bUpdate = false;
    }
	
	/// <summary>
	/// Handles a lord line without a coroutine. eIn shows the lord panel and leaves the lock set
	/// until NextStep; eOut hides the panel and unlocks at once.
	/// </summary>
	void LordLineReg()
	{
		descPanel.SetActive(false);
		
		eInOutType inout = dialogueDataList[0].dialogueInOut;

		if(dialogueDataList[0].dialogueBg > 0)
		{
			dialogueBg.sprite = BundleResources.Load<Sprite>("Texture/DialogueBg/"+dialogueDataList[0].dialogueBg);
			dialogueBg.gameObject.SetActive(true);
		}
		else
		{
			dialogueBg.gameObject.SetActive(false);
		}
        //In일때는 글자를 Write해주고 Out일때는 글자를 Clear만 하도록 한다. 기획서 수정사항(2014-04-04)참조
        if(inout == eInOutType.eIn)
        {
			// The translated string is used first; an empty result falls back to the inline
			// dialogueDesc.
			string msg = Translation.GetStr(dialogueDataList[0].dialogueDescID);
			if(string.IsNullOrEmpty(msg) == true)
			{
				msg = dialogueDataList[0].dialogueDesc;
			}
           	// Any "{" makes the text a format string, with {0} replaced by the player name; "Hi
           	// {0}" becomes "Hi " plus the name. A brace that is not a valid placeholder makes
           	// string.Format throw.
           	if(msg.IndexOf("{") >= 0)
			{
				msg = string.Format(msg, EpicTales.s_Instance.m_playerName);
			}
			lordText.SetText(msg);
			int iEmotion = dialogueDataList[0].emotion;
			// Emotions outside 1 to 9 fall back to 1, which matches the clip range in
			// lordSpeechPlay.
			if(iEmotion < 1 || iEmotion > 9)
				iEmotion = 1;
			StartCoroutine(lordSpeechPlay(iEmotion));
           	lordPanel.SetActive(true);
        }
        else
        {
			lordPanel.SetActive(false);
        }
        // The entry is removed right away, because all of the work above happens in this one call.
        dialogueDataList.RemoveAt(0);
        bFinish = false;
        
        if(inout == eInOutType.eOut)
        {
			
        	bUpdate = false;
        }
        else
        {
	        dialogType = eDialogueType.eLordLine;
	        isClick = true;
        }
	}

    /// <summary>
    /// Shows one line in the desc panel. It may first close the panel for a new speaker, then sets
    /// the name, icon and panel position, waits for bFinish, and only then types the text and plays
    /// the voice.
    /// </summary>
    IEnumerator CoLineReg()
    {
		lordPanel.SetActive(false);
		
		eInOutType inout = dialogueDataList[0].dialogueInOut;

		if(dialogueDataList[0].dialogueBg > 0)
		{
			dialogueBg.sprite = BundleResources.Load<Sprite>("Texture/DialogueBg/"+dialogueDataList[0].dialogueBg);
			dialogueBg.gameObject.SetActive(true);
		}
		else
		{
			dialogueBg.gameObject.SetActive(false);
		}

        //In일때는 글자를 Write해주고 Out일때는 글자를 Clear만 하도록 한다. 기획서 수정사항(2014-04-04)참조
        if(inout == eInOutType.eIn)
        {
			string msg = Translation.GetStr(dialogueDataList[0].dialogueDescID);
			if(string.IsNullOrEmpty(msg) == true)
			{
				msg = dialogueDataList[0].dialogueDesc;
			}
			//특정 이펙트등을 보여줘야 하는 경우
			if(string.IsNullOrEmpty(msg) && dialogueDataList[0].heroID < 0)
			{
				string npcPath = string.Format("NPC{0:00}", Mathf.Abs(dialogueDataList[0].heroID));
				for (int i = 0; i < arrObjList.Count; i++)
				{
					if (arrObjList[i].gameObject.name == npcPath)
					{
						arrObjList[i].SetFace(dialogueDataList[0].heroID, dialogueDataList[0].emotion);
						break;
					}
				}
				dialogueDataList.RemoveAt(0);
		        bFinish = false;
		       	bUpdate = false;
		        yield break;
			}
			
			//조건이 모두 충족되야지만 Desc를 전환해줄 수 있다.
			if(descPanel.activeSelf == true && iHeroID != dialogueDataList[0].heroID)
			{
				scaleObj.SetDialogueData();

				while(!bFinish)
				{
					yield return null;
				}
				bFinish = false;
				descPanel.SetActive(false);
				if(m_charSound.isPlaying)
                {
                    m_charSound.Stop();
                }
			}
			
            iHeroID = dialogueDataList[0].heroID;
            descText.SetText(string.Empty);
            // heroID 0 means an unnamed line, so the name panel is hidden.
            if (dialogueDataList[0].heroID == 0)
            {
                namePanel.SetActive(false);
            }
            else
            {
                if (dialogueDataList[0].heroID > 0)
                {
                    // A hero ID that is not in the dictionary hides the name panel and leaves the
                    // icon unchanged.
                    if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(dialogueDataList[0].heroID))
                    {
                        nameText.text = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[dialogueDataList[0].heroID].heroNameID);
                        namePanel.SetActive(true);

                        heroIcon.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[dialogueDataList[0].heroID].heroIcon);
                    }
                    else
                    {
                        namePanel.SetActive(false);
                    }

                }
				else
				{
					// A negative ID also updates the face of the matching NPC on screen, if one is
					// there.
					string npcPath = string.Format("NPC{0:00}", Mathf.Abs(dialogueDataList[0].heroID));
					for (int i = 0; i < arrObjList.Count; i++)
					{
						if (arrObjList[i].gameObject.name == npcPath)
						{
							arrObjList[i].SetFace(dialogueDataList[0].heroID, dialogueDataList[0].emotion);
							break;
						}
					}
				
					// IDs -1 to -6 each pick a fixed translation entry; any other negative ID
					// keeps whatever nameText held before.
					if(dialogueDataList[0].heroID == -1)
					{
						nameText.text = Translation.GetStr(10152);
					}
					else if(dialogueDataList[0].heroID == -2)
					{
						nameText.text = Translation.GetStr(10153);
					}
					else if(dialogueDataList[0].heroID == -3)
					{
						nameText.text = Translation.GetStr(10154);
					}
					else if(dialogueDataList[0].heroID == -4)
					{
						nameText.text = Translation.GetStr(10155);
					}
					else if(dialogueDataList[0].heroID == -5)
					{
						nameText.text = Translation.GetStr(10156);
					}
					else if(dialogueDataList[0].heroID == -6)
					{
						nameText.text = Translation.GetStr(10151);
					}
					namePanel.SetActive(true);
				
					// The icon path combines the absolute ID and the emotion: heroID -2 with
					// emotion 3 gives "Texture/NPCIcon/2_3".
					string npcIconPath = string.Format("{0}_{1}", Mathf.Abs(dialogueDataList[0].heroID),dialogueDataList[0].emotion);
					heroIcon.sprite = BundleResources.Load<Sprite>("Texture/NPCIcon/"+npcIconPath);
				}
				nameText.gameObject.SetActive(false);
				nameText.gameObject.SetActive(true);
            }

            //다이얼로그 대사의 위치 설정
            if (dialogueDataList[0].dialogueTo > 0)
            {
                float fPosX = charPosList[dialogueDataList[0].dialogueTo - 1].transform.localPosition.x;

                if (dialogueDataList[0].dialogueTo > 3)
                {
                    descPanel.transform.localPosition = new Vector3(fPosX - 325.0f, descPanel.transform.localPosition.y, descPanel.transform.localPosition.z);
                }
                else
                {
                    descPanel.transform.localPosition = new Vector3(fPosX + 325.0f, descPanel.transform.localPosition.y, descPanel.transform.localPosition.z);
                }
            }
            
            // If the panel is already open for the same speaker, bFinish is set so the wait below
            // passes at once; a panel that was just activated keeps the wait going until some
            // caller sets bFinish.
            if(descPanel.activeSelf)
            {
                bFinish = true;
            }
            else
            {
            	descPanel.SetActive(true);
            }
        }
        else
        {
            // eOut clears the speaker, so the next eIn line does not trigger the speaker-change
            // close.
            iHeroID = 0;
            scaleObj.SetDialogueData();
        }

        while(!bFinish)
        {
            yield return null;
        }
        // The count check guards against AllSkip having emptied the list during the wait.
        if(dialogueDataList.Count > 0)
        {
            if(inout == eInOutType.eIn)
            {
				string msg = Translation.GetStr(dialogueDataList[0].dialogueDescID);
				if(string.IsNullOrEmpty(msg) == true)
				{
					msg = dialogueDataList[0].dialogueDesc;
				}
	            descText.SetText(msg);

                if(string.IsNullOrEmpty(dialogueDataList[0].charSound) == false)
                {
                    AudioClip clip = BundleResources.Load<AudioClip>("Sound/DialogueSound/"+dialogueDataList[0].charSound);
                    if(clip != null)
                    {
                        m_charSound.clip = clip;
                        m_charSound.Play();
                    }
                }
            }
            dialogueDataList.RemoveAt(0);
        }
        bFinish = false;
        
        // eOut closes the panel and unlocks at once; eIn stays locked until NextStep is clicked.
        if(inout == eInOutType.eOut)
        {
        	descPanel.SetActive(false);
        	bUpdate = false;
            if(m_charSound.isPlaying)
            {
                m_charSound.Stop();
            }
        }
        else
        {
	        dialogType = eDialogueType.eLine;
	        isClick = true;
        }
    }


    //다이얼로그 하나의 단위로 있을때. 전체 진행 시나리오 파일
    public void SetDialogueData(int idx , bool bEndTime = false)
    {
        if(EpicTales.s_Instance != null)
            EpicTales.s_Instance.isTutorial = true;
            
        dialogueEnd = false;
        if(BattleMgr.s_Instance != null)
            Time.timeScale = 0;

        bEndStop = bEndTime;
        descPanel.SetActive(false);
        namePanel.SetActive(false);

        dialogueDataList.Clear();
        // The list is copied so that RemoveAt during playback does not consume the stored data.
        dialogueDataList = new List<DialogueData>(EpicTales.s_Instance.m_protoDialogueMgr.dialogueElementDic[idx].dialogueDataList);
        bUpdate = false;


        // Index 10 alone also shows the white background, which SetCinemaOutFinish hides again.
        if(idx == 10)
        {
            whiteBg.SetActive(true);
        }
        // Activation triggers OnEnable, which resets the panels.
        this.gameObject.SetActive(true);
    }


    public void SetDescFinish()
    {
        bFinish = true;
    }

    public void SetCinemaInFinish()
    {
        bCinema = true;
        skipBtn.SetActive(true);
    }

    /// <summary>
    /// Ends the sequence: it destroys every spawned hero and NPC and restores speed unless bEndStop
    /// is set. Outside battle the speed becomes 1; in a tutorial stage it is 1.5 with bLockBtn and
    /// 1 without; elsewhere beforeSpeedBattle runs and its result is multiplied by 1.5 when
    /// bLockBtn is set.
    /// </summary>
    public void SetCinemaOutFinish()
    {
        for(int i = 0 ; i < arrCharList.Count ; i++)
        {
            Destroy(arrCharList[i].gameObject);
        }
        arrCharList.Clear();

        for(int i = 0 ; i < arrObjList.Count ; i++)
        {
            Destroy(arrObjList[i].gameObject);
        }
        arrObjList.Clear();

        if(bEndStop == false)
        {
            if(BattleMgr.s_Instance == null)
            {
                Time.timeScale = 1f;
            }
            else
            {
                if(EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
                {
                    if(BattleMgr.s_Instance.bLockBtn == true)
                    {
                        Time.timeScale = 1.5f;
                    }
                    else
                    {
                        Time.timeScale = 1f;
                    }
                }
                else
                {

                    if(BattleMgr.s_Instance.bLockBtn == true)
                    {
                        BattleMgr.s_Instance.beforeSpeedBattle();
                        Time.timeScale = Time.timeScale * 1.5f;
                    }
                    else
                    {
                        BattleMgr.s_Instance.beforeSpeedBattle();
                    }
                }
            }
        }

        if(EpicTales.s_Instance != null)
        {
            EpicTales.s_Instance.isTutorial = false;
        }

        bCinema = false;
        dialogueEnd = true;
        bUpdate = false;

        whiteBg.SetActive(false);
        this.gameObject.SetActive(false);
    }
    
    //연출씬이 끝난 케릭터 삭제시키기
    public void SetCharFinish(int iHeroID)
    {
        for(int i = 0 ; i < arrCharList.Count ; i++)
        {
            if(arrCharList[i].baseObj.heroElement.heroID == iHeroID)
            {
                Destroy(arrCharList[i].gameObject);
                arrCharList.RemoveAt(i);
                break;
            }
        }
        
        if(dialogueDataList.Count == 1)
        {
            if(dialogueDataList[0].heroID == iHeroID)
            {
                bFinish = true;
            }
        }
    }
    
    /// <summary>
    /// Destroys the first NPC named npcPath and releases CoNarratorReg only when the single
    /// remaining entry maps to the same "NPCnn" name.
    /// </summary>
    public void SetNpcFinish(string npcPath)
    {
        for(int i = 0 ; i < arrObjList.Count ; i++)
        {
            if(arrObjList[i].gameObject.name == npcPath)
            {
                Destroy(arrObjList[i].gameObject);
                arrObjList.RemoveAt(i);
                break;
            }
        }
        
        if(dialogueDataList.Count == 1)
        {
            string npc = string.Format("NPC{0:00}", Mathf.Abs(dialogueDataList[0].heroID));
            if(npc == npcPath)
            {
                bFinish = true;
            }
        }
    }
    
    /// <summary>
    /// A click works in two steps: the first completes any text still being typed, and the second
    /// releases the lock so Update handles the next entry.
    /// </summary>
    public void NextStep()
    {
        if(isClick == false)
            return;
        if(dialogType == eDialogueType.eLine)
        {
            if(descText.GetTextFinish() == false)
            {
                descText.SetTextFinish();
            }
            else
            {
                isClick = false;
                bUpdate = false;
            }
        }
        else if(dialogType == eDialogueType.eLordLine)
        {
            if(lordText.GetTextFinish() == false)
            {
                lordText.SetTextFinish();
            }
            else
            {
                isClick = false;
                bUpdate = false;
            }
        }
    }

    //Skip버튼이 눌렸을때 모두 제0
    public void AllSkip()
    {
        skipBtn.SetActive(false);
        isClick = false;
        bUpdate = false;

        dialogueDataList.Clear();
    }
	
	
	/// <summary>
	/// Maps emotions 1 to 9 to clip names; any other value keeps "01General".
	/// </summary>
	public IEnumerator lordSpeechPlay(int iEmotion)
	{
		lordSpeech.Stop();
		string clipName = "01General";
		if(iEmotion == 1)
		{
			clipName = "01General";
		}
		else if(iEmotion == 2)
		{
			clipName = "02Surprised";
		}
		else if(iEmotion == 3)
		{
			clipName = "03Sad";
		}
		else if(iEmotion == 4)
		{
			clipName = "04Anger";
		}
		else if(iEmotion == 5)
		{
			clipName = "05Joy";
		}
		else if(iEmotion == 6)
		{
			clipName = "06Nervous";
		}
		else if(iEmotion == 7)
		{
			clipName = "07Shocked";
		}
		else if(iEmotion == 8)
		{
			clipName = "08Confused";
		}
		else if(iEmotion == 9)
		{
			clipName = "09Excited";
		}

		lordText.SetTextFinish();
		lordSpeech.Play(clipName);
		
		// In battle timeScale is 0, so the clip is sampled by hand from real time; with a 2 second
		// clip, 0.5 seconds of real time gives a normalizedTime of 0.25. Outside battle, Play
		// alone drives the animation.
		if(BattleMgr.s_Instance != null)
		{
			float lastRealTime = TimeManager.realtimeSinceStartup;
			float progressTime = 0.0f;
	        while (true)
	        {		
				progressTime += TimeManager.realtimeSinceStartup - lastRealTime;
				lastRealTime = TimeManager.realtimeSinceStartup;
	            lordSpeech[clipName].normalizedTime = progressTime / lordSpeech[clipName].length;
	            lordSpeech.Sample();
	            
	            if(progressTime >= lordSpeech[clipName].length)
	            {
	                break;
	            }
	            
	            yield return new WaitForEndOfFrame();
	        }
	    }
	}
}
