/*
 * Finds a successor thread whose title resembles a given title. Start polls the board every 10
 * seconds for up to 10 minutes and scores each thread below the maximum post count by edit
 * distance from the title. It keeps the threads within a tolerance, ranks them by Ikioi, and calls
 * CallBack whenever the top candidate changes. It returns early once the same top candidate has
 * led three polls in a row.
 */
using Bbs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ObviVex.Framework.Manager.Live
{
    /// <summary>
    /// 次スレ移動処理
    /// </summary>
    class LiveThreadChangeHint : ILiveThreadChange
    {
        /// <summary>
        /// コールバック
        /// </summary>
        public ThreadChangeCallBack CallBack { get; set; }

        /// <summary>
        /// 次スレ移動処理開始
        /// </summary>
        /// <param name="url"></param>
        /// <param name="title"></param>
        public void Start(string url, string title)
        {
            // 各板へのURLを取得
            string boradUrl = BbsManager.ThreadToBoardUrl(url);

            // 板を生成
            IBbs board = BbsManager.Create(boradUrl);
            var boardInfo = board.GetInfo();
            
            string lastStringUrl = "";
            int sameCount = 0;

            var NowTime = DateTime.Now;
            var hintTime = DateTime.Now;
            var EndTime = hintTime.AddMinutes(5);
            var WordGosaTime = DateTime.Now.AddMinutes(10);

            // The tolerance starts at half the title length and widens to the full length after 5
            // minutes; a 10-character title allows 5 edits at first and 10 later.
            int wordGosa = title.Length / 2;

            while (NowTime < WordGosaTime)
            {
                NowTime = DateTime.Now;
                if (EndTime < NowTime)
                {
                    wordGosa = title.Length;
                }

                // 新着リロードと板解析
                // 解析完了
                // 既存スレッドのうち、最大レス数未満を対象にする
                List<BbsItem> newThreads = (from x in board.GetNewList() ?? new List<BbsItem>() where x.Count < boardInfo.ThreadMax select x).ToList();
                // Tag holds the boxed distance so that the next query can filter on it.
                newThreads.ForEach(x => x.Tag = Distance.LD(title, x.Text));
                newThreads = (from x in newThreads where (int)x.Tag <= wordGosa select x)
                    .OrderByDescending(x => x.Ikioi).ToList();

                if (0 < newThreads.Count)
                {
                    if (lastStringUrl == newThreads[0].Url)
                    {
                        sameCount += 1;
                    }
                    else
                    {
                        lastStringUrl = newThreads[0].Url;
                        sameCount = 0;
                        // This fires only when the leader changes, so CallBack can run several
                        // times during one search.
                        CallBack(newThreads.Select(x => x.Url).ToList());
                    }
                }
                else
                {
                    lastStringUrl = "";
                    sameCount = 0;
                }

                // sameCount reaches 2 on the third consecutive poll with the same leader, which
                // ends the search.
                if (2 <= sameCount)
                {
                    return;
                }
                Thread.Sleep(10000);
            }
        }
    }
}
