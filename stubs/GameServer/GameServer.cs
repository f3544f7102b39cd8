// Stand-in for the game's own web server (the cl1_*.php calls of WebLoader and AssetLoader, the record files, the version file): a small HTTP server on this machine that answers each call in the form its caller parses, from what it was sent and what it stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using CdKeyGen;

public class GameServer : IDisposable
{
    class RankRow
    {
        public string account;
        public string petName;
        public int score;
    }

    class SignInfo
    {
        public int count;
        public DateTime lastDay;
    }

    // Seconds the server's clock runs ahead of this machine's (GAME_SERVER_CLOCK_SHIFT), so that time away can be tried.
    public long clockShift;
    public int port { get; private set; }
    // The number the version file gives: the game's own version unless set to announce a newer one.
    public string version;

    readonly HttpListener mListener = new HttpListener();
    readonly Crypto3DES mDes = new Crypto3DES();
    readonly string mRecordPath;

    // What the server keeps besides the records, in <folder>/server.json: read at the start, written when it changes.
    class Kept
    {
        public Dictionary<string, string> names = new Dictionary<string, string>();
        public Dictionary<string, SignInfo> signs = new Dictionary<string, SignInfo>();
        public Dictionary<string, List<RankRow>> boards = new Dictionary<string, List<RankRow>>();
        public Dictionary<string, byte[]> equips = new Dictionary<string, byte[]>();
        public Dictionary<string, string> binds = new Dictionary<string, string>();
        // account/version of each update gift given
        public HashSet<string> updateGifts = new HashSet<string>();
    }

    static readonly JsonSerializerOptions KeptJson = new JsonSerializerOptions { IncludeFields = true };
    readonly string mKeptFile;
    readonly Kept mKept;

    const int RankListCount = 100;
    // ServerRankType.slave: pet_sort names no type, and the game files its answer under the type the answer gives.
    const int SlaveRankType = 6;

