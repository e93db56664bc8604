// Stand-in for the Locus.NetMessage connection listener interface.
namespace Locus.NetMessage
{
	/// <summary>
	/// Receives the connection callbacks and the server's [LidRPC] calls of a connection. All
	/// callbacks run on the Unity main thread.
	/// </summary>
	public interface INetListener
	{
		void OnConnected();
		void OnDisconnected(string reason);
	}
}
