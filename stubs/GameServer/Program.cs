// Game-server stand-in (stubs/GameServer): a console program on 127.0.0.1 that stands in for the
// game's servers — the HTTP files (version file, server list, maintenance info, lists, board and
// account-transfer services), the chat server and the game server's operations. Accounts live in
// memory and are gone when it stops.
//
//   dotnet run --project stubs/GameServer -- [--http PORT] [--game PORT] [--chat PORT]
//       [--data NewLord.json] [--tables ProtoDataMgr.json] [--build 1.0.0] [--list-ops]
// Environment: GAMESERVER_HTTP_PORT, GAMESERVER_GAME_PORT, GAMESERVER_CHAT_PORT (arguments win).
// Port 0 takes a free port; the ports in use are printed at start (and served in the lists).
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public const int DefaultHttpPort = 27777;
        public const int DefaultGamePort = 27778;
        public const int DefaultChatPort = 6001;

        public static int Main(string[] args)
        {
            int httpPort = EnvPort("GAMESERVER_HTTP_PORT", DefaultHttpPort);
            int gamePort = EnvPort("GAMESERVER_GAME_PORT", DefaultGamePort);
            int chatPort = EnvPort("GAMESERVER_CHAT_PORT", DefaultChatPort);
            string dataPath = Path.Combine(AppContext.BaseDirectory, "NewLord.json");
            string tablesPath = FindTables();
            string build = "1.0.0";

            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--http": httpPort = int.Parse(value); i++; break;
                    case "--game": gamePort = int.Parse(value); i++; break;
                    case "--chat": chatPort = int.Parse(value); i++; break;
                    case "--data": dataPath = value; i++; break;
                    case "--tables": tablesPath = value; i++; break;
                    case "--build": build = value; i++; break;
                    case "--list-ops":
                        foreach (string op in new GameService(new World(PlanTables.Empty, new StartData()), 0).Operations.OrderBy(o => o, StringComparer.Ordinal))
                            Console.WriteLine(op);
                        return 0;
                    case "-h":
                    case "--help":
                        Console.WriteLine("GameServer [--http PORT] [--game PORT] [--chat PORT] [--data NewLord.json] [--tables ProtoDataMgr.json] [--build VERSION]");
                        return 0;
                    default:
                        Console.Error.WriteLine("GameServer: unknown argument " + args[i]);
                        return 2;
                }
            }

            Running server = Start(httpPort, gamePort, chatPort, dataPath, tablesPath, build);

            Console.WriteLine("GameServer: http 127.0.0.1:" + server.HttpPort + ", game 127.0.0.1:" + server.GamePort + ", chat 127.0.0.1:" + server.ChatPort);
            Console.WriteLine("GameServer: version file http://127.0.0.1:" + server.HttpPort + "/version/WeAreHeros_{market}_{build}.ver (build " + build + ")");
            Console.Out.Flush();

            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => quit.Set();
            quit.WaitOne();

            server.Stop();
            return 0;
        }

        /// <summary>A started stand-in: the ports it listens on, its in-memory world, and Stop().</summary>
        public sealed class Running
        {
            readonly HttpService m_http;
            readonly ChatService m_chat;
            readonly GameService m_game;

            internal Running(World world, HttpService http, ChatService chat, GameService game)
            {
                World = world;
                m_http = http;
                m_chat = chat;
                m_game = game;
            }

            public World World { get; private set; }
            public int HttpPort { get { return m_http.Port; } }
            public int GamePort { get { return m_game.Port; } }
            public int ChatPort { get { return m_chat.Port; } }

            public void Stop()
            {
                m_http.Stop();
                m_chat.Stop();
                m_game.Stop();
            }
        }

        /// <summary>
        /// Starts the stand-in's services on 127.0.0.1 (port 0 takes a free one) and returns at once.
        /// dataPath/tablesPath default to NewLord.json beside the program and the game's table file.
        /// </summary>
        public static Running Start(int httpPort, int gamePort, int chatPort, string dataPath = null, string tablesPath = null, string build = "1.0.0")
        {
            if (dataPath == null)
                dataPath = Path.Combine(AppContext.BaseDirectory, "NewLord.json");
            if (tablesPath == null)
                tablesPath = FindTables();

            Serializers.ApplyCommonSerializers();
            SerializersChat.ApplyCommonSerializers();

            PlanTables tables = PlanTables.Load(tablesPath);
            if (!tables.Has("heroElementDic"))
                Console.WriteLine("GameServer: no game tables at " + (tablesPath ?? "(none)") + "; prices and rewards fall back to plain values");
            World world = new World(tables, StartData.Load(dataPath));

            GameService game = new GameService(world, gamePort);
            ChatService chat = new ChatService(chatPort);
            game.Start();
            chat.Start();
            HttpService http = new HttpService(world, httpPort, game.Port, chat.Port, build);
            http.Start();
            return new Running(world, http, chat, game);
        }

        static int EnvPort(string name, int fallback)
        {
            int port;
            string text = Environment.GetEnvironmentVariable(name);
            return !string.IsNullOrEmpty(text) && int.TryParse(text, out port) ? port : fallback;
        }

        /// <summary>The game's table file: beside the program (copied with Game's Resources) or in src.</summary>
        static string FindTables()
        {
            string local = Path.Combine(AppContext.BaseDirectory, "Resources", "PlanData", "ProtoDataMgr.json");
            if (File.Exists(local))
                return local;
            string dir = AppContext.BaseDirectory;
            for (int i = 0; i < 8 && dir != null; i++)
            {
                string candidate = Path.Combine(dir, "src", "Resources", "PlanData", "ProtoDataMgr.json");
                if (File.Exists(candidate))
                    return candidate;
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return null;
        }
    }
}
