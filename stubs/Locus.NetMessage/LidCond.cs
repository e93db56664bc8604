// Stand-in for the Locus.NetMessage RPC call condition.
namespace Locus.NetMessage
{
	/// <summary>
	/// When an RPC method may be called.
	/// </summary>
	public enum LidCond
	{
		/// <summary>Any time a message arrives.</summary>
		None = 0,
		/// <summary>Only on a connection whose handshake has been accepted.</summary>
		AuthRequired = 1,
	}
}
