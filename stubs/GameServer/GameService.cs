// Game-server stand-in (stubs/GameServer): the game server's operation port. Each operation the
// client sends (SendOPR/SendOPREncrypted) is looked up by name in a table of handlers ([Op]
// methods of the Ops classes); the handler reads the arguments, changes the caller's account and
// replies with the results the client's Response<...> expects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Locus.NetMessage;

namespace GameServer
{
    /// <summary>Names the operations a static method of an Ops class answers.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class OpAttribute : Attribute
    {
        public OpAttribute(params string[] names) { Names = names; }
        public string[] Names { get; private set; }
        /// <summary>True for operations a device without a lord may send (login, lord creation).</summary>
        public bool Anonymous { get; set; }
    }

    /// <summary>One operation being answered: the request, the caller's account and the world.</summary>
    public class Call
    {
        public ServerRequest Request;
        public Account Account;
        public World World;
        public GameService Service;

        public Lord Lord { get { return Account.Lord; } }
        public PlanTables Tables { get { return World.Tables; } }
        public string Op { get { return Request.Operation; } }
        public int Count { get { return Request.Args.Length; } }

        public T Arg<T>(int index) { return Request.Arg<T>(index); }

        /// <summary>The return code answered (null until answered).</summary>
        public sbyte? Code;

        public void Ok(params object[] results) { Code = 0; Request.Reply(0, results); }

        public void Fail(ErrorCode code) { Fail((sbyte)code); }

        public void Fail(sbyte code) { Code = code; Request.Reply(code); }

        /// <summary>Credits a reward and returns it as the client lists it.</summary>
        public SvrRewardItem Grant(int vnum, int count) { return Account.Grant(vnum, count, World); }
    }

    public class GameService
    {
        readonly World m_world;
        readonly NetServer m_server;
        readonly Dictionary<string, KeyValuePair<OpAttribute, Action<Call>>> m_ops = new Dictionary<string, KeyValuePair<OpAttribute, Action<Call>>>(StringComparer.Ordinal);
        readonly Dictionary<string, ServerConnection> m_online = new Dictionary<string, ServerConnection>();

        public GameService(World world, int port)
        {
            m_world = world;
            foreach (Type type in typeof(GameService).Assembly.GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    OpAttribute op = method.GetCustomAttribute<OpAttribute>();
                    if (op == null)
                        continue;
                    Action<Call> handler = (Action<Call>)Delegate.CreateDelegate(typeof(Action<Call>), method);
                    foreach (string name in op.Names)
                        m_ops[name] = new KeyValuePair<OpAttribute, Action<Call>>(op, handler);
                }
            }
            m_server = new NetServer(port);
            m_server.Connected += OnConnected;
            m_server.Disconnected += OnDisconnected;
            m_server.OperationReceived = OnOperation;
            m_server.RpcReceived = (conn, name, args) => Console.WriteLine("[game] rpc " + name + " from " + conn.DevToken + " (no answer)");
        }

        public int Port { get { return m_server.Port; } }
        public IEnumerable<string> Operations { get { return m_ops.Keys; } }

        public void Start() { m_server.Start(); }
        public void Stop() { m_server.Stop(); }

        /// <summary>The connection of an account that is online now (for pushes), or null.</summary>
        public ServerConnection Online(Account account)
        {
            ServerConnection conn;
            return account != null && account.Key != null && m_online.TryGetValue(account.Key, out conn) && conn.IsConnected ? conn : null;
        }

        void OnConnected(ServerConnection conn)
        {
            lock (m_world.Lock)
            {
                string key = conn.DevToken ?? string.Empty;
                // A second login with the same id closes the first (the client shows code 550).
                ServerConnection old;
                if (m_online.TryGetValue(key, out old) && old != conn && old.IsConnected)
                    old.Disconnect("550");
                m_online[key] = conn;
                conn.Tag = m_world.GetOrAdd(key);
                Console.WriteLine("[game] connected " + key);
            }
        }

        void OnDisconnected(ServerConnection conn, string reason)
        {
            lock (m_world.Lock)
            {
                Account account = conn.Tag as Account;
                if (account != null)
                {
                    account.Lord.OutTime = DateTime.UtcNow;
                    if (account.Key != null && m_online.TryGetValue(account.Key, out ServerConnection current) && current == conn)
                        m_online.Remove(account.Key);
                }
                Console.WriteLine("[game] disconnected " + conn.DevToken + " (" + reason + ")");
            }
        }

        void OnOperation(ServerRequest request)
        {
            lock (m_world.Lock)
            {
                Account account = request.Connection.Tag as Account ?? m_world.GetOrAdd(request.Connection.DevToken ?? string.Empty);
                KeyValuePair<OpAttribute, Action<Call>> entry;
                if (!m_ops.TryGetValue(request.Operation, out entry))
                {
                    Console.WriteLine("[game] unknown operation " + request.Operation);
                    request.Reply((sbyte)OPRErrorCode.ServerError);
                    return;
                }
                if (!entry.Key.Anonymous && !account.Registered)
                {
                    Console.WriteLine("[game] " + request.Operation + " from a device without a lord");
                    request.Reply((sbyte)ErrorCode.NotAuthorized);
                    return;
                }
                Call call = new Call { Request = request, Account = account, World = m_world, Service = this };
                entry.Value(call);
                if (!request.Replied)
                    call.Fail((sbyte)OPRErrorCode.ServerError);
                Console.WriteLine("[game] " + request.Operation + " -> " + call.Code);
            }
        }
    }
}
