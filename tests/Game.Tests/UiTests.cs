/*
 * Checks the UIManager popup flow against EpicTales' live data. The first test shows a portrait
 * popup, pages through it and closes it. It checks that the popup is parented under the popup grid
 * with the backdrop and history state set, and that a second ShowPopup reuses the same instance.
 * The second test checks that the notice popup sits under the game canvas and never touches
 * history or the backdrop. The third test drives ReuseableScroller frame by frame and checks that
 * a fixed pool of cells is rebound as data is removed, replaced, scrolled and cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The UI framework: popups made and reused by UIManager (Init, Show, Hide, history and backdrop),
/// the notice popup over EpicTales' canvas, and the recycling scroll list.
/// </summary>
public class UiTests : GameTest
{
    /// <summary>
    /// Each test gets a fresh manager. The backdrop is hidden first so that the tests can see
    /// ShowPopup turn it on.
    /// </summary>
    static UIManager NewUIManager()
    {
        GameObject go = new GameObject("UIManager");
        UIManager ui = go.AddComponent<UIManager>();
        ui.mg_PopupBackGround.SetActive(false);     // the dimmed backdrop starts hidden
        return ui;
    }

    [Fact]
    public void PopupIsMadeOnceFromItsPrefabShownOnTheGridAndHiddenWithItsHistory()
    {
        UIManager ui = NewUIManager();
        using (Roster.Own(14001, 14011, 15001))
        {
            // The lord icon sets which portrait the popup opens on.
            GameWorld.Tales.m_iLordIcon = 14011;

            ui.ShowPopup(POPUPNAME_E.ChangePortraitPopup);
            ChangePortraitPopup popup = ui.m_ChangePortraitPopup;
            Assert.NotNull(popup);
            Assert.True(popup.gameObject.activeInHierarchy);
            Assert.Same(ui.mt_PopupGrid, popup.transform.parent);
            Assert.Equal(Vector3.zero, popup.transform.localPosition);
            Assert.True(ui.mg_PopupBackGround.activeSelf);
            Assert.Equal(POPUPNAME_E.ChangePortraitPopup, ui.getPopupState());

            // The owned heroes in vnum order, starting on the lord's portrait; paging wraps around.
            popup.SettingPopup();
            // The three owned vnums sort as 14001, 14011 and 15001, so the lord's portrait 14011
            // is page 2 of 3.
            Assert.Equal("2/3", popup.mt_Page.text);
            Assert.Equal(Translation.GetStr(GameWorld.Data.heroElementDic[14011].heroNameID), popup.mt_HeroName.text);
            popup.ClickNext();
            Assert.Equal("3/3", popup.mt_Page.text);
            // Next from the last page wraps to page 1, and Prev from page 1 wraps back to page 3.
            popup.ClickNext();
            Assert.Equal("1/3", popup.mt_Page.text);
            popup.ClickPrev();
            Assert.Equal("3/3", popup.mt_Page.text);

            // OK hides the popup, drops the backdrop and clears the history back to NONE.
            popup.ClickOk();
            Assert.False(popup.gameObject.activeSelf);
            Assert.False(ui.mg_PopupBackGround.activeSelf);
            Assert.Equal(POPUPNAME_E.NONE, ui.getPopupState());

            ui.ShowPopup(POPUPNAME_E.ChangePortraitPopup);
            Assert.Same(popup, ui.m_ChangePortraitPopup);
            Assert.True(popup.gameObject.activeSelf);
            // Showing the popup again activates the cached instance rather than building another
            // one, so the grid still has one child.
            Assert.Equal(1, ui.mt_PopupGrid.childCount);
        }
    }

    [Fact]
    public void NoticeShowsOverTheGameCanvasOutsideThePopupHistory()
    {
        UIManager ui = NewUIManager();
        ui.ShowPopup(POPUPNAME_E.NoticePopup);
        NoticePopup notice = ui.m_NoticePopup;
        Assert.NotNull(notice);
        Assert.Equal("Canvas", notice.transform.parent.name);
        Assert.Same(GameWorld.Tales.transform, notice.transform.parent.parent);
        // The notice stays off the history and leaves the backdrop hidden.
        Assert.Equal(POPUPNAME_E.NONE, ui.getPopupState());
        Assert.False(ui.mg_PopupBackGround.activeSelf);

        notice.Setting(Translation.GetStr(6075));
        // The notice shows the translated string for id 6075.
        Assert.Equal("Player name invalid.", notice.mt_Msg.text);
        Assert.True(notice.gameObject.activeSelf);
        notice.PopupHide();
        Assert.False(notice.gameObject.activeSelf);

        // The next notice reuses the one on the canvas.
        ui.ShowPopup(POPUPNAME_E.NoticePopup);
        Assert.Same(notice, ui.m_NoticePopup);
        Assert.True(notice.gameObject.activeSelf);
    }

    [Fact]
    public void ScrollerFillsOnlyTheCellsInViewAndRebindsThemOnChange()
    {
        GameObject list = new GameObject("List");
        GameObject grid = new GameObject("Grid");
        grid.transform.SetParent(list.transform);
        GameObject template = new GameObject("Cell");
        template.SetActive(false);
        DialogueTestCell cellScript = template.AddComponent<DialogueTestCell>();
        GameObject label = new GameObject("Key");
        label.transform.SetParent(template.transform);
        cellScript.keyText = label.AddComponent<Text>();

        // With three visible lines of 50 units each, the scroller builds four cells from the
        // inactive template: one per line plus one for the row scrolling in.
        ReuseableScroller scroller = list.AddComponent<ReuseableScroller>();
        scroller.m_CellPrefab = template;
        scroller.m_iViewLineCount = 3;
        scroller.m_fCellHeight = 50f;
        for (int i = 0; i < 10; i++)
            scroller.Add(new DialogueTestCellInfo { idx = i, keyNum = 100 + i });
        EngineLoop.RunFrame(1f / 30f);

        // Three lines in view plus the one scrolling in, each cell at its row's place.
        Assert.Equal(new[] { "100", "101", "102", "103" }, Shown(grid));
        // Row 3 sits at -3 × 50 = -150.
        Assert.Equal(-150f, grid.transform.GetChild(3).localPosition.y, 3);

        // Removing row 0 shifts every later row up by one, and the next frame rebinds the same
        // cells.
        scroller.RemoveAt(0);
        EngineLoop.RunFrame(1f / 30f);
        Assert.Equal(new[] { "101", "102", "103", "104" }, Shown(grid));

        // Setting an item through the indexer rebinds its visible cell at once, with no frame
        // needed.
        scroller[1] = new DialogueTestCellInfo { idx = 1, keyNum = 555 };
        Assert.Equal(new[] { "101", "555", "103", "104" }, Shown(grid));

        // Scrolling two lines down shows rows 2..5 in the same four cells.
        grid.transform.localPosition = new Vector3(0f, 100f, 0f);
        EngineLoop.RunFrame(1f / 30f);
        Assert.Equal(new[] { "103", "104", "105", "106" }, Shown(grid));
        Assert.Equal(4, grid.transform.childCount);

        // Fewer rows than cells: the spare cells hide.
        scroller.Clear();
        scroller.Add(new DialogueTestCellInfo { keyNum = 7 });
        EngineLoop.RunFrame(1f / 30f);
        Assert.Equal(new[] { "7" }, Shown(grid));
    }

    /// <summary>
    /// Reads the key text of each active cell in child order; inactive cells are skipped.
    /// </summary>
    static string[] Shown(GameObject grid)
    {
        List<string> texts = new List<string>();
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Transform cell = grid.transform.GetChild(i);
            if (cell.gameObject.activeSelf)
                texts.Add(cell.GetComponent<DialogueTestCell>().keyText.text);
        }
        return texts.ToArray();
    }
}
