using System;
using Locus.NetMessage;

/// <summary>
/// The account and device data the client sends with every login (sendLordInfoOPR,
/// createLordInfoOPR, ...). NetworkMgr.SetUserInfoParam fills the device, market and sign-in
/// fields after construction; Push is the push-notice setting the server answers with.
/// </summary>
public class UserInfo
{
    public UserInfo()
    {
        UserName = string.Empty;
        Country = string.Empty;
        Password = string.Empty;
        UniqueDev = string.Empty;
        IPAddress = string.Empty;
        Dev = string.Empty;
        TpName = string.Empty;
        TpId = string.Empty;
    }

    public UserInfo(long id, string userName, string country, string password, byte userType, string uniqueDev) : this()
    {
        Id = id;
        UserName = userName;
        Country = country;
        Password = password;
        UserType = userType;
        UniqueDev = uniqueDev;
    }

    [LidParam]
    public virtual long Id { get; set; }

    /// <summary>Login id (the signed-in player id).</summary>
    [LidParam]
    public virtual string UserName { get; set; }

    /// <summary>Two-letter language/country code: kr, en or jp.</summary>
    [LidParam]
    public virtual string Country { get; set; }

    [LidParam]
    public virtual string Password { get; set; }

    /// <summary>Sign-in kind (the auth type as a byte).</summary>
    [LidParam]
    public virtual byte UserType { get; set; }

    [LidParam]
    public virtual string UniqueDev { get; set; }

    [LidParam]
    public virtual string IPAddress { get; set; }

    /// <summary>Store the build was installed from (eMarketType as a byte).</summary>
    [LidParam]
    public virtual byte MarketId { get; set; }

    /// <summary>Push notice device token.</summary>
    [LidParam]
    public virtual string Dev { get; set; }

    /// <summary>Display name at the third-party sign-in service.</summary>
    [LidParam]
    public virtual string TpName { get; set; }

    [LidParam]
    public virtual string TpId { get; set; }

    /// <summary>1 when push notices are on, 0 when off.</summary>
    [LidParam]
    public virtual byte Push { get; set; }
}