    // Port 0 takes a free one. Records are files under <folder>/Record, as the game's web server keeps them.
    public GameServer(int _port, string _folder)
    {
        if (_port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        port = _port;
        mRecordPath = Path.Combine(_folder, "Record");
        Directory.CreateDirectory(mRecordPath);
        mKeptFile = Path.Combine(_folder, "server.json");
        mKept = File.Exists(mKeptFile) ? JsonSerializer.Deserialize<Kept>(File.ReadAllText(mKeptFile), KeptJson) : new Kept();
        long.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_CLOCK_SHIFT"), out clockShift);
        version = GameVersion();

        mListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        mListener.Start();
        new Thread(Listen) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        mListener.Close();
    }

    public long now
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + clockShift; }
    }

    // One call at a time, on this thread.
    void Listen()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = mListener.GetContext();
            }
            catch (Exception)
            {
                return; // closed
            }
            try
            {
                Answer(context);
            }
            catch (Exception e)
            {
                Console.WriteLine("GameServer: " + e);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }
    }

    void Answer(HttpListenerContext _context)
    {
        HttpListenerRequest request = _context.Request;
        Dictionary<string, byte[]> form = ReadForm(request);
        string path = request.Url.AbsolutePath;
        string account = Field(form, "account");
        Console.WriteLine("GameServer: " + request.HttpMethod + " " + path + (account != "" ? " account=" + account : ""));

        Match call = Regex.Match(path, "^/cl1/cl1_(\\w+)\\.php$");
        if (!call.Success)
        {
            Match md5 = Regex.Match(path, "^/Record/(.+)\\.md5$");
            if (md5.Success && IsFileName(md5.Groups[1].Value) && File.Exists(RecordFile(md5.Groups[1].Value, ".md5")))
            {
                Reply(_context, File.ReadAllBytes(RecordFile(md5.Groups[1].Value, ".md5")));
            }
            else if (path.EndsWith("Version.txt"))
            {
                Reply(_context, Encoding.UTF8.GetBytes(version));
            }
            else
            {
                _context.Response.StatusCode = 404;
            }
            return;
        }

        string text;
        switch (call.Groups[1].Value)
        {
            case "settime":
                // time, server command, third chapter open, recharge open
                text = now + ",0,0,1";
                break;
            case "games_appointment":
                text = "0";
                break;
            case "login_check":
            case "check_nine":
                text = "no";
                break;
            case "login_gift":
                {
                    SignInfo sign = Sign(account);
                    bool got = sign.lastDay == Today();
                    text = (got ? sign.count : sign.count + 1) + "," + (got ? 1 : 0);
                }
                break;
            case "login_gift_get":
                {
                    SignInfo sign = Sign(account);
                    text = "failed";
                    if (sign.lastDay != Today())
                    {
                        sign.count++;
                        sign.lastDay = Today();
                        Keep();
                        text = "success";
                    }
                }
                break;
            case "register":
                {
                    string name = Field(form, "name");
                    text = "failed";
                    if (name != "" && !mKept.names.Any(n => n.Value == name && n.Key != account))
                    {
                        mKept.names[account] = name;
                        Keep();
                        text = "success";
                    }
                }
                break;
            case "sort":
                {
                    int score;
                    int.TryParse(Field(form, "score"), out score);
                    int type;
                    int.TryParse(Field(form, "type"), out type);
                    if (form.ContainsKey("equip"))
                    {
                        mKept.equips[account] = form["equip"];
                    }
                    text = Rank(Field(form, "platform"), type, account, score, null);
                    Keep();
                }
                break;
            case "pet_sort":
                {
                    // The account's best pet stands for it on the board.
                    RankRow best = null;
                    using (JsonDocument pets = JsonDocument.Parse(Field(form, "pet") == "" ? "[]" : Field(form, "pet")))
                    {
                        foreach (JsonElement pet in pets.RootElement.EnumerateArray())
                        {
                            int combat;
                            int.TryParse(pet.GetProperty("combatval").ToString(), out combat);
                            if (best == null || combat > best.score)
                            {
                                best = new RankRow { petName = pet.GetProperty("name").ToString(), score = combat };
                            }
                        }
                    }
                    text = best == null ? Rank(Field(form, "platform"), SlaveRankType, null, 0, null) : Rank(Field(form, "platform"), SlaveRankType, account, best.score, best.petName);
                    Keep();
                }
                break;
            case "getEquipInfo":
                {
                    byte[] equip;
                    if (mKept.equips.TryGetValue(Field(form, "target"), out equip))
                    {
                        Reply(_context, equip);
                        return;
                    }
                    text = "nofile";
                }
                break;
            case "setRecord":
                text = "failed";
                if (IsFileName(account) && form.ContainsKey("record") && Md5(form["record"]) == Field(form, "md5_cont"))
                {
                    File.WriteAllBytes(RecordFile(account, ".dat"), form["record"]);
                    File.WriteAllText(RecordFile(account, ".md5"), Md5(form["record"]));
                    text = "success";
                }
                break;
            case "getMd5":
                text = IsFileName(account) && File.Exists(RecordFile(account, ".md5")) ? File.ReadAllText(RecordFile(account, ".md5")) : "nofile";
                break;
            case "getRecord":
                if (IsFileName(account) && File.Exists(RecordFile(account, ".dat")))
                {
                    Reply(_context, File.ReadAllBytes(RecordFile(account, ".dat")));
                    return;
                }
                text = "no file";
                break;
            case "RecordTimeStamp":
                text = "1";
                break;
            case "invite_count":
                // the account's own code, the players it invited, whether it entered a code
                text = account + ",0,0";
                break;
            // The update gift: once for each account and version that the game reports.
            case "update_gift_query":
                text = mKept.updateGifts.Contains(account + "/" + Field(form, "version")) ? "0" : "1";
                break;
            case "update_gift":
                text = mKept.updateGifts.Add(account + "/" + Field(form, "version")) ? "1" : "0";
                Keep();
                break;
            case "bing_account":
                mKept.binds[Field(form, "type") + "/" + Field(form, "login")] = Field(form, "serverid") + "|" + Field(form, "times");
                Keep();
                text = "success";
                break;
            case "sync_account":
                if (!mKept.binds.TryGetValue(Field(form, "type") + "/" + Field(form, "login"), out text))
                {
                    text = "failed";
                }
                break;
            case "combin_pet":
            case "log":
            case "offline_recharge":
                text = "ok";
                break;
            case "isiap":
                // purchases are verified here (iap2), which pays none
                text = "yes";
                break;
            // No key or code of this product is made here, and no payment goes through.
            case "exchange_gift_code":
            case "invite_code":
            case "iap2":
                text = "failed";
                break;
            case "alipay_order":
            case "alipay_reward":
            case "we_chat_pay":
            case "we_chat_pay_query":
                text = "FAILED";
                break;
            default:
                _context.Response.StatusCode = 404;
                return;
        }

        // A checked reply: the text, a space, and the caller's verification number under the shared 3DES key.
        string verification = Field(form, "verification");
        if (verification != "" && verification != "0")
        {
            text += " " + mDes.Encrypt3DES(verification);
        }
        Reply(_context, Encoding.UTF8.GetBytes(text));
    }

    // Stores the account's score on the board (none for a null account) and answers the board as RankManager.UpdateRank reads it.
    string Rank(string _platform, int _type, string _account, int _score, string _petName)
    {
        List<RankRow> board;
        if (!mKept.boards.TryGetValue(_platform + "/" + _type, out board))
        {
            board = mKept.boards[_platform + "/" + _type] = new List<RankRow>();
        }
        if (_account != null)
        {
            RankRow row = board.Find(r => r.account == _account);
            if (row == null)
            {
                row = new RankRow { account = _account };
                board.Add(row);
            }
            row.score = _score;
            row.petName = _petName;
        }
        List<RankRow> sorted = board.OrderByDescending(r => r.score).ToList();
        List<Dictionary<string, object>> userinfo = new List<Dictionary<string, object>>();
        foreach (RankRow row in sorted.Take(RankListCount))
        {
            string name;
            mKept.names.TryGetValue(row.account, out name);
            Dictionary<string, object> info = new Dictionary<string, object> { { "id", row.account }, { "name", name ?? "" }, { "score", row.score } };
            if (row.petName != null)
            {
                info["petname"] = row.petName;
            }
            userinfo.Add(info);
        }
        int myrank = sorted.FindIndex(r => r.account == _account) + 1;
        return JsonSerializer.Serialize(new Dictionary<string, object> { { "type", _type }, { "myrank", myrank }, { "userinfo", userinfo } });
    }

    SignInfo Sign(string _account)
    {
        SignInfo sign;
        if (!mKept.signs.TryGetValue(_account, out sign))
        {
            sign = mKept.signs[_account] = new SignInfo();
        }
        return sign;
    }

    void Keep()
    {
        File.WriteAllText(mKeptFile, JsonSerializer.Serialize(mKept, KeptJson));
    }

    DateTime Today()
    {
        return DateTimeOffset.FromUnixTimeSeconds(now).LocalDateTime.Date;
    }

    string RecordFile(string _account, string _ext)
    {
        return Path.Combine(mRecordPath, _account + _ext);
    }

    static bool IsFileName(string _account)
    {
        return _account != "" && _account == Path.GetFileName(_account) && _account != "." && _account != "..";
    }

    static string Md5(byte[] _bytes)
    {
        return Convert.ToHexString(MD5.HashData(_bytes)).ToLowerInvariant();
    }

    static void Reply(HttpListenerContext _context, byte[] _bytes)
    {
        _context.Response.ContentLength64 = _bytes.Length;
        _context.Response.OutputStream.Write(_bytes, 0, _bytes.Length);
    }

    static string Field(Dictionary<string, byte[]> _form, string _name)
    {
        byte[] value;
        return _form.TryGetValue(_name, out value) ? Encoding.UTF8.GetString(value) : "";
    }

    // The fields of an url-encoded or a multipart form (WWWForm sends the latter when it holds binary data).
    static Dictionary<string, byte[]> ReadForm(HttpListenerRequest _request)
    {
        Dictionary<string, byte[]> form = new Dictionary<string, byte[]>();
        MemoryStream stream = new MemoryStream();
        _request.InputStream.CopyTo(stream);
        byte[] body = stream.ToArray();
        Match boundary = Regex.Match(_request.ContentType ?? "", "boundary=\"?([^\";]+)\"?");
        if (!boundary.Success)
        {
            foreach (string pair in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[name] = Encoding.UTF8.GetBytes(eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1)));
            }
            return form;
        }
        // --boundary\r\n<headers>\r\n\r\n<data>\r\n--boundary ... --boundary--
        byte[] separator = Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value);
        int pos = IndexOf(body, separator, 0);
        while (pos >= 0)
        {
            int next = IndexOf(body, separator, pos + separator.Length);
            int head = pos + separator.Length + 2;
            int data = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), head) + 4;
            if (next < 0 || data < 4 || data > next)
            {
                break;
            }
            Match name = Regex.Match(Encoding.UTF8.GetString(body, head, data - head), "name=\"([^\"]*)\"");
            if (name.Success)
            {
                form[name.Groups[1].Value] = body.Skip(data).Take(next - 2 - data).ToArray();
            }
            pos = next;
        }
        return form;
    }

    static int IndexOf(byte[] _bytes, byte[] _part, int _start)
    {
        if (_start > _bytes.Length)
        {
            return -1;
        }
        int i = _bytes.AsSpan(_start).IndexOf(_part);
        return i < 0 ? -1 : _start + i;
    }

    // The game's current version, from the parameter table of the game's config package.
    static string GameVersion()
    {
        string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); string.IsNullOrEmpty(path) && d != null; d = d.Parent)
        {
            if (Directory.Exists(Path.Combine(d.FullName, "assets")))
            {
                path = d.FullName;
            }
        }
        using (JsonDocument config = JsonDocument.Parse(File.ReadAllText(Path.Combine(path, "assets", "Config", "configpackage.unity3d"))))
        {
            return config.RootElement.GetProperty("GameParamTable").GetProperty("list")[0].GetProperty("gameVersion").ToString();
        }
    }
}
