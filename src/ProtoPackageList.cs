using System;

/// <summary>
/// One package of the package shop, read from the package list of the version file's URL
/// (PatchManager.coPackageDown).
/// </summary>
[Serializable]
public class ProtoPackageList
{
    /// <summary>Package number, 1-based; indexes the PackageShopElement lists at No - 1.</summary>
    public int No;
    /// <summary>Sale period id; a change restarts the package's buy count.</summary>
    public int CntIdx;
    public string Url = string.Empty;
    public string ImgName = string.Empty;
    /// <summary>Purchases allowed; 0 for no limit.</summary>
    public int BuyCount;
    public int Trophy;
    public string Desc = string.Empty;
    public string EndTime = string.Empty;
}
