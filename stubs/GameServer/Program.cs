// Stand-in for the game's login and game server: answers the game's own binary protocol on 127.0.0.1, state in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using Protocols;
using Protocols.Util;

namespace GameServer
{
    public static class Program
    {
        public static void Main()
        {
            Server.Start();
            Console.WriteLine("Game server stand-in listening on " + Server.LoginUrl + " and " + Server.GameUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public static class Server
    {
        public const string LoginUrl = "http://127.0.0.1:6000/loginserver/";
        public const string GameUrl = "http://127.0.0.1:6100/gameserver/";
        public const string ResourceUrl = "http://127.0.0.1:6000/resource/";

        // Activity codes: each gives its gifts (id, count pairs; id -1 is coins) once per user.
        public static readonly Dictionary<string, int[]> Codes = new Dictionary<string, int[]>
        {
            { "COINS500", new[] { -1, 500 } },
            { "PROPS3", new[] { 501, 3, 502, 3 } },
            { "PANDA", new[] { 302, 1 } },
        };

        private class Role
        {
            public long userId;
            public string token;
            public string name;
            public byte os;
            public Dictionary<byte, double> best = new Dictionary<byte, double>();
            public HashSet<string> usedCodes = new HashSet<string>();
        }

        private static readonly object sync = new object();
        private static HttpListener[] listeners;
        private static Dictionary<string, Role> byDevice;
        private static Dictionary<long, Role> byId;
        private static string resourceVersion;
        private static byte[] resourceZip;

        public static void Start()
        {
            lock (sync)
            {
                if (listeners != null)
                {
                    return;
                }
                byDevice = new Dictionary<string, Role>();
                byId = new Dictionary<long, Role>();
                DateTime day = DateTime.UtcNow.Date;
                resourceVersion = day.ToString("yyyyMMdd");
                resourceZip = BuildResource(day);
                listeners = new[] { Listen("http://127.0.0.1:6000/"), Listen(GameUrl) };
            }
        }

        public static void Stop()
        {
            lock (sync)
            {
                if (listeners != null)
                {
                    foreach (HttpListener listener in listeners)
                    {
                        listener.Close();
                    }
                    listeners = null;
                }
            }
        }

        // The zip the login reply points at: activity_list.json (an ActivityMapper: first-charge and charge bonuses in percent for
        // charge ids of charge_list_100, a free bag, a bag for coins) whose window runs from a day before today to a week after.
        private static byte[] BuildResource(DateTime day)
        {
            var activity = new
            {
                start = new DateTimeOffset(day.AddDays(-1)).ToUnixTimeMilliseconds().ToString(),
                end = new DateTimeOffset(day.AddDays(7)).ToUnixTimeMilliseconds().ToString(),
                listFirst = new[] { new { id = 601, count = 100 }, new { id = 701, count = 100 } },
                listCharge = new[] { new { id = 602, count = 20 } },
                freeGiftBag = new { list = new[] { new { id = -1, count = 200 } } },
                listGiftBag = new[] { new { costType = 2, costPrice = 300, list = new[] { new { id = 501, count = 2 }, new { id = 503, count = 2 } } } },
            };
            MemoryStream stream = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            using (Stream entry = zip.CreateEntry("activity_list.json").Open())
            {
                JsonSerializer.Serialize(entry, activity);
            }
            return stream.ToArray();
        }

        private static HttpListener Listen(string prefix)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();
            return listener;
        }

        private static void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Reply(context));
            }
        }

        private static void Reply(HttpListenerContext context)
        {
            try
            {
                byte[] answer = Answer(context.Request);
                context.Response.StatusCode = answer == null ? 404 : 200;
                if (answer != null)
                {
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                }
                context.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("Request failed: " + e.Message);
                context.Response.Abort();
            }
        }

