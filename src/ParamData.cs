using System;

/// <summary>
/// Extra settings of a banner (ProtoADSList): where a tap leads (link, type) and, for shop
/// banners, whether it is a special package and which product it sells.
/// </summary>
[Serializable]
public class ParamData
{
    public int link;
    public int type;
    public bool special;
    public string product = string.Empty;
}
