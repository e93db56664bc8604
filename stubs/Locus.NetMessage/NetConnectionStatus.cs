// Stand-in for Lidgren's NetConnectionStatus, reached by the game through Locus.NetMessage.
namespace Locus.NetMessage
{
	/// <summary>
	/// State of a connection as seen from the Unity main thread.
	/// </summary>
	public enum NetConnectionStatus : byte
	{
		None = 0,
		InitiatedConnect = 1,
		ReceivedInitiation = 2,
		RespondedAwaitingApproval = 3,
		RespondedConnect = 4,
		Connected = 5,
		Disconnecting = 6,
		Disconnected = 7,
	}
}
