// スタンドイン: 2ch (menu.2ch.net, <server>.2ch.net) と したらば (jbbs.livedoor.jp) のサーバーの代わり。
// 本物のサーバーには届かないので、標準の HTTP プロキシとして受けて、<dataDir>/<host>/ のファイルから答える。
// 起動: dotnet run --project stubs/BbsServer -- <port> <dataDir>  (プログラム側は HTTP_PROXY=http://127.0.0.1:<port>)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace Stubs
{
    /// <summary>
    /// Answers proxied requests for the board hosts from files: a background thread accepts each
    /// connection and queues it to the thread pool, and Answer picks EUC-JP for the したらば host or
    /// Shift_JIS for any other host, then routes to that host's handler. Each handler matches the
    /// URL path with regexes to a file under the host's folder. A null result or an IOException,
    /// such as a missing file, becomes an empty 404. A POST appends one escaped line to an existing
    /// dat file, and the next read sees it.
    /// </summary>
    public class BbsServer
    {
        const string Livedoor = "jbbs.livedoor.jp";

        readonly HttpListener _listener = new HttpListener();
        readonly string _dataDir;

        public BbsServer(int port, string dataDir)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _dataDir = dataDir;
            _listener.Prefixes.Add("http://*:" + port + "/");
        }

        public static void Main(string[] args)
        {
            new BbsServer(int.Parse(args[0]), args[1]).Start();
            Console.WriteLine("BbsServer: http://127.0.0.1:{0}/ ({1})", args[0], args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    var context = _listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Answer(context));
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// 一つのリクエストに答える。どの答えにも Content-Length を付け、接続は答えるたびに閉じる
        /// (HttpListener が閉じた待機中の接続をクライアントが使い回して、送信に失敗することがあるため)
        /// </summary>
        void Answer(HttpListenerContext context)
        {
            var req = context.Request;
            var res = context.Response;
            var host = req.Url.Host;
            var enc = Encoding.GetEncoding(host == Livedoor ? "EUC-JP" : "Shift_JIS");
            var dir = Path.Combine(_dataDir, host);
            byte[] body;
            try
            {
                body = host == Livedoor ? AnswerLivedoor(req, res, dir, enc) : AnswerCh(req, res, dir, enc);
            }
            catch (IOException)
            {
                body = null;
            }
            if (body == null)
            {
                res.StatusCode = 404;
                body = new byte[0];
            }
            res.KeepAlive = false;
            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
            res.Close();
        }

        #region 2ch

        byte[] AnswerCh(HttpListenerRequest req, HttpListenerResponse res, string dir, Encoding enc)
        {
            var path = req.Url.AbsolutePath;
            Match m;
            if (path == "/bbsmenu.html")
            {
                return File.ReadAllBytes(Path.Combine(dir, "bbsmenu.html"));
            }
            if ((m = Regex.Match(path, @"^/(\w+)/subject\.txt$")).Success)
            {
                return Subject(Path.Combine(dir, m.Groups[1].Value, "dat"), enc, 4, (key, title, count) => $"{key}.dat<>{title} ({count})");
            }
            if ((m = Regex.Match(path, @"^/(\w+)/dat/(\w+)\.dat$")).Success)
            {
                return Dat(req, res, Path.Combine(dir, m.Groups[1].Value, "dat", m.Groups[2].Value + ".dat"));
            }
            if (path == "/test/bbs.cgi" && req.HttpMethod == "POST")
            {
                var form = Form(req, enc);
                var file = Path.Combine(dir, form["bbs"] ?? "", "dat", (form["key"] ?? "") + ".dat");
                return Post(file, enc, $"{Escape(form["FROM"])}<>{Escape(form["mail"])}<>{DateTime.Now:yyyy/MM/dd HH:mm:ss}<>{Escape(form["MESSAGE"])}<>");
            }
            return null;
        }

        /// <summary>
        /// dat を返す。If-Modified-Since に当たれば 304、Range: bytes=N- には 206 か 416
        /// </summary>
        static byte[] Dat(HttpListenerRequest req, HttpListenerResponse res, string file)
        {
            var data = File.ReadAllBytes(file);
            var time = File.GetLastWriteTimeUtc(file);
            time = time.AddTicks(-(time.Ticks % TimeSpan.TicksPerSecond));
            res.AddHeader("Last-Modified", time.ToString("r"));

            var since = req.Headers["If-Modified-Since"];
            if (since != null && time <= DateTime.Parse(since).ToUniversalTime())
            {
                res.StatusCode = 304;
                return new byte[0];
            }
            var range = Regex.Match(req.Headers["Range"] ?? "", @"^bytes=(\d+)-$");
            if (range.Success)
            {
                var from = long.Parse(range.Groups[1].Value);
                if (data.Length <= from)
                {
                    res.StatusCode = 416;
                    return new byte[0];
                }
                res.StatusCode = 206;
                res.AddHeader("Content-Range", $"bytes {from}-{data.Length - 1}/{data.Length}");
                return data.Skip((int)from).ToArray();
            }
            return data;
        }

        #endregion

        #region したらば

        byte[] AnswerLivedoor(HttpListenerRequest req, HttpListenerResponse res, string dir, Encoding enc)
        {
            var path = req.Url.AbsolutePath;
            Match m;
            if ((m = Regex.Match(path, @"^/(\w+)/(\w+)/subject\.txt$")).Success)
            {
                return Subject(Path.Combine(dir, m.Groups[1].Value, m.Groups[2].Value, "dat"), enc, 5, (key, title, count) => $"{key}.cgi,{title}({count})");
            }
            if ((m = Regex.Match(path, @"^/bbs/rawmode\.cgi/(\w+)/(\w+)/(\w+)/(?:(\d+)-)?$")).Success)
            {
                var from = m.Groups[4].Success ? int.Parse(m.Groups[4].Value) : 0;
                var lines = Lines(Path.Combine(dir, m.Groups[1].Value, m.Groups[2].Value, "dat", m.Groups[3].Value + ".dat"), enc);
                return enc.GetBytes(string.Concat(lines.Where(x => from <= int.Parse(x.Split("<>")[0])).Select(x => x + "\n")));
            }
            if ((m = Regex.Match(path, @"^/bbs/api/setting\.cgi/(\w+)/(\w+)/$")).Success)
            {
                return File.ReadAllBytes(Path.Combine(dir, m.Groups[1].Value, m.Groups[2].Value, "setting.txt"));
            }
            if ((m = Regex.Match(path, @"^/bbs/write\.cgi/(\w+)/(\w+)/(\w+)/$")).Success && req.HttpMethod == "POST")
            {
                var form = Form(req, enc);
                var file = Path.Combine(dir, m.Groups[1].Value, m.Groups[2].Value, "dat", m.Groups[3].Value + ".dat");
                var no = File.Exists(file) ? Lines(file, enc).Length + 1 : 0;
                return Post(file, enc, $"{no}<>{Escape(form["NAME"])}<>{Escape(form["MAIL"])}<>{DateTime.Now:yyyy/MM/dd HH:mm:ss}<>{Escape(form["MESSAGE"])}<><>");
            }
            return null;
        }

        #endregion

        #region 共通

        static string[] Lines(string file, Encoding enc)
        {
            return File.ReadAllText(file, enc).Split('\n', StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// 板の dat 群からスレ一覧を作る。タイトルは一行目の titleField 番目の欄、新しく書かれたスレが先
        /// </summary>
        static byte[] Subject(string datDir, Encoding enc, int titleField, Func<string, string, int, string> line)
        {
            if (!Directory.Exists(datDir)) { return null; }
            var text = new StringBuilder();
            foreach (var file in new DirectoryInfo(datDir).GetFiles("*.dat").OrderByDescending(x => x.LastWriteTimeUtc))
            {
                var lines = Lines(file.FullName, enc);
                var title = lines.Length == 0 ? "" : lines[0].Split("<>")[titleField];
                text.Append(line(Path.GetFileNameWithoutExtension(file.Name), title, lines.Length)).Append('\n');
            }
            return enc.GetBytes(text.ToString());
        }

        static System.Collections.Specialized.NameValueCollection Form(HttpListenerRequest req, Encoding enc)
        {
            using (var reader = new StreamReader(req.InputStream, Encoding.ASCII))
            {
                return HttpUtility.ParseQueryString(reader.ReadToEnd(), enc);
            }
        }

        /// <summary>
        /// 書き込み。スレがあれば一行足して「書きこみました」のページ、無ければエラーのページ
        /// </summary>
        static byte[] Post(string file, Encoding enc, string line)
        {
            if (!File.Exists(file))
            {
                return enc.GetBytes("<html><head><title>ＥＲＲＯＲ！</title></head><body>該当するスレッドはありません。</body></html>");
            }
            File.AppendAllText(file, line + "\n", enc);
            return enc.GetBytes("<html><head><title>書きこみました。</title></head><body>書きこみが終わりました。</body></html>");
        }

        static string Escape(string text)
        {
            return (text ?? "").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\r", "").Replace("\n", " <br> ");
        }

        #endregion
    }
}
