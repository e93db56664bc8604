using Xunit;
[Collection(JobWorld.Collection)]
public class JobsShopProbe
{
    readonly JobWorld w;
    public JobsShopProbe(JobWorld world) { w = world; w.Home(); }
    [Fact]
    public void Probe()
    {
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ShowGMMenu");
        w.Type("GMMenu", "4");
        w.Type(null, "12");
        w.Call("GMMenu.GMOpenAdventureStage");
        w.Home();
        string a = "open=" + EpicTales.s_Instance.m_contentOpen + " clear=" + EpicTales.s_Instance.GetNormalAdventureClear(1001, 100106);
        w.Call("MainMenuLowBtnManager.ClickProduction");
        w.Run(5);
        a += " open2=" + EpicTales.s_Instance.m_contentOpen;
        w.Call("ProductionMenuManager.ClickMine");
        a += " mine=" + (UIManager.s_Instance.m_MinePopup == null ? "null" : UIManager.s_Instance.m_MinePopup.gameObject.activeInHierarchy + "/" + UIManager.s_Instance.m_MinePopup.gameObject.activeSelf + " parent " + UIManager.s_Instance.m_MinePopup.transform.parent);
        a += " rocks=" + (UIManager.s_Instance.m_MinePopup == null ? 0 : UIManager.s_Instance.m_MinePopup.m_RockCells.Length);
        Assert.Fail(a + "\n" + string.Join("\n", w.Show()) + w.LogTail(30));
    }
}
