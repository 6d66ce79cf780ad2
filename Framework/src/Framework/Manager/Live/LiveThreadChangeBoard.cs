/*
 * Finds a successor thread by scanning the current board without a title hint. Start polls the
 * thread list every 10 seconds for up to 10 minutes. It keeps threads other than the current one
 * whose post count is below both the board maximum and 1000, and sorts them by post count in
 * descending order. As soon as the list is non-empty, it hands their URLs to CallBack. If nothing
 * qualifies in time, it returns without calling CallBack.
 */
using Bbs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObviVex.Framework;

namespace ObviVex.Framework.Manager.Live
{
    class LiveThreadChangeBoard : ILiveThreadChange
    {
        public ThreadChangeCallBack CallBack { get; set; }

        public void Start(string url, string title)
        {
            // 板を生成
            IBbs board = BbsManager.Create(BbsManager.ThreadToBoardUrl(url));
            var boardInfo = board.GetInfo();

            var EndTime = DateTime.Now.AddMinutes(10);
            while (DateTime.Now < EndTime)
            {
                // 今のスレ以外で最大レス数未満のスレを、レスの多い順に
                List<BbsItem> threads = board.GetNewList() ?? new List<BbsItem>();
                List<BbsItem> newThreads = ThreadCount差分(threads, threads.Where(x => x.Url != url && x.Count < boardInfo.ThreadMax).ToList());

                if (0 < newThreads.Count)
                {
                    // CallBack is called at most once per Start, and the first URL is the
                    // candidate with the most posts.
                    CallBack(newThreads.Select(x => x.Url).ToList());
                    return;
                }
                Thread.Sleep(10000);
            }
        }

        /// <summary>
        /// スレッド選出（３板の新スレ判定のための勢い計算メソッド
        /// 候補のリストのうちtarにも含まれる要素のみ出力する
        /// </summary>
        /// <param name="b"></param>
        /// <param name="tar"></param>
        /// <returns></returns>
        static List<Bbs.BbsItem> ThreadCount差分(List<Bbs.BbsItem> b, List<Bbs.BbsItem> tar)
        {
            //自分のTurl群と比較して、自分のスレッド群のみ要素を取得
            IEnumerable<string> tarUrlList = tar.Select(x => x.Url);
            // Keeps the items of b whose URL also appears in tar, then drops counts of 1000 or
            // more and sorts; counts of 950, 1000 and 300 yield 950 then 300.
            List<Bbs.BbsItem> a = b.Where(x => tarUrlList.Contains(x.Url)).ToList();

            //数制限（1000まい以上は対象外
            a = a.Where(x => x.Count < 1000).ToList();

            //ソート
            a = a.OrderByDescending(x => x.Count).ToList();

            //結果を出力
            return a;
        }

    }
}
