using System;
using UnityEngine;

/// <summary>
/// Hands a text to the platform's share sheet. This build runs without a platform share sheet,
/// so the share is written to the log and kept as the last shared text.
/// </summary>
public class GeneralShare
{
    /// <summary>The last text handed to shareText, as subject, body and link.</summary>
    public static string lastSubject = string.Empty;
    public static string lastBody = string.Empty;
    public static string lastUrl = string.Empty;

    /// <summary>
    /// Shares a subject, a body and a link. The link is appended to the body on its own line, as a
    /// share sheet shows it.
    /// </summary>
    public void shareText(string subject, string body, string url)
    {
        lastSubject = subject ?? string.Empty;
        lastBody = body ?? string.Empty;
        lastUrl = url ?? string.Empty;

        string text = lastBody;
        if (!string.IsNullOrEmpty(lastUrl))
            text = text + "\n" + lastUrl;

        Debug.Log("[GeneralShare] " + lastSubject + "\n" + text);
    }
}
