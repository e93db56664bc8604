using System;

/// <summary>
/// One post of a board (hero board, guild board or support ticket), as the board service returns
/// it: the serial number, the writer's id and name, the recommend count, the text and the UTC time
/// it was written.
/// </summary>
public class Board
{
    public Board()
    {
        userName = string.Empty;
        body = string.Empty;
        regTime = DateTime.UtcNow;
    }

    /// <summary>Writer's lord id.</summary>
    public long id;
    public long serNo;
    public string userName;
    public int recom;
    public string body;
    public DateTime regTime;
}
