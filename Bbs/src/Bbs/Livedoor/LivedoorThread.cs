/*
 * Reads and posts to one Livedoor thread. GetNewList downloads the thread's raw text in EUC-JP,
 * from the start when CurrentNo is 0 and otherwise from the post after CurrentNo. It parses each
 * "<>"-separated line and moves CurrentNo to the last post number received. GetList zeroes
 * CurrentNo for a full read, and Kakikomi posts a form to write.cgi for this thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bbs.Net;

namespace Bbs.Livedoor
{
    public class LivedoorThread : IBbs
    {
        private LivedoorUrlParse _urlParse;

        public LivedoorThread(string url)
        {
            _urlParse = new LivedoorUrlParse(url, true);
        }


        #region IBbs

        public bool IsEnabled { get { return _urlParse.IsEnabled; } }

        public BbsType Type { get { return BbsType.Livedoor; } }

        public BbsModeType ModeType { get { return BbsModeType.Thread; } }

        public bool IsKakikomi { get { return _urlParse.IsEnabled; } }

        /// <summary>
        /// Created on the first GetInfo call; its CurrentNo is the resume point for GetNewList.
        /// </summary>
        private IBbsInfo ___info;

        public IBbsInfo GetInfo()
        {
            if (___info == null)
            {
                ___info = new LivedoorBbsInfo(_urlParse);
            }
            return ___info;
        }

        public List<BbsItem> GetList()
        {
            var info = GetInfo();
            info.CurrentNo = 0;
            return GetNewList();
        }

        public List<BbsItem> GetNewList()
        {
            var info = GetInfo();
            var url = _urlParse.GetThreadDatUrl();

            // Example: with CurrentNo 25 the request URL ends in "26-", asking for posts 26
            // onward.
            var requestUrl = info.CurrentNo == 0 ? url : string.Format("{0}{1}-", url, info.CurrentNo + 1);
            // A failed GET yields empty ContentData, so no items are returned and CurrentNo stays
            // unchanged.
            var returnStr = BbsNet.GetBbs(requestUrl, Encoding.GetEncoding("EUC-JP")).ContentData;
            var dataList = new List<BbsItem>();
            foreach (var r in returnStr.Split('\n'))
            {
                if (r.NoneValue()) { continue; }

                var data = r.Split(new[] { "<>" }, StringSplitOptions.None);

                var item = new BbsItem();
                // Post numbers come from the server, not from a local counter. The fields are
                // number, name, mail, date, body, title and ID, in that order.
                item.No = Convert.ToInt32(data[0]);
                item.Name = data[1];
                item.Mail = data[2];
                item.Date = data[3];
                item.Text = data[4].ThreadParse();
                item.ID = data[6];

                dataList.Add(item);

                // Only a non-empty title field replaces Title, including the one taken from the
                // settings page.
                if (data[5].HasValue()) { info.Title = data[5]; }
            }


            if (dataList.Count != 0)
            {
                // The last item's No becomes the resume point for the next call.
                info.CurrentNo = dataList.Last().No;
            }

            return dataList;


        }

        public void Kakikomi(string name, string mail, string text)
        {
            var form = new Dictionary<string, string>()
            {
                { "DIR", _urlParse.Category },
                { "BBS", _urlParse.Board },
                { "KEY", _urlParse.Thread },
                { "TIME", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() },
                { "NAME", name },
                { "MAIL", mail },
                { "MESSAGE", text },
                { "submit", "書き込む" },
            };
            // Category, board and key appear both in the form and in the URL path. The read URL is
            // sent as Referer, and a reply without the success title raises an Exception.
            var url = string.Format("http://jbbs.livedoor.jp/bbs/write.cgi/{0}/{1}/{2}/", _urlParse.Category, _urlParse.Board, _urlParse.Thread);
            var response = BbsNet.PostBbs(url, _urlParse.GetThreadUrl(), Encoding.GetEncoding("EUC-JP"), form);
            if (response.Type != BbsResponseType.Sucsses) { throw new Exception("書き込みに失敗しました。"); }
        }

        #endregion
    }
}
