// Stand-in for UniWebView 2's UniWebViewMessage (global namespace).
using System;
using System.Collections.Generic;

/// <summary>
/// A message a page sends by navigating to scheme://path?key=value&amp;...
/// </summary>
public struct UniWebViewMessage
{
	public UniWebViewMessage(string rawMessage)
	{
		this.rawMessage = rawMessage ?? string.Empty;
		scheme = string.Empty;
		path = string.Empty;
		args = new Dictionary<string, string>();

		string rest = this.rawMessage;
		int schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
		if (schemeEnd >= 0)
		{
			scheme = rest.Substring(0, schemeEnd);
			rest = rest.Substring(schemeEnd + 3);
		}
		int query = rest.IndexOf('?');
		path = Uri.UnescapeDataString(query >= 0 ? rest.Substring(0, query) : rest).TrimEnd('/');
		if (query >= 0)
		{
			foreach (string pair in rest.Substring(query + 1).Split('&'))
			{
				if (pair.Length == 0)
					continue;
				int eq = pair.IndexOf('=');
				string key = Uri.UnescapeDataString(eq >= 0 ? pair.Substring(0, eq) : pair);
				string value = eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1)) : string.Empty;
				args[key] = value;
			}
		}
	}

	public string rawMessage;
	public string scheme;
	public string path;
	public Dictionary<string, string> args;
}
