/*
 * Registers binary read and write pairs with NetSerializers for each type used as an RPC argument
 * or result, including the JoinRoomData and ChatCache payloads defined here. A static flag makes
 * repeated ApplyCommonSerializers calls register only once. The message is a plain sequential
 * stream, so each reader must consume fields in exactly the order and width its writer produced.
 */
using System;
using System.Net;
using UnityEngine;
using Locus.NetMessage;

/// <summary>
/// One room's join outcome: the result code, the room actually assigned, and the server's channel
/// and user limits.
/// </summary>
public class JoinRoomData
{
	public JoinRoomData( JoinRoomResult joinRoomResult, int roomNumber, int maxChannel, int maxUser )
	{
		this.joinRoomResult = joinRoomResult;
		newRoomNumber		= roomNumber;
		this.maxChannel		= maxChannel;
		this.maxUser		= maxUser;
	}

	public JoinRoomResult joinRoomResult	{get; set;}
	public int newRoomNumber				{get; set;}
	public int maxChannel					{get; set;}
	public int maxUser						{get; set;}
}


/// <summary>
/// One cached chat line with its sender, type byte, text and send time, held in public fields.
/// </summary>
public class ChatCache
{
	public ChatCache( long id, sbyte type, string msg, DateTime date )
	{
		senderId	= id;
		msgType		= type;
		this.msg	= msg;
		sendDate	= date;
	}

	public long senderId;
	public sbyte msgType;
	public string msg;
	public DateTime sendDate;
}
 
#region Serializers

// The implementations of the actual serializers.
public class SerializersChat
{
	static bool applied = false;
	
	public static void ApplyCommonSerializers()
	{
		if (applied)
		{
			return;
		}
		
		// Set before registering, so a second call, such as from another ChatMgr's Awake, returns
		// at once.
		applied = true;
		
		// We only really need to tell the Locus NetMessage system how to serialize/deserialize
		// types that we are going to use as params or return types for RPCs...
		
		// But we could add support for extra types here as well if we want to
		
		NetSerializers.AddSerializer<Vector3>(Vec3OnRead, Vec3OnWrite);

		NetSerializers.AddSerializer<int>(IntOnRead, IntOnWrite);
		NetSerializers.AddSerializer<long>(LongOnRead, LongOnWrite);

		NetSerializers.AddSerializer<float>(FloatOnRead, FloatOnWrite);
		NetSerializers.AddSerializer<string>(StringOnRead, StringOnWrite);
		NetSerializers.AddSerializer<Quaternion>(QuaternionOnRead, QuaternionOnWrite);
		NetSerializers.AddSerializer<DateTime>(DateTimeOnRead, DateTimeOnWrite);

		// Primitive types that need no extra handling are registered with inline lambdas.
		NetSerializers.AddSerializer<bool>((NetIncomingMessage msg) => { return msg.ReadBoolean(); }, (bool val, NetOutgoingMessage msg) => { msg.Write(val); });
		NetSerializers.AddSerializer<byte>((NetIncomingMessage msg) => { return msg.ReadByte(); }, (byte val, NetOutgoingMessage msg) => { msg.Write(val); });
		NetSerializers.AddSerializer<sbyte>((NetIncomingMessage msg) => { return msg.ReadSByte(); }, (sbyte val, NetOutgoingMessage msg) => { msg.Write(val); });
		NetSerializers.AddSerializer<IPEndPoint>((NetIncomingMessage msg) => { return msg.ReadIPEndPoint(); }, (IPEndPoint val, NetOutgoingMessage msg) => { msg.Write(val); });

		NetSerializers.AddSerializer<ChatUserInfo>(ChatUserInfoOnRead, ChatUserInfoOnWrite);
		NetSerializers.AddSerializer<JoinRoomData>(JoinRoomDataOnRead, JoinRoomDataOnWrite);
		NetSerializers.AddSerializer<ChatCache>(ChatCacheDataOnRead, ChatCacheDataOnWrite);
	}
	
	static void Vec3OnWrite( Vector3 vec, NetOutgoingMessage msg )
	{
		msg.Write( vec.x );
		msg.Write( vec.y );
		msg.Write( vec.z );
	}
		
	static Vector3 Vec3OnRead( NetIncomingMessage msg )
	{
		return new Vector3( msg.ReadFloat(), msg.ReadFloat(), msg.ReadFloat() );
	}

	
	// Int 32
	static void IntOnWrite(int val, NetOutgoingMessage msg)
	{
		msg.Write(val);
	}
	
	static int IntOnRead(NetIncomingMessage msg)
	{
		return msg.ReadInt32();
	}

