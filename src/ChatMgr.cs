/*
 * Keeps one chat-server connection alive across scene loads and routes its traffic to callers
 * through delegates. ConnectServer sets up or reuses a ClientPeer, stores the user, server and
 * channel settings, and opens the connection. The INetListener callbacks then take over.
 * OnConnected sends a JoinRoom request, and OnDisconnected either schedules a reconnect or clears
 * the static ChatServer. Join replies update the channels and limits and go to the connect or
 * change-room delegate. Methods marked LidRPC receive server pushes and pass them to the message
 * delegates.
 */
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Locus.NetMessage;

// Implement INetListener to recieve connection result as callback.
public class ChatMgr : MonoBehaviour, INetListener
{
	/// <summary>
	/// Delay before the automatic reconnect that follows a dropped connection.
	/// </summary>
	public const float		reconnectInterval = 0.1f;
	/// <summary>
	/// Set by ConnectServer. ReconnectServer and SetRetryConnectGlue use it, so ConnectServer must
	/// run before either of them.
	/// </summary>
	private ClientPeer		client = null;
	
	/// <summary>
	/// The three type arguments carry the normal-room reply, the guild-room reply and a list of
	/// ChatCache entries. The delegate gets the whole operation even when it failed.
	/// </summary>
	public delegate void OnConnectDelegate( Response<JoinRoomData, JoinRoomData, List<ChatCache>> response );
	public OnConnectDelegate onConnectDelegate = null;
	public delegate void OnDisconnectDelegate( string reason );
	public OnDisconnectDelegate onDisconnectDelegate = null;
	/// <summary>
	/// bRoomFull is true when the server put the user in a different normal room than the one asked
	/// for. reqChannel is the normal channel that was requested.
	/// </summary>
	public delegate void OnChangeRoomDelegate( Response<JoinRoomData, JoinRoomData, List<ChatCache>> response, bool bRoomFull, int reqChannel );
	public OnChangeRoomDelegate onChangeRoomDelegate = null;
	
	public delegate void OnRoomMessageDelegate( long userId, sbyte msgType, string msg );
	public OnRoomMessageDelegate onRoomMessageDelegate = null;
	public delegate void OnSystemMessageDelegate( string msg );
	public OnSystemMessageDelegate onSystemMessageDelegate = null;
    public delegate void OnChatBlockDelegate();
    public OnChatBlockDelegate onChatBlockDelegate = null;
	
	// for Test	
	public bool bTestMode = false;
	/// <summary>
	/// Set when ConnectServer is called while a connection object exists but is not yet connected.
	/// The next OnConnected then drops that connection instead of joining.
	/// </summary>
	bool bProcessing = false;
    /// <summary>
    /// Set only by DisconnectServer, and it blocks every automatic reconnect. ConnectServer clears
    /// it only when ChatServer is null.
    /// </summary>
    bool bForceDisconnect = false;
    /// <summary>
    /// Set when a connection completes its handshake; a drop reconnects automatically only if set.
    /// </summary>
    bool bWasConnected = false;

    // Chat Server Info(include test client)
	public int maxChannel = 100;
	/// <summary>
	/// Both limits are overwritten by each successful JoinRoom reply.
	/// </summary>
	public int maxUser = 100;


	// Implementation INetListener
	void INetListener.OnConnected()
	{ 
		DBG.Log("Chat Server Connected");
		bWasConnected = true;
		
		// This is the case where ConnectServer arrived while the earlier connect was still
		// pending. bWasConnected is already true at this point, so a later OnDisconnected would
		// schedule a reconnect using the settings the newer call stored.
		if( bProcessing )
		{
			DBG.Log( "bProcessing." );
			ChatServer.Disconnect("Duplicate Connection");
			bProcessing = false;
		}
		else if( enabled )
		{
			// A disabled component connects but sends no join.
			StartCoroutine( SendJoinRoom( false, NormalChannel, GuildChannel ) );
		}
	}
	
