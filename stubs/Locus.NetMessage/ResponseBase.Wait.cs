// Stand-in for the Locus.NetMessage response waits (the part of ResponseBase that needs Unity).
using UnityEngine;

namespace Locus.NetMessage
{
	public abstract partial class ResponseBase
	{
		/// <summary>
		/// A yield instruction that keeps a coroutine waiting until the answer (or a timeout or
		/// disconnect) is in: <c>yield return response.WaitUntilDone();</c>
		/// </summary>
		public CustomYieldInstruction WaitUntilDone()
		{
			return new ResponseWait(this);
		}
	}

	/// <summary>
	/// Waits for a response; each check first runs the network work queued for the main thread,
	/// so the answer is seen even before ClientPeer.Update runs.
	/// </summary>
	public class ResponseWait : CustomYieldInstruction
	{
		readonly ResponseBase m_response;

		public ResponseWait(ResponseBase response)
		{
			m_response = response;
		}

		public override bool keepWaiting
		{
			get
			{
				if (m_response == null)
					return false;
				if (!m_response.IsDone)
					NetDispatcher.Drain();
				return !m_response.IsDone;
			}
		}
	}
}