	// Int 64
	static void LongOnWrite( long val, NetOutgoingMessage msg )
	{
		msg.Write(val);
	}
	
	static long LongOnRead( NetIncomingMessage msg )
	{
		return msg.ReadInt64();
	}

	
	// Floating points
	static void FloatOnWrite(float val, NetOutgoingMessage msg)
	{
		msg.Write(val);
	}
	
	static float FloatOnRead(NetIncomingMessage msg)
	{
		return msg.ReadFloat();
	}
	
	
	// String
	static void StringOnWrite(string val, NetOutgoingMessage msg)
	{
		// A null string goes out as empty, so the receiver gets "" rather than null.
		if (val == null)
		{
			msg.Write(string.Empty);
		}
		else
		{
			msg.Write(val);
		}
	}
	
	static string StringOnRead(NetIncomingMessage msg)
	{
		return msg.ReadString();
	}
	
	static void QuaternionOnWrite(Quaternion val, NetOutgoingMessage msg)
	{
		msg.Write(val.x);
		msg.Write(val.y);
		msg.Write(val.z);
		msg.Write(val.w);
	}
	
	static Quaternion QuaternionOnRead(NetIncomingMessage msg)
	{
		return new Quaternion(msg.ReadFloat(), msg.ReadFloat(), msg.ReadFloat(), msg.ReadFloat());
	}
	
	static void DateTimeOnWrite( DateTime val, NetOutgoingMessage msg )
	{
		// Only Ticks are sent. DateTime.Kind is not, so the value read back always has Kind
		// Unspecified.
		msg.Write( val.Ticks );
	}
	
	static DateTime DateTimeOnRead( NetIncomingMessage msg )
	{
		return new DateTime( msg.ReadInt64() );
	}
	
	
	// Ty Tables
	static void ChatUserInfoOnWrite( ChatUserInfo newInfo, NetOutgoingMessage msg )
	{
		// The order is UserName, Id, Lang, PlayerName, which ChatUserInfoOnRead must mirror.
		msg.Write( newInfo.UserName );
		msg.Write( newInfo.Id );
		msg.Write( newInfo.Lang );
		msg.Write( newInfo.PlayerName );
	}
	
	static ChatUserInfo ChatUserInfoOnRead( NetIncomingMessage msg )
	{
		string UserName	= msg.ReadString();
		long Id			= msg.ReadInt64();
		string Lang		= msg.ReadString();
		string PlayerName	= msg.ReadString();
		
		// The constructor takes Id first, unlike the wire order, so the locals are reordered here.
		ChatUserInfo answer	= new ChatUserInfo( Id, UserName, Lang, PlayerName );
		
		return answer;
	}

	static void JoinRoomDataOnWrite( JoinRoomData newInfo, NetOutgoingMessage msg )
	{
		// The result enum travels as a single byte and is cast back on read.
		msg.Write( ( byte )newInfo.joinRoomResult );
		msg.Write( newInfo.newRoomNumber );
		msg.Write( newInfo.maxChannel );
		msg.Write( newInfo.maxUser );
	}
	
	static JoinRoomData JoinRoomDataOnRead( NetIncomingMessage msg )
	{
		byte joinRoomResult		= msg.ReadByte();
		int newRoomNumber		= msg.ReadInt32();
		int maxChannel			= msg.ReadInt32();
		int maxUser				= msg.ReadInt32();
		
		JoinRoomData answer	= new JoinRoomData( ( JoinRoomResult )joinRoomResult, newRoomNumber, maxChannel, maxUser );
		
		return answer;
	}
	
	
	/// <summary>
	/// Reads senderId, msgType, msg and the Ticks of sendDate in the order ChatCacheDataOnWrite
	/// writes them. The date is rebuilt the same way DateTimeOnRead does it.
	/// </summary>
	static ChatCache ChatCacheDataOnRead( NetIncomingMessage msg )
	{
		long senderId	= msg.ReadInt64();
		sbyte msgType	= msg.ReadSByte();
		string strMsg	= msg.ReadString();
		DateTime date	= new DateTime( msg.ReadInt64() );
		
		ChatCache answer	= new ChatCache( senderId, msgType, strMsg, date );
		
		return answer;
	}
	
	
	static void ChatCacheDataOnWrite( ChatCache newInfo, NetOutgoingMessage msg )
	{
		msg.Write( newInfo.senderId );
		msg.Write( newInfo.msgType );
		msg.Write( newInfo.msg );
		// The date is written as raw Ticks, matching DateTimeOnWrite's encoding.
		msg.Write( newInfo.sendDate.Ticks );
	}
}

#endregion