        private static byte[] Answer(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "GET")
            {
                Console.WriteLine("GET " + path);
                return path == "/resource/" + resourceVersion ? resourceZip : null;
            }
            MemoryStream body = new MemoryStream();
            request.InputStream.CopyTo(body);
            BinaryInputStream input = new BinaryInputStream(body.ToArray());
            Protocol message = Stub.GetInstance().GetProtocol(input.ReadInt());
            if (message == null)
            {
                return null;
            }
            message.Deserialize(input);
            bool game = path == "/gameserver/";
            if (!game && path != "/loginserver/")
            {
                return null;
            }
            Protocol answer;
            lock (sync)
            {
                answer = message switch
                {
                    DefaultLogin login when !game => Login(login),
                    Challenge challenge when game => new ChallengeRe { retcode = (short)(Known(challenge.userId, out Role role) && challenge.token == role.token ? 0 : 7) },
                    SaveRole save when game => SaveRole(save),
                    GetRank rank when game => GetRank(rank),
                    ActivityCodeVerify verify when game => Verify(verify),
                    _ => null,
                };
            }
            if (answer == null)
            {
                return null;
            }
            Type kind = answer.GetType();
            Console.WriteLine("POST " + path + " " + message.GetType().Name + " -> " + kind.Name + " retcode " + (kind.GetProperty("retcode")?.GetValue(answer) ?? kind.GetField("retcode").GetValue(answer)));
            BinaryOutputStream output = new BinaryOutputStream();
            output.WriteInt(answer.type);
            answer.Serialize(output);
            return output.ToBytes();
        }

        private static bool Known(long userId, out Role role)
        {
            return byId.TryGetValue(userId, out role);
        }

        private static LoginRe Login(DefaultLogin login)
        {
            string device = login.deviceId ?? string.Empty;
            if (!byDevice.TryGetValue(device, out Role role))
            {
                role = new Role { userId = 10001 + byId.Count };
                byDevice[device] = role;
                byId[role.userId] = role;
            }
            role.token = Guid.NewGuid().ToString("N");
            return new LoginRe
            {
                retcode = 0, userId = role.userId, token = role.token, gameserver = GameUrl, payserver = string.Empty,
                enableGameServer = 1, adsUrl = string.Empty, activityUrl = string.Empty,
                currentServerTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                resourceUrl = ResourceUrl, resourceVersion = resourceVersion,
                installUrl = Environment.GetEnvironmentVariable("GAME_INSTALL_URL") ?? string.Empty,
                installVersion = int.TryParse(Environment.GetEnvironmentVariable("GAME_INSTALL_VERSION"), out int version) ? version : 0,
            };
        }

        // The name " " (what GetRole sends) asks for the name held; any other name but 1-12 letters, digits, '_' or '-' is illegal.
        private static SaveRoleRe SaveRole(SaveRole save)
        {
            SaveRoleRe re = new SaveRoleRe(IDGame.SAVE_ROLE_RE) { mode = save.mode };
            string name = save.userName;
            bool none = name == " ";
            if (!Known(save.userId, out Role role))
            {
                re.retcode = 7;
            }
            else if (none && role.name == null)
            {
                re.retcode = 20;
            }
            else if (!none && (string.IsNullOrEmpty(name) || name.Length > 12 || !name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '-')))
            {
                re.retcode = 22;
            }
            else if (!none && byId.Values.Any(r => r != role && r.name == name))
            {
                re.retcode = 21;
            }
            else
            {
                role.name = none ? role.name : name;
                role.os = save.os;
                if (!role.best.TryGetValue(save.mode, out double best) || save.score > best)
                {
                    role.best[save.mode] = save.score;
                }
                re.userName = role.name;
            }
            return re;
        }

        private static GetRankRe GetRank(GetRank get)
        {
            List<Role> order = byId.Values.Where(r => r.name != null && r.best.ContainsKey(get.mode))
                .OrderByDescending(r => r.best[get.mode]).ThenBy(r => r.userId).ToList();
            Func<int, Rank> row = i => new Rank { os = order[i].os, userName = order[i].name, score = order[i].best[get.mode], rank = i + 1 };
            int self = order.FindIndex(r => r.userId == get.userId);
            return new GetRankRe
            {
                retcode = 0, mode = get.mode, selfRank = self < 0 ? null : row(self),
                topRankList = Enumerable.Range(0, Math.Min(Math.Max(get.topN, 0), order.Count)).Select(row).ToList(),
            };
        }

        private static ActivityCodeVerifyRe Verify(ActivityCodeVerify verify)
        {
            ActivityCodeVerifyRe re = new ActivityCodeVerifyRe();
            if (!Known(verify.userId, out Role role))
            {
                re.retcode = 7;
            }
            else if (verify.activityCode == null || !Codes.TryGetValue(verify.activityCode, out int[] gifts))
            {
                re.retcode = 12;
            }
            else if (!role.usedCodes.Add(verify.activityCode))
            {
                re.retcode = 13;
            }
            else
            {
                // A Gift holds three times its count.
                re.listGift = Enumerable.Range(0, gifts.Length / 2).Select(i => new Gift { id = gifts[2 * i], count = 3 * gifts[2 * i + 1] }).ToList();
            }
            return re;
        }
    }
}
