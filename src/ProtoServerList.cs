using System;

/// <summary>
/// One game server of the server list: its name and order on the list, its address and ports,
/// its area code (the chat and push channel) and whether it is under maintenance.
/// </summary>
[Serializable]
public class ProtoServerList
{
    public string ServerName = string.Empty;
    public int ServerOrder;
    public string ServerAddr = string.Empty;
    public int GamePort;
    public int ChatPort;
    /// <summary>A number, kept as text as the list gives it.</summary>
    public string AreaCode = "0";
    /// <summary>0 open; anything else under maintenance.</summary>
    public int MaintenanceType;
    public string MaintenanceText = string.Empty;
}
