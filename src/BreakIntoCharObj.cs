/*
 * A character that alternates between breaking into the enemy line and returning to its own side.
 * Each OnMove call flips isBreakIntoOn: the first call lands near the active skill's first target
 * object, and the next call goes back to a return spot. Update can also trigger the return early
 * when a subclass's CheckReturnTrigger fires. The return spot comes first from a quadrant search
 * for an empty patch near a break-in line. If that search gives Vector3.zero, it falls back to a
 * point behind the farthest character. Every rectangle the search tests is kept in sector4 so
 * OnDrawGizmos can draw it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BreakIntoCharObj : CharObj {

    public bool isBreakIntoOn = false;

    private Texture2D gizmoTex = null;

    #region TEMP_GIZMO
    /// <summary>
    /// Rectangles tested by the most recent quadrant search, in (x, z) ground coordinates.
    /// GetQuadDivLandingPos clears the list, and every level of RecurvFindingSector adds four more.
    /// </summary>
    private List<Rect> sector4 = new List<Rect>();

    #endregion

    /// <summary>
    /// Returns false without moving when no battle manager exists or when BeforeCheckOnMove vetoes
    /// the move. Otherwise it always moves and returns true, toggling between break-in and return
    /// and firing the matching hook after the flag has changed.
    /// </summary>
    protected override bool OnMove(int idx)
    {
        if (BattleMgr.s_Instance == null)
            return false;

        if (BeforeCheckOnMove(idx) == false)
            return false;

        if (isBreakIntoOn == false)
        {
            transform.position = GetLandingPosition(idx);
            isBreakIntoOn = true;

            OnAfterBreakInto(idx);

            return true;
        }

        // Already On BreakIn Status
        transform.position = GetReturnLandingPosition(idx);
        isBreakIntoOn = false;

        OnAfterReturn(idx);

        return true;
    }

    /// <summary>
    /// Lands 2 units toward -x from the first object of the active skill's objList, so that list
    /// must hold at least one entry. For example, a target at x=6 gives a landing x of 4. With no
    /// active skill, the character stays where it is.
    /// </summary>
    protected virtual Vector3 GetLandingPosition(int index)
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.ACTIVE);
        if (skill == null)
            return transform.position;

        Vector3 pos = skill.objList[0].transform.position;
        pos.x -= 2f;
        return pos;
    }

    protected virtual Vector3 GetReturnLandingPosition(int index)
    {
        // Vector3.zero from the sector search is the signal to use the distance-based fallback
        // below.
        Vector3 sectorLandingPos = GetQuadDivLandingPos();
        if (sectorLandingPos != Vector3.zero)
            return sectorLandingPos;

        // [공유 AI - 후방 탐색]
        // 후방의 유저 캐릭터 중 가장 타겟과 거리가 먼 위치
        List<CharObj> allyChar = GetAllyCharList();
        List<CharObj> enemyChar = GetAllyCharList();
        // When both lists are empty, this unflattened own position is the result.
        Vector3 posMain = transform.position;

        if (enemyChar.Count > 0)
        {
            CharObj farCorner = null;
            float fMaxAccumDist = 0f;

            // Picks the listed character, other than self or a summon, with the largest x distance
            // from this one. Ties keep the earlier entry. If nobody qualifies, posMain stays at
            // the character's own position.
            for (int i = 0; i < enemyChar.Count; i++)
            {
                if (enemyChar[i] == this || enemyChar[i].IsSummon())
                    continue;

                float fDist = Mathf.Abs(transform.position.x - enemyChar[i].transform.position.x);
                if (fDist > fMaxAccumDist)
                {
                    fMaxAccumDist = fDist;
                    farCorner = enemyChar[i];
                }
            }

            if (farCorner != null)
            {
                posMain = farCorner.transform.position;
            }

            posMain = new Vector3(posMain.x, 0, posMain.z);
            if (farCorner != null)
            {
                // Steps back from that character along its facing by half of this character's
                // attack range. For example, a range of 4 and a facing of +x move the point 2
                // units toward -x.
                posMain += farCorner.transform.forward * -((float)baseObj.m_fAttackRange / 2.0f);
            }
        }

        // [공유 AI] 이 캐릭터와 가장 거리가 먼 아군 캐릭터의 후방 위치로 되돌아 감
        if (allyChar.Count > 0)
        {
            CharObj farReturner = null;
            float fMaxAccumDist = 0f;

            // Same farthest-in-x selection as above, but it also skips allies that are themselves
            // in break-in state, so returning characters don't aim for someone who is away.
            for (int i = 0; i < allyChar.Count; i++)
            {
                if (allyChar[i] == this || allyChar[i].IsSummon())
                    continue;

                if (allyChar[i] is BreakIntoCharObj)
                {
                    BreakIntoCharObj allyObj = allyChar[i] as BreakIntoCharObj;
                    if (allyObj.isBreakIntoOn)
                        continue;
                }

                float fDist = Mathf.Abs(transform.position.x - allyChar[i].transform.position.x);
                if (fDist > fMaxAccumDist)
                {
                    fMaxAccumDist = fDist;
                    farReturner = allyChar[i];
                }
            }

            Vector3 returnPos = posMain;
            if (farReturner != null)
            {
                returnPos = farReturner.transform.position;
            }

            Vector3 backwardPos = new Vector3(returnPos.x, 0, returnPos.z);
            if (farReturner != null)
            {
                backwardPos += farReturner.transform.forward * -((float)baseObj.m_fAttackRange / 2.0f);
            }

            // With no qualifying ally, this is posMain flattened to y=0.
            return backwardPos;
        }

        return posMain;
    }

    /// <summary>
    /// Hook that lets subclasses veto both OnMove and the automatic ReturnAction. The default
    /// allows them.
    /// </summary>
    protected virtual bool BeforeCheckOnMove(int index)
    {
        return true;
    }

    /// <summary>
    /// The default never requests a return, so Update only returns a character automatically when a
    /// subclass overrides this.
    /// </summary>
    protected virtual bool CheckReturnTrigger()
    {
        return false;
    }

    public override void Update()
    {
        base.Update();

        if (BattleMgr.s_Instance == null)
            return;

        if (isBreakIntoOn && CheckReturnTrigger())
        {
            ReturnAction();
            isBreakIntoOn = false;
            // ReturnAction can bail out early, yet OnAfterReturn still runs, and isBreakIntoOn is
            // cleared here.
            OnAfterReturn(0);
        }
    }

    /// <summary>
    /// Moves to the return spot and then turns to face the main target, if there is one.
    /// </summary>
    protected virtual void ReturnAction()
    {
        if (BeforeCheckOnMove(0) == false)
            return;

        transform.position = GetReturnLandingPosition(0);

        if (m_MainTarget != null)
        {
            gameObject.transform.LookAt(m_MainTarget.transform);
        }
    }

    protected virtual void OnAfterBreakInto(int idx)
    {
        return;
    }

    protected virtual void OnAfterReturn(int idx)
    {
        return;
    }

    /// <summary>
    /// Left empty so that base return handling does nothing for this class, because OnMove and
    /// Update handle the return themselves.
    /// </summary>
    protected override void OnReturn(int idx)
    {
        return;
    }

    /// <summary>
    /// Chooses an x line where break-ins happen, builds a 3 by 6.5 search rectangle from it and
    /// returns the centre of an empty quadrant found there.
    /// </summary>
    protected Vector3 GetQuadDivLandingPos()
    {
        sector4.Clear();

        Vector3 finalOrigin = Vector3.zero;
        float cameraX = BattleMgr.s_Instance.cameraMainTrans.position.x;
        finalOrigin.x += cameraX;

        float breakInLineX = 0f;
        List<CharObj> allyChar = GetAllyCharList();
        List<CharObj> monsterList = GetEnemyCharList();

        // Sentinels: the min starts at 99, so it stays 99 when no other ally exists. The max
        // starts at 0, so it stays 0 when every ally is at x ≤ 0.
        float playerMinX = 99f;
        float playerMaxX = 0f;

        for (int i = 0; i < allyChar.Count; i++)
        {
            if (allyChar[i] == this)
                continue;

            if (allyChar[i].transform.position.x < playerMinX)
                playerMinX = allyChar[i].transform.position.x;

            if (allyChar[i].transform.position.x > playerMaxX)
                playerMaxX = allyChar[i].transform.position.x;
        }
        
        // Dragon battles use a fixed line at x = -7.5.
        if (BattleMgr.IsDragonBattle() == true)
        {
            breakInLineX = -7.5f;
        }
        else if (IsMonster())
        {
            // A max still at 0 means no ally with positive x. In that case, the other monsters'
            // positions are folded in before the line is placed 3 units short of the max. For
            // example, a max of 5 gives a line at 2.
            if (playerMaxX <= 0)
            {
                for (int i = 0; i < monsterList.Count; i++)
                {
                    if (monsterList[i] == this)
                        continue;

                    if (monsterList[i].transform.position.x < playerMinX)
                        playerMinX = monsterList[i].transform.position.x;

                    if (monsterList[i].transform.position.x > playerMaxX)
                        playerMaxX = monsterList[i].transform.position.x;
                }
            }

            breakInLineX = playerMaxX - 3f;
        }
        else
        {
            // For non-monsters, the line is the smallest x. Monster positions are used only when
            // no other ally was seen.
            if (playerMinX >= 99f)
            {
                for (int i = 0; i < monsterList.Count; i++)
                {
                    if (monsterList[i] == this)
                        continue;

                    if (monsterList[i].transform.position.x < playerMinX)
                        playerMinX = monsterList[i].transform.position.x;

                    if (monsterList[i].transform.position.x > playerMaxX)
                        playerMaxX = monsterList[i].transform.position.x;
                }
            }

            breakInLineX = playerMinX;
        }

        float zPaddingRectSize = 3.25f;

        // The rectangle starts at the line and spans 3 units in x. Its y (world z) is -0.75 with a
        // height of 6.5, and because quarters are centred on y, the searched z band runs from -4.0
        // to 2.5.
        Rect quadSource = new Rect(breakInLineX, 2.5f - zPaddingRectSize, 3f, 6.5f);
        DBG.Log("lx: " + breakInLineX);
        // Merges monsters into the ally list so that the crowding count includes both sides.
        allyChar.AddRange(monsterList);
        Vector3 myPos = RecurvFindingSector(quadSource, allyChar);

        // Players expect the spot at or behind their own x, and monsters expect it at or ahead.
        // When the spot falls on the wrong side, the search reruns once on the rectangle shifted 3
        // units back.
        if (IsPlayer())
        {
            if (myPos.x > this.transform.position.x)
            {
                // break in line is behind me
                quadSource = new Rect(breakInLineX - 3f, 2.5f - zPaddingRectSize, 3f, 6.5f);
                return RecurvFindingSector(quadSource, allyChar);
            }
            else
            {
                return myPos;
            }
        }
        else
        {
            if (myPos.x < this.transform.position.x)
            {
                // break in line is behind me
                quadSource = new Rect(breakInLineX + 3f, 2.5f - zPaddingRectSize, 3f, 6.5f);
                return RecurvFindingSector(quadSource, allyChar);
            }
            else
            {
                return myPos;
            }
        }
    }

    /// <summary>
    /// Splits the area into four quarters of half width and half height and counts characters
    /// (other than self) whose (x, z) lies in each quarter. It then takes the least crowded
    /// quarter, with ties going to the lower index. If that quarter is empty, it returns the centre
    /// at y=0; otherwise it recurses into that quarter.
    /// </summary>
    protected Vector3 RecurvFindingSector(Rect source, List<CharObj> checkChars)
    {
        List<Rect> quarterRects = new List<Rect>();

        List<Rect> bestFitList = new List<Rect>();
        float extentY = source.height / 2f;

        // The quarters span from source.y - height/2 to source.y + height/2, so they are centred
        // on source.y rather than starting at it.
        quarterRects.Add(new Rect(source.position.x, source.position.y - extentY, source.width / 2f, source.height/2f));
        quarterRects.Add(new Rect(source.position.x, source.position.y, source.width / 2f, source.height / 2f));

        quarterRects.Add(new Rect(source.position.x + (source.width/2f), source.position.y - extentY, source.width / 2f, source.height / 2f));
        quarterRects.Add(new Rect(source.position.x + (source.width / 2f), source.position.y, source.width / 2f, source.height / 2f));

        sector4.Add(quarterRects[0]);
        sector4.Add(quarterRects[1]);
        sector4.Add(quarterRects[2]);
        sector4.Add(quarterRects[3]);

        int[] quarterChars = new int[4];
        Vector3 returnCandidate = Vector3.zero;

        // Counts start against 10, so if every quarter holds 10 or more characters, index 0 is
        // chosen.
        int minContain = 10;
        int minIdx = 0;

        for (int i = 0; i < quarterRects.Count; i++)
        {            
            for (int j = 0; j < checkChars.Count; j++)
            {
                if (checkChars[j] == this)
                    continue;

                Rect quarterSource = quarterRects[i];

                if (quarterSource.Contains(new Vector2(checkChars[j].transform.position.x, checkChars[j].transform.position.z)))
                {
                    quarterChars[i]++;
                }
            }

            if (minContain > quarterChars[i])
            {
                minIdx = i;
                minContain = quarterChars[i];
            }
        }

        if (minContain == 0)
        {
            returnCandidate = new Vector3(quarterRects[minIdx].center.x, 0f, quarterRects[minIdx].center.y);
            return returnCandidate;
        }
        else
        {
            bestFitList = new List<Rect>(quarterRects);
            // Passing the quarter's y plus half its height, with the quarter's full size, makes
            // the next level's quarters tile exactly this quarter. For example, a 1.5 × 3.25
            // quarter yields 0.75 × 1.625 pieces.
            returnCandidate = RecurvFindingSector(new Rect(bestFitList[minIdx].x, bestFitList[minIdx].y + bestFitList[minIdx].height / 2f, bestFitList[minIdx].width, bestFitList[minIdx].height), checkChars);
        }

        if (returnCandidate != Vector3.zero)
        {
            return returnCandidate;
        }

        return returnCandidate;
    }

    /// <summary>
    /// Draws each recorded sector as a flat wire box at y=0, cycling through four colours by index
    /// modulo 4.
    /// </summary>
    protected virtual void OnDrawGizmos()
    {
        
        Color[] colorList = 
        {
            Color.green,
            Color.blue,
            Color.yellow,
            Color.cyan,
        };

        if (gizmoTex == null)
        {
            gizmoTex = new Texture2D(1, 1);
        }

        Gizmos.color = Color.green;

        for (int i = 0; i < sector4.Count; i++)
        {
            int colorIdx = 0;

            if (i < colorList.Length)
                colorIdx = i;
            else
                colorIdx = i % colorList.Length;

            Gizmos.color = colorList[colorIdx];
            Gizmos.DrawWireCube(new Vector3(sector4[i].center.x, 0, sector4[i].center.y), new Vector3(sector4[i].size.x, 0, sector4[i].size.y));
        }
    }
}
