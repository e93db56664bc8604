// Stand-in for the Locus.NetMessage response wait helpers (the name's spelling is the library's).
// Declared in the global namespace on purpose: game files without "using Locus.NetMessage;" call
// ResponseExtention.WaitUntilDoneWithLoadingBar(...) and response.WaitUntilDoneWithLoadingBar().
using System.Collections;
using Locus.NetMessage;
using UnityEngine;

/// <summary>
/// Coroutines that wait for a response. The library draws no loading bar of its own: the game
/// shows its spinner around these waits (see FriendMgr/GuildMgr.WaitUntilDoneWithLoadingBar).
/// </summary>
public static class ResponseExtention
{
	/// <summary>Waits for the answer: <c>yield return response.WaitUntilDoneWithLoadingBar();</c></summary>
	public static Coroutine WaitUntilDoneWithLoadingBar(this ResponseBase response)
	{
		return StaticCoroutine.StartStaticCoroutine(Wait(response));
	}

	/// <summary>Waits for the answer, the same as WaitUntilDoneWithLoadingBar.</summary>
	public static Coroutine WaitUntilDoneNoLoadingBar(this ResponseBase response)
	{
		return StaticCoroutine.StartStaticCoroutine(Wait(response));
	}

	static IEnumerator Wait(ResponseBase response)
	{
		if (response != null)
			yield return response.WaitUntilDone();
	}
}
