using System;

/// <summary>
/// One banner of the banner popup, read from the ads list of the version file's URL
/// (PatchManager) or made up for the package offers (UIManager.BannersAndEffects).
/// </summary>
[Serializable]
public class ProtoADSList
{
    public int ADSNo;
    /// <summary>Image URL, or the package name ("StartPack", "LevelPack"...) of a made-up banner.</summary>
    public string ADSUrl = string.Empty;
    /// <summary>File name of the image, the last part of ADSUrl.</summary>
    public string ImgName = string.Empty;
    public string Desc = string.Empty;
    public ParamData paramList = new ParamData();
}