	// Implementation INetListener
	void INetListener.OnDisconnected(string reason)
	{ 
		DBG.Log("Chat Server Disonnected. reason : " + reason);
		if( onDisconnectDelegate != null )
		{
			onDisconnectDelegate( reason );
		}

        // A drop not caused by DisconnectServer reconnects after reconnectInterval if the handshake
        // had succeeded; a failed handshake clears ChatServer so ConnectServer can start again.
        if (!bForceDisconnect && bWasConnected)
        {
            StartCoroutine(CoReconnectAfterInterval());
        }
        else if (!bForceDisconnect)
        {
            ChatServer = null;
        }
        // Cleared so that a later drop reconnects only after another successful handshake.
        bWasConnected = false;
	}


	// Pulic NetConnection
	public static NetConnection	ChatServer { get; private set; }

	/// <summary>
	/// These start as the values passed to ConnectServer and are replaced by the room numbers the
	/// server assigns on a successful join. A reconnect therefore rejoins the assigned rooms.
	/// </summary>
	public int				NormalChannel	{ get; set; }
	public int				GuildChannel	{ get; set; }
	public int				ServerNo		{ get; private set; }
	public string			noticeMsg		{ get; private set; }
	public ChatUserInfo		ChatUser		{ get; private set; }

	
	public string ChatServerIp {get; set;}
	public int ChatServerPort {get; set;}

	/// <summary>
	/// Serializers and the RPC method table are registered here, before any connect, so that
	/// replies and pushes can be decoded.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad( gameObject );
		
		// Apply Serializers both
		SerializersChat.ApplyCommonSerializers();
		
