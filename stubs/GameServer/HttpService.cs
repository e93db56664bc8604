// Game-server stand-in (stubs/GameServer): the HTTP side of the game's servers, on 127.0.0.1.
//   GET  /version/WeAreHeros_{market}_{build}.ver  version file: JSON encrypted with the game's AES
//        class and the key PatchManager decrypts with; every URL in it points back here
//   GET  /server/list                 server list: a JSON array of ProtoServerList objects
//   POST /server/maintenanceInfo      {"maintenanceType":0,"body":""}
//   GET  /ads/ads_*.json, /package/package_*.json   empty lists ([]); /movie/full.mp4 a few bytes
//   GET  /event/eventLink.txt         the URL of the event page; /news/*.html small pages
//   POST /payment                     refused: no store is behind this stand-in
//   POST /ingameservice/board/{list|insert|recommand|center}.json   board service (BoardMgr)
//   POST /ingameservice/otpbackup/otpswap.json                      account transfer (ChangeModelPopup)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class HttpService
    {
        /// <summary>The key PatchManager.CoGetVersion decrypts the version file with (PatchManager.cs).</summary>
        public const string VersionFileKey = "VERSION_FILE_KEY";
        const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        readonly World m_world;
        readonly int m_gamePort;
        readonly int m_chatPort;
        readonly string m_build;
        readonly HttpListener m_listener = new HttpListener();
        Thread m_thread;
        volatile bool m_running;

        public HttpService(World world, int port, int gamePort, int chatPort, string build)
        {
            m_world = world;
            m_gamePort = gamePort;
            m_chatPort = chatPort;
            m_build = build;
            Port = port == 0 ? FreePort() : port;
            m_listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        }

        public int Port { get; private set; }
        string Base { get { return "http://127.0.0.1:" + Port; } }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Start()
        {
            m_listener.Start();
            m_running = true;
            m_thread = new Thread(Loop) { IsBackground = true, Name = "GameServer http" };
            m_thread.Start();
        }

        public void Stop()
        {
            m_running = false;
            try { m_listener.Stop(); } catch (Exception) { }
        }

        void Loop()
        {
            while (m_running)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    if (!m_running)
                        return;
                    continue;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            int status = 200;
            string contentType = "application/json";
            byte[] body;
            try
            {
                Dictionary<string, string> form = ReadForm(request);
                string text = Route(request.HttpMethod, path, form, ref status, ref contentType, out body);
                if (text != null)
                    body = Encoding.UTF8.GetBytes(text);
            }
            catch (Exception e)
            {
                Console.WriteLine("[http] " + path + " failed: " + e.Message);
                status = 500;
                contentType = "text/plain";
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            Console.WriteLine("[http] " + request.HttpMethod + " " + path + " -> " + status);
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            if (request.HasEntityBody)
            {
                string text;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    text = reader.ReadToEnd();
                foreach (string pair in text.Split('&'))
                {
                    if (pair.Length == 0)
                        continue;
                    int eq = pair.IndexOf('=');
                    string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                    string value = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                    form[key] = value;
                }
            }
            foreach (string key in request.QueryString.AllKeys)
            {
                if (key != null && !form.ContainsKey(key))
                    form[key] = request.QueryString[key];
            }
            return form;
        }

        string Route(string method, string path, Dictionary<string, string> form, ref int status, ref string contentType, out byte[] bytes)
        {
            bytes = null;
            if (path.StartsWith("/version/") && path.EndsWith(".ver"))
            {
                contentType = "text/plain";
                return AES.Encrypt(VersionJson(), VersionFileKey);
            }
            if (path == "/server/list")
                return ServerListJson();
            if (path == "/ip")
                return Json(new Dictionary<string, object> { { "ip", "127.0.0.1" } });   // the public-IP lookup: clients are on this machine
            if (path == "/server/maintenanceInfo")
                return Json(new Dictionary<string, object> { { "maintenanceType", 0 }, { "body", string.Empty } });
            if ((path.StartsWith("/ads/") || path.StartsWith("/package/")) && path.EndsWith(".json"))
                return "[]";
            if (path.StartsWith("/movie/"))
            {
                contentType = "video/mp4";
                bytes = new byte[] { 0, 0, 0, 8, (byte)'f', (byte)'r', (byte)'e', (byte)'e' };
                return null;
            }
            if (path == "/event/eventLink.txt")
            {
                contentType = "text/plain";
                return Base + "/news/event.html";
            }
            if (path.StartsWith("/news/"))
            {
                contentType = "text/html";
                return "<html><body><h1>Game server stand-in</h1><p>" + WebUtility.HtmlEncode(path) + "</p></body></html>";
            }
            if (path == "/payment")
                return Json(new Dictionary<string, object> { { "result", "-1" }, { "message", "no store behind the stand-in" } });
            if (path.StartsWith("/patch/"))
                return "{}";
            if (path.StartsWith("/ingameservice/board/") && path.EndsWith(".json"))
            {
                lock (m_world.Lock)
                    return Board(path.Substring("/ingameservice/board/".Length).Replace(".json", string.Empty), form);
            }
            if (path == "/ingameservice/otpbackup/otpswap.json")
            {
                lock (m_world.Lock)
                    return OtpSwap(form);
            }
            status = 404;
            contentType = "text/plain";
            return "not found";
        }

        static string Json(object value)
        {
            return JsonSerializer.Serialize(value);
        }

        string VersionJson()
        {
            Dictionary<string, object> version = new Dictionary<string, object>();
            version["build"] = m_build;
            version["patch"] = Base + "/patch/";
            version["serverList"] = Base + "/server/list";
            version["ads"] = Base + "/ads/";
            version["event"] = Base + "/event/eventLink.txt";
            version["pkg"] = Base + "/package/";
            version["movie"] = Base + "/movie/full.mp4";
            version["payment"] = Base + "/payment";
            version["boardUrl"] = Base;
            version["eventUrl"] = Base + "/news/index_game.html";
            version["helpUrl"] = Base + "/news/faq.html";
            version["marketLink"] = Base + "/news/market.html";
            return Json(version);
        }

        string ServerListJson()
        {
            Dictionary<string, object> server = new Dictionary<string, object>();
            server["ServerName"] = "Local";
            server["ServerOrder"] = 1;
            server["ServerAddr"] = "127.0.0.1";
            server["GamePort"] = m_gamePort;
            server["ChatPort"] = m_chatPort;
            server["AreaCode"] = "1";
            server["MaintenanceType"] = 0;
            server["MaintenanceText"] = string.Empty;
            return Json(new List<object> { server });
        }

        // ---- Board service (BoardMgr) ----

        static string Field(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : string.Empty;
        }

        static long FieldLong(Dictionary<string, string> form, string name)
        {
            long value;
            return long.TryParse(Field(form, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        static Dictionary<string, object> BoardJson(BoardPost post)
        {
            return new Dictionary<string, object>
            {
                { "id", post.id.ToString(CultureInfo.InvariantCulture) },
                { "serNo", post.serNo.ToString(CultureInfo.InvariantCulture) },
                { "userName", post.userName },
                { "recom", post.recom.ToString(CultureInfo.InvariantCulture) },
                { "body", post.body },
                { "regTime", post.regTime.ToString(TimeFormat, CultureInfo.InvariantCulture) },
            };
        }

        static string Result(BoardErrorCode code, Dictionary<string, object> extra = null)
        {
            Dictionary<string, object> answer = extra ?? new Dictionary<string, object>();
            answer["result"] = ((int)code).ToString(CultureInfo.InvariantCulture);
            return Json(answer);
        }

        List<BoardPost> BoardOf(string key)
        {
            List<BoardPost> posts;
            if (!m_world.Boards.TryGetValue(key, out posts))
            {
                posts = new List<BoardPost>();
                m_world.Boards[key] = posts;
            }
            return posts;
        }

        string Board(string action, Dictionary<string, string> form)
        {
            string sig = Field(form, "sig");
            long ownerId;
            bool signed = m_world.Sigs.TryGetValue(sig, out ownerId);
            switch (action)
            {
                case "list":
                {
                    if (!signed)
                        return Result(BoardErrorCode.InvalidSig);
                    List<BoardPost> posts = BoardOf(Field(form, "boardType") + "/" + Field(form, "targetId"));
                    long lastSerNo = FieldLong(form, "lastSerNo");
                    int readCount = (int)Math.Max(1, FieldLong(form, "readCount"));
                    bool onlyRecommended = Field(form, "sendType") == "1";
                    IEnumerable<BoardPost> page = posts.Where(p => lastSerNo == 0 || p.serNo < lastSerNo);
                    if (onlyRecommended)
                        page = page.Where(p => p.recom > 0);
                    List<object> boardList = page.OrderByDescending(p => p.serNo).Take(readCount).Select(p => (object)BoardJson(p)).ToList();
                    List<object> recomList = posts.Where(p => p.recom > 0).OrderByDescending(p => p.recom).ThenByDescending(p => p.serNo).Take(3).Select(p => (object)BoardJson(p)).ToList();
                    return Result(BoardErrorCode.Success, new Dictionary<string, object> { { "recomList", recomList }, { "boardList", boardList } });
                }
                case "insert":
                {
                    if (!signed)
                        return Result(BoardErrorCode.InvalidSig);
                    string text = Field(form, "body");
                    if (text.Trim().Length == 0)
                        return Result(BoardErrorCode.InvalidInput);
                    BoardPost post = NewPost(ownerId, Field(form, "ownerName"), text);
                    BoardOf(Field(form, "boardType") + "/" + Field(form, "targetId")).Add(post);
                    return Result(BoardErrorCode.Success, new Dictionary<string, object> { { "board", BoardJson(post) } });
                }
                case "recommand":
                {
                    if (!signed)
                        return Result(BoardErrorCode.InvalidSig);
                    long serNo = FieldLong(form, "serNo");
                    BoardPost post = BoardOf("0/" + Field(form, "targetId")).FirstOrDefault(p => p.serNo == serNo);
                    if (post == null)
                        return Result(BoardErrorCode.NotExist);
                    if (post.id == ownerId)
                        return Result(BoardErrorCode.CantRecommand);
                    if (!post.recommenders.Add(ownerId))
                        return Result(BoardErrorCode.AlreadyRecommand);
                    post.recom++;
                    return Result(BoardErrorCode.Success, new Dictionary<string, object> { { "serNo", post.serNo.ToString(CultureInfo.InvariantCulture) }, { "recom", post.recom.ToString(CultureInfo.InvariantCulture) } });
                }
                case "center":
                {
                    string title = Field(form, "title");
                    string text = Field(form, "body");
                    if (text.Trim().Length == 0 && title.Trim().Length == 0)
                        return Result(BoardErrorCode.InvalidInput);
                    BoardPost post = NewPost(FieldLong(form, "ownerId"), Field(form, "ownerName"), title + "\n" + text);
                    BoardOf("center/" + Field(form, "typeIdx")).Add(post);
                    Console.WriteLine("[http] support ticket from " + post.userName + ": " + title);
                    return Result(BoardErrorCode.Success, new Dictionary<string, object> { { "board", BoardJson(post) } });
                }
            }
            return Result(BoardErrorCode.InvalidInput);
        }

        BoardPost NewPost(long ownerId, string ownerName, string text)
        {
            Account owner = m_world.Find(ownerId);
            return new BoardPost
            {
                id = ownerId,
                serNo = m_world.NextBoardSerNo(),
                userName = owner != null ? owner.Lord.PlayerName : ownerName,
                body = text,
                regTime = DateTime.UtcNow,
            };
        }

        // ---- Account transfer (ChangeModelPopup) ----

        /// <summary>
        /// otpswap.json (devkey, otp, pw): the account whose code and password match is moved to the
        /// asking device; the answer's strVal is the login id the device uses from then on.
        /// </summary>
        string OtpSwap(Dictionary<string, string> form)
        {
            string otp = Field(form, "otp");
            string pw = Field(form, "pw");
            Account account = m_world.Accounts.FirstOrDefault(a => !string.IsNullOrEmpty(a.OtpCode) && a.OtpCode == otp);
            OtpErrorCode code;
            string user = string.Empty;
            if (otp.Length == 0 || pw.Length == 0)
                code = OtpErrorCode.InvaliedInput;
            else if (account == null)
                code = OtpErrorCode.OtpNotExist;
            else if (account.OtpPassword != pw)
                code = OtpErrorCode.OtpFailed;
            else
            {
                code = OtpErrorCode.Ok;
                user = account.Key;
                account.OtpCode = null;
                account.OtpPassword = null;
            }
            return Json(new Dictionary<string, object> { { "result", ((sbyte)code).ToString(CultureInfo.InvariantCulture) }, { "strVal", user } });
        }
    }
}
