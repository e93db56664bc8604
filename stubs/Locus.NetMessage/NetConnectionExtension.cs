// Stand-in for the Locus.NetMessage send methods. Declared in the global namespace on purpose:
// nine game files call conn.SendOPREncrypted(...) without "using Locus.NetMessage;".
//
// The "Encrypted" variants send exactly what the plain ones send (with a flag set): the stand-in
// only talks to the server stand-in on loopback, so there is nothing to protect.
using Locus.NetMessage;

/// <summary>
/// Operations (answered, see Response) and RPCs (one-way) sent to a server. A null or closed
/// connection completes the response at once with OPRErrorCode.Disconnected. Call from the main
/// thread.
/// </summary>
public static class NetConnectionExtension
{
	static TResponse Send<TResponse>(NetConnection connection, TResponse response, string operation, object[] args, bool encrypted) where TResponse : ResponseBase
	{
		if (connection == null)
			response.Fail(OPRErrorCode.Disconnected);
		else
			connection.SendOperation(response, operation, args, encrypted);
		return response;
	}

	public static Response<T1> SendOPREncrypted<T1>(this NetConnection connection, string operation, params object[] args)
	{
		return Send(connection, new Response<T1>(operation), operation, args, true);
	}

	public static Response<T1, T2> SendOPREncrypted<T1, T2>(this NetConnection connection, string operation, params object[] args)
	{
		return Send(connection, new Response<T1, T2>(operation), operation, args, true);
	}

	public static Response<T1, T2, T3> SendOPREncrypted<T1, T2, T3>(this NetConnection connection, string operation, params object[] args)
	{
		return Send(connection, new Response<T1, T2, T3>(operation), operation, args, true);
	}

	public static Response<T1, T2, T3, T4> SendOPREncrypted<T1, T2, T3, T4>(this NetConnection connection, string operation, params object[] args)
	{
		return Send(connection, new Response<T1, T2, T3, T4>(operation), operation, args, true);
	}

	public static Response<T1, T2, T3, T4, T5> SendOPREncrypted<T1, T2, T3, T4, T5>(this NetConnection connection, string operation, params object[] args)
	{
		return Send(connection, new Response<T1, T2, T3, T4, T5>(operation), operation, args, true);
	}

	public static Response<T1> SendOPR<T1>(this NetConnection connection, string operation, params object[] args)
	{
		return Send(connection, new Response<T1>(operation), operation, args, false);
	}

	public static Response<T1, T2> SendOPR<T1, T2>(this NetConnection connection, string operation, params object[] args)
	{
		return Send(connection, new Response<T1, T2>(operation), operation, args, false);
	}

	public static Response<T1, T2, T3> SendOPR<T1, T2, T3>(this NetConnection connection, string operation, params object[] args)
	{
		return Send(connection, new Response<T1, T2, T3>(operation), operation, args, false);
	}

	public static Response<T1, T2, T3, T4> SendOPR<T1, T2, T3, T4>(this NetConnection connection, string operation, params object[] args)
	{
		return Send(connection, new Response<T1, T2, T3, T4>(operation), operation, args, false);
	}

	public static Response<T1, T2, T3, T4, T5> SendOPR<T1, T2, T3, T4, T5>(this NetConnection connection, string operation, params object[] args)
	{
		return Send(connection, new Response<T1, T2, T3, T4, T5>(operation), operation, args, false);
	}

	/// <summary>Calls a server method without an answer.</summary>
	public static void SendRPC(this NetConnection connection, string method, params object[] args)
	{
		if (connection != null)
			connection.SendRpc(method, args, false);
	}

	/// <summary>Calls a server method without an answer (flagged encrypted; see the file comment).</summary>
	public static void SendRPCEncrypted(this NetConnection connection, string method, params object[] args)
	{
		if (connection != null)
			connection.SendRpc(method, args, true);
	}
}
