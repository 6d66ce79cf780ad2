/*
 * Picks the bulletin-board handler for a URL and maps a thread URL to its board URL. Create builds
 * one candidate of each of four handler types and returns the first whose IsEnabled is true.
 * ThreadToBoardUrl tries the two URL parsers in turn. Both return null when nothing accepts the
 * URL, and Start registers extra text encodings for the process.
 */
using System.Collections.Generic;
using Bbs;
using ObviVex.Framework.Manager.Setting.Object;
using Bbs.Livedoor;
using Bbs.Ch;
using ObviVex.Framework.Utility;
using ObviVex.Framework.Manager.Live;

namespace ObviVex.Framework.Manager
{
    /// <summary>
    /// Bbsマネージャー
    /// </summary>
    public static class BbsManager
    {
        /// <summary>
        /// 開始
        /// </summary>
        public static void Start()
        {
            // Registering the code-pages provider makes legacy code-page encodings available
            // through Encoding.GetEncoding; without it those lookups fail on runtimes that ship
            // only the core encodings.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// 終了
        /// </summary>
        public static void Quit()
        {
        }

        /// <summary>
        /// Bbsを作る
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static IBbs Create(string url)
        {
            // The order settles overlaps: thread handlers come before board handlers, so a URL
            // that both accept resolves to a thread.
            List<IBbs> list = new List<IBbs>()
            {
                new ChThread(url),
                new LivedoorThread(url),
                new ChBoard(url),
                new LivedoorBoard(url),
            };

            foreach (var x in list)
            {
                if (x.IsEnabled)
                {
                    return x;
                }
            }

            return null;
        }

        /// <summary>
        /// ThreadUrlから板URLを出力する。見つからなければnull
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string ThreadToBoardUrl(string url)
        {
            // 面倒なのでParseする
            Bbs.Ch.ChUrlParse chParse = new Bbs.Ch.ChUrlParse(url, true);
            if (chParse.IsEnabled)
            {
                // 2chは見つけた
                return chParse.GetBoradUrl();
            }

            // livedoorも試す
            Bbs.Livedoor.LivedoorUrlParse livedoorParse = new Bbs.Livedoor.LivedoorUrlParse(url, true);
            if (livedoorParse.IsEnabled)
            {
                // livedoorは見つけた
                return livedoorParse.GetBoradUrl();
            }

            // 変換可能ではなかった
            return null;
        }
    }
}
