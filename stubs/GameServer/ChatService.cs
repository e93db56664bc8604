// Game-server stand-in (stubs/GameServer): the chat server. JoinRoom (an operation) puts the
// caller into a normal channel and its guild's channel and answers with both join results and the
// guild channel's recent messages; PublishMessage (an RPC) is relayed as OnRoomMessage to everyone
// in the sender's room of that kind, the sender included.
using System;
using System.Collections.Generic;
using System.Linq;
using Locus.NetMessage;

namespace GameServer
{
    public class ChatService
    {
        public const int MaxChannel = 10;
        public const int MaxUser = 50;
        const int CacheSize = 30;

        readonly NetServer m_server;
        readonly Dictionary<string, Room> m_rooms = new Dictionary<string, Room>();
        readonly Dictionary<ServerConnection, Member> m_members = new Dictionary<ServerConnection, Member>();

        class Room
        {
            public readonly List<ServerConnection> Members = new List<ServerConnection>();
            public readonly List<ChatCache> Cache = new List<ChatCache>();
        }

        class Member
        {
            public ChatUserInfo User;
            public int ServerNo;
            public string NormalRoom;
            public string GuildRoom;
        }

        public ChatService(int port)
        {
            m_server = new NetServer(port);
            m_server.OperationReceived = OnOperation;
            m_server.RpcReceived = OnRpc;
            m_server.Disconnected += (conn, reason) => Leave(conn);
        }

        public int Port { get { return m_server.Port; } }
        public void Start() { m_server.Start(); }
        public void Stop() { m_server.Stop(); }

        static string Key(int serverNo, string kind, int channel)
        {
            return serverNo + "/" + kind + "/" + channel;
        }

        void OnOperation(ServerRequest request)
        {
            if (request.Operation != "JoinRoom")
            {
                request.Reply((sbyte)OPRErrorCode.ServerError);
                return;
            }
            int serverNo = request.Arg<int>(0);
            int normalChannel = request.Arg<int>(1);
            int guildChannel = request.Arg<int>(2);
            ChatUserInfo user = request.Arg<ChatUserInfo>(3) ?? new ChatUserInfo();
            Leave(request.Connection);

            Member member = new Member { User = user, ServerNo = serverNo };
            m_members[request.Connection] = member;

            // A full or unknown channel moves the player to the first channel with room.
            JoinRoomData normal;
            int channel = Math.Max(1, normalChannel);
            if (channel > MaxChannel)
                channel = 1;
            for (int tries = 0; tries < MaxChannel && RoomOf(Key(serverNo, "normal", channel)).Members.Count >= MaxUser; tries++)
                channel = channel % MaxChannel + 1;
            Room normalRoom = RoomOf(Key(serverNo, "normal", channel));
            if (normalRoom.Members.Count >= MaxUser)
                normal = new JoinRoomData(JoinRoomResult.MaxChannel, channel, MaxChannel, MaxUser);
            else
            {
                normalRoom.Members.Add(request.Connection);
                member.NormalRoom = Key(serverNo, "normal", channel);
                normal = new JoinRoomData(JoinRoomResult.Success, channel, MaxChannel, MaxUser);
            }

            JoinRoomData guild;
            List<ChatCache> cache = new List<ChatCache>();
            if (guildChannel <= 0)
                guild = new JoinRoomData(JoinRoomResult.CantJoin, 0, MaxChannel, MaxUser);
            else
            {
                Room guildRoom = RoomOf(Key(serverNo, "guild", guildChannel));
                guildRoom.Members.Add(request.Connection);
                member.GuildRoom = Key(serverNo, "guild", guildChannel);
                guild = new JoinRoomData(JoinRoomResult.Success, guildChannel, MaxChannel, MaxUser);
                cache.AddRange(guildRoom.Cache);
            }
            Console.WriteLine("[chat] " + user.PlayerName + " joined channel " + normal.newRoomNumber + " guild " + guild.newRoomNumber);
            request.Reply(0, normal, guild, cache);
        }

        void OnRpc(ServerConnection conn, string name, object[] args)
        {
            if (name != "PublishMessage")
                return;
            Member member;
            if (!m_members.TryGetValue(conn, out member))
                return;
            sbyte type = args.Length > 0 ? NetValueCodec.ConvertTo<sbyte>(args[0]) : (sbyte)0;
            string text = args.Length > 1 ? NetValueCodec.ConvertTo<string>(args[1]) : string.Empty;
            eChatType chatType = (eChatType)(byte)type;
            string roomKey = (chatType == eChatType.Guild || chatType == eChatType.GuildTagged) ? member.GuildRoom : member.NormalRoom;
            if (roomKey == null)
                return;
            Room room = RoomOf(roomKey);
            room.Cache.Add(new ChatCache(member.User.Id, type, text, DateTime.UtcNow));
            if (room.Cache.Count > CacheSize)
                room.Cache.RemoveAt(0);
            foreach (ServerConnection target in room.Members.ToArray())
                target.SendRPC("OnRoomMessage", member.User.Id, type, text);
        }

        Room RoomOf(string key)
        {
            Room room;
            if (!m_rooms.TryGetValue(key, out room))
            {
                room = new Room();
                m_rooms[key] = room;
            }
            return room;
        }

        void Leave(ServerConnection conn)
        {
            Member member;
            if (!m_members.TryGetValue(conn, out member))
                return;
            if (member.NormalRoom != null)
                RoomOf(member.NormalRoom).Members.Remove(conn);
            if (member.GuildRoom != null)
                RoomOf(member.GuildRoom).Members.Remove(conn);
            m_members.Remove(conn);
        }
    }
}
