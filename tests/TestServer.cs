/*
 * Sets up the test environment once for the whole test assembly. It starts BbsManager, replaces
 * the history, and starts a BbsServer that serves DataDir on a free loopback port. That server is
 * made the default web proxy, so the program's HTTP reads are answered from files the tests write.
 * Recorder gathers live notices in a blocking queue that tests wait on.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using Bbs;
using ObviVex.Framework.Manager;
using ObviVex.Framework.Manager.Live;
using ObviVex.Framework.Manager.Setting;
using Stubs;

namespace ObviVex.Tests
{
    /// <summary>
    /// テスト全体で共有するスタンドインのサーバー。プログラムと同じく BbsManager.Start() してから、プロキシ越しに読む。
    /// </summary>
    static class TestServer
    {
        /// <summary>
        /// A new GUID per run keeps each run's files in their own folder.
        /// </summary>
        public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "obvivex-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The module initializer runs Start before any test in the assembly uses these types.
        /// </summary>
        [ModuleInitializer]
        internal static void Start()
        {
            BbsManager.Start();
            SettingManager.History = new History();

            // Port 0 lets the system pick a free port. The listener is stopped so BbsServer can
            // bind that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            new BbsServer(port, DataDir).Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        /// <summary>
        /// DataDir/&lt;host&gt;/... に行を書き足す。したらばはEUC-JP、2chはShift_JIS
        /// </summary>
        public static string Write(string path, params string[] lines)
        {
            var file = Path.Combine(DataDir, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Paths under jbbs.livedoor.jp are written in EUC-JP, and all others in Shift_JIS.
            var enc = Encoding.GetEncoding(path.Contains("jbbs.livedoor.jp") ? "EUC-JP" : "Shift_JIS");
            // Each line ends with a newline and is appended. Tests can therefore add responses to
            // an existing dat, and the returned path lets them move or delete it.
            File.AppendAllText(file, string.Concat(Array.ConvertAll(lines, x => x + "\n")), enc);
            return file;
        }

        /// <summary>
        /// 今から指定秒前に立ったスレのキー
        /// </summary>
        public static string Key(int secondsAgo)
        {
            // Key(3600) gives the Unix time of one hour ago, as a string.
            return (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - secondsAgo).ToString();
        }
    }

    /// <summary>
    /// 実況モジュールへの通知を記録する
    /// </summary>
    class Recorder : ILiveModule
    {
        readonly BlockingCollection<object> _events = new BlockingCollection<object>();

        /// <summary>
        /// スレ情報の通知を受けたとき、記録する前に呼ぶ
        /// </summary>
        public Action OnLiveThread { get; set; }

        /// <summary>
        /// The hook runs before the notice is queued, so a test can change the server at that
        /// moment.
        /// </summary>
        public void LiveThread(List<IBbsInfo> bbs) { OnLiveThread?.Invoke(); _events.Add(bbs); }

        /// <summary>
        /// The tuple matches the (items, init) type that ThreadTests waits for.
        /// </summary>
        public void LiveNewRes(List<BbsItem> items, int reloadTime, bool initReload) { _events.Add((items, initReload)); }

        public void LiveMessage(string message) { _events.Add(message); }

        /// <summary>
        /// 条件に合う次の通知を待つ。その前の通知は読み捨てる
        /// </summary>
        public T Next<T>(Func<T, bool> match, int seconds = 30)
        {
            // Each take waits up to the given seconds for one event, so the timeout covers a
            // single event, not the whole search. Events of another type, or that fail the match,
            // are dropped. If none arrives in time, it throws with the type name.
            while (_events.TryTake(out var e, TimeSpan.FromSeconds(seconds)))
            {
                if (e is T t && match(t)) { return t; }
            }
            throw new TimeoutException(typeof(T).Name);
        }
    }
}