		// This collects info about the class methods that we want to call via RPC messages.
		NetMethod.CollectMethodInfo(this.GetType());
	}


	public void SetConnectionDelegate( OnConnectDelegate conDelegate, OnDisconnectDelegate disconDelegate, OnChangeRoomDelegate changeRoomDelegate )
	{
		onConnectDelegate		= conDelegate;
		onDisconnectDelegate	= disconDelegate;
		onChangeRoomDelegate	= changeRoomDelegate;
	}
	
	public void SetMessageDelegate( OnRoomMessageDelegate roomMsgDelegate, OnSystemMessageDelegate systemDelegate, OnChatBlockDelegate chatBlockDelegate )
	{
		onRoomMessageDelegate	= roomMsgDelegate;
		onSystemMessageDelegate	= systemDelegate;
        onChatBlockDelegate = chatBlockDelegate;
	}
	
	
	/// <summary>
	/// Reads the shared static connection, so ChatServer must be non-null.
	/// </summary>
	public NetConnectionStatus ConnectStatus { get { return ChatServer.GetStatus(); } }

	/// <summary>
	/// A null user aborts before any setting is stored. Otherwise the settings are stored first, so
	/// a call made while a connection exists only redirects the target. A live connection is
	/// disconnected, and the reconnect that OnDisconnected schedules then uses the new ip and port.
	/// </summary>
	public IEnumerator ConnectServer( GameObject peerObj, string ip, int port, int serverNo, int _normalChannel, int _guildChannel, ChatUserInfo _chatUserInfo )
	{
		// DisconnectServer nulls ChatServer, so a later ConnectServer turns automatic reconnect
		// back on.
		if( ChatServer == null )
        {
            bForceDisconnect = false;
        }
		
		if( _chatUserInfo == null )
		{
			DBG.LogError("Connect Chatting Server Fail!. ChatUserInfo must not NULL");
			yield break;
		}

		
		
		ClientPeer peer = null;
		
		// With no target object given, the peer lives on this component's own GameObject.
		if( peerObj == null )
		{
			peerObj		= gameObject;
		}
		
		peer			= peerObj.GetComponent< ClientPeer >();
		
		// The configuration is applied only to a newly added peer. An existing ClientPeer is
		// reused as it is.
		if( peer == null )
		{
			peer						= peerObj.AddComponent< ClientPeer >();
			NetPeerConfiguration config	= new NetPeerConfiguration( "MyApp" );
			config.MaximumHandshakeAttempts		= 3;		// 연결 시도 횟수.. 기본 15 를 3 으로 변경
			config.PingInterval					= 20;		// 기본값 1f , 1초단위 핑 전송
			config.ConnectionTimeout			= 43;		// 서버에서는 ConnectionTimeout 값을 SendPingPongInterval로 사용 기본값 25, 4~5초 간격으로 전송되는 임의의 Ping Packet
			peer.StartPeer( config );
			peer.BackgroundDisconnectTimeout	= 132000;
			peer.UseBackgroundPingDisable		= false;	// 백그라운드 전환시 핑을 중단 시킬지 여부
		}

		ChatUser				= _chatUserInfo;
		client					= peer;
		ServerNo				= serverNo;
		NormalChannel			= _normalChannel;
		GuildChannel			= _guildChannel;
		ChatServerIp			= ip;
		ChatServerPort			= port;

		if( ChatServer != null )
		{
			if( ChatServer.IsConnected() )
			{
				ChatServer.Disconnect();
			}
			else
			{
				bProcessing = true;
			}
			
			yield break;
		}
		
		// The editor identifies by device id; builds identify by the player id from
		// LanberexService.
		string devToken = SystemInfo.deviceUniqueIdentifier;
		if(!Application.isEditor)
		{
			devToken = LanberexService.CurrentPlayerUniqueId;
		}
		
		// Passing this as the listener routes OnConnected and OnDisconnected back to this
		// component.
		ChatServer	= client.ConnectToServer( this, devToken, ip, port, "hi there. I wanna chat" );
		
DBG.Log("ChatServer : " + ChatServer );
		if (ChatServer == null)
		{
			DBG.LogError("ChatServer is NULL. WTF!");
		}
	}

    public void SetRetryConnectGlue()
    {
        // Passes a count of 3 to the peer; client must already be set.
        client.SetRetryConnectGlue(3);
    }

    /// <summary>
    /// Reuses the ip, port, user and channels from the last ConnectServer, so it cannot reach a
    /// server that was never configured.
    /// </summary>
    public void ReconnectServer()
    {
        string devToken = SystemInfo.deviceUniqueIdentifier;
        if (!Application.isEditor)
        {
            devToken = LanberexService.CurrentPlayerUniqueId;
        }
        ChatServer = client.ConnectToServer(this, devToken, ChatServerIp, ChatServerPort, "hi there. I wanna chat");

    }

    private IEnumerator CoReconnectAfterInterval()
    {
        yield return new WaitForSeconds(reconnectInterval);
        // Checked again after the wait because DisconnectServer may have run during the interval.
        if (!bForceDisconnect)
        {
            ReconnectServer();
        }
    }

	public void DisconnectServer()
	{
        if (ChatServer != null)
        {
            // The flag is set before Disconnect so that the following OnDisconnected neither
            // reconnects nor clears ChatServer; ChatServer is nulled here instead.
            bForceDisconnect = true;
            ChatServer.Disconnect("DisconnectByUser");
            ChatServer = null;
        }
	}

	
	IEnumerator CoDisconnect()
	{
		ChatServer.Disconnect();
		yield break;
	}

	IEnumerator CoReconnect()
	{
		yield return null;
		yield return null;
		yield return null;

        string devToken = SystemInfo.deviceUniqueIdentifier;
        if (!Application.isEditor)
        {
            devToken = LanberexService.CurrentPlayerUniqueId;
        }

        ChatServer = client.ConnectToServer(this, devToken, ChatServerIp, ChatServerPort, "hi there. I wanna chat");

        if (ChatServer == null)
		{
			DBG.LogError("ChatServer NULL");
		}
	}


	/// <summary>
	/// If the current channels are 5/0, ChangeRoom(5, 0) returns false and sends nothing.
	/// ChangeRoom(6, 0) returns true, and the outcome later arrives through onChangeRoomDelegate.
	/// </summary>
	public bool ChangeRoom( int _normalChannel, int _guildChannel )
	{
		if( NormalChannel == _normalChannel && GuildChannel == _guildChannel )
		{
			DBG.Log("Channel is already same as before. normal : " + _normalChannel + " guild : " + _guildChannel );
			return false;
		}
		
		StartCoroutine( SendJoinRoom( true, _normalChannel, _guildChannel ) );
		return true;
	}

	public IEnumerator SendJoinRoom( bool bChangeRoom, int _normalChannel, int _guildChannel )
	{
		// The arguments are sent in the order server number, normal channel, guild channel, user.
		// Result1 is the normal room, Result2 the guild room.
		var opr = ChatServer.SendOPR< JoinRoomData, JoinRoomData, List< ChatCache > >( "JoinRoom", ServerNo, _normalChannel, _guildChannel, ChatUser );
		bool bRoomFull = false;
		
		yield return opr.WaitUntilDone();
		
		if( opr.IsSucceeded == true )
		{
			// For example, a request for room 7 that the server answers with newRoomNumber 8 sets
			// NormalChannel to 8 and bRoomFull to true, and the delegate receives reqChannel 7.
			if( opr.Result1.joinRoomResult == JoinRoomResult.Success )
			{
				NormalChannel = opr.Result1.newRoomNumber;
				
				if( _normalChannel != NormalChannel )
				{
					bRoomFull = true;
				}
			}
			
			// The limits come from the normal-room reply even when that join did not succeed.
			maxUser			= opr.Result1.maxUser;
			maxChannel		= opr.Result1.maxChannel;
			
			// On a failed guild join, GuildChannel keeps its previous value.
			if( opr.Result2.joinRoomResult == JoinRoomResult.Success )
			{
				GuildChannel	= opr.Result2.newRoomNumber;
			}

			DBG.Log( "Normal Channel Join Result : " + opr.Result1.joinRoomResult + " RequestChannel : " + _normalChannel + " ResultChannel : " + NormalChannel + " RoomFull : " + bRoomFull );
			DBG.Log( "Guild Channel Join Result : " + opr.Result2.joinRoomResult + " RequestChannel : " + _guildChannel + " ResultChannel : " + GuildChannel );
		}
		else
		{
			DBG.Log( "MsgFaild : " + opr.ReturnCode );
		}
		
		// The delegates run on both success and failure, so callers must check IsSucceeded and
		// ReturnCode themselves.
		if( !bChangeRoom )
		{
			if( onConnectDelegate != null )
			{
				onConnectDelegate( opr );
			}
		}
		else
		{
			if( onChangeRoomDelegate != null )
			{
				onChangeRoomDelegate( opr, bRoomFull, _normalChannel );
			}
		}
	}
	
	
	/// <summary>
	/// Returns false only when there is no connection object. A true result does not mean the
	/// connection is up or that the message was delivered.
	/// </summary>
	public bool PublishMessage( eChatType chatType, string msg )
	{
		if( ChatServer == null )
		{
			return false;
		}

		// The value goes through byte and is reinterpreted as sbyte, so 200 is sent as -56.
		// OnRoomMessage reverses this with (eChatType)(byte).
		sbyte type	= ( sbyte )( byte )chatType;

		ChatServer.SendRPC( "PublishMessage", type, msg );		

		return true;
	}
	
	
    /// <summary>
    /// Invoked by the server by name through the method info that Awake collects.
    /// </summary>
    [LidRPC]
    public void OnSystemMessage( string strMsg )
	{
		DBG.Log( strMsg );
        
        if( onSystemMessageDelegate != null )
        {
            onSystemMessageDelegate( strMsg );
        }
	}

	[LidRPC]
	public void OnChatMsg( long senderId, sbyte msgType, string strMsg )
	{
		// Null or empty text is dropped here. OnRoomMessage forwards to the same delegate without
		// this check.
		if( string.IsNullOrEmpty( strMsg ) )
		{
			return;
		}
		
		DBG.Log( senderId + " : " + strMsg );
		
		if( onRoomMessageDelegate != null )
		{
			onRoomMessageDelegate( senderId, msgType, strMsg );
		}
	}
	
	[LidRPC]
	public void OnRoomMessage( long senderId, sbyte msgType, string strMsg )
	{
		DBG.Log( "OnRoomMessage Called. sender : " + senderId + " msgType : " + ( eChatType )( byte )msgType + " msg : " + strMsg );

		if( onRoomMessageDelegate != null )
		{
			onRoomMessageDelegate( senderId, msgType, strMsg );
		}
	}

    [LidRPC]
    public void OnChatBlock()
    {
        DBG.Log("OnChatBlock Called. ");

        if (onChatBlockDelegate != null)
        {
            onChatBlockDelegate();
        }
    }
}
