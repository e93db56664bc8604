// Stand-in for the Locus.NetMessage transport error codes carried in ResponseBase.ReturnCode.
namespace Locus.NetMessage
{
	/// <summary>
	/// Negative return codes set by the library itself; zero and above come from the server.
	/// </summary>
	public enum OPRErrorCode : sbyte
	{
		/// <summary>The connection was closed (or never open) before the answer came.</summary>
		Disconnected = -4,
		/// <summary>No answer within the operation timeout.</summary>
		TimeOut = -3,
		/// <summary>The operation has not been answered yet.</summary>
		NotDone = -2,
		/// <summary>The server failed to handle the operation, or its answer could not be read.</summary>
		ServerError = -1,
	}
}
