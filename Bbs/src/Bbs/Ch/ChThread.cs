/*
 * Reads and posts to one Ch thread. GetNewList fetches the thread's dat file with
 * If-Modified-Since, starting from the byte offset stored in the shared ChBbsInfo. It parses each
 * "<>"-separated line into a post and advances CurrentNo, LastModified and Range, so repeated
 * calls return only new posts. GetList clears that state first to force a full read. GetThread
 * falls back to full refetches when the incremental request fails, and Kakikomi posts the form to
 * the domain's bbs.cgi.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bbs.Net;

namespace Bbs.Ch
{
    public class ChThread : IBbs
    {

        private ChUrlParse UrlParse { get; set; }


        public ChThread(string url)
        {
            this.UrlParse = new ChUrlParse(url, true);
        }


        #region IBbs

        public bool IsEnabled { get { return this.UrlParse.IsEnabled; } }

        public BbsType Type { get { return BbsType.Ch; } }

        public BbsModeType ModeType { get { return BbsModeType.Thread; } }

        public bool IsKakikomi { get { return UrlParse.IsEnabled; } }




        /// <summary>
        /// Holds the numbering and download offset across calls; created on the first GetInfo call.
        /// </summary>
        ChBbsInfo ___info { get; set; }
        public IBbsInfo GetInfo()
        {
            if (___info == null)
            {
                ___info = new ChBbsInfo(this.UrlParse);
            }
            return ___info;
        }

        public List<BbsItem> GetList()
        {
            var info = GetInfo() as ChBbsInfo;
            // Resetting all three makes the next request unconditional and start from byte 0.
            info.CurrentNo = 0;
            info.LastModified = DateTime.MinValue;
            info.Range = 0;
            return GetNewList();
        }

        public List<BbsItem> GetNewList()
        {
            var info = GetInfo() as ChBbsInfo;
            var url = UrlParse.GetThreadDatUrl();
            var response = GetThread(url);
            // Null means the first attempt and all three refetches failed.
            if (response == null) { return null; }
            var threadData = response.ContentData;
            info.LastModified = response.LastModified;
            // Range grows by the bytes received, so the next request starts right after them. For
            // example, after 5000 bytes are read, the next request asks from byte 5000. A 304
            // reply adds 0 and yields an empty list.
            info.Range += response.ContentLength;
            var dataList = new List<BbsItem>();
            foreach (var r in threadData.Split('\n'))
            {
                if (r.NoneValue()) { continue; }
                // Fields are name, mail, date line, body and, on the first line, the title;
                // missing fields become empty strings.
                var data = r.Split(new[] { "<>" }, StringSplitOptions.None);
                var item = new BbsItem();
                info.CurrentNo++;
                item.No = info.CurrentNo;
                item.Name = (0 < data.Length) ? data[0] : "";
                item.Mail = (1 < data.Length) ? data[1] : "";
                item.Date = (2 < data.Length) ? data[2] : "";
                item.Text = (3 < data.Length) ? data[3].ThreadParse() : "";
                // The ID is taken from the same date field as Date.
                item.ID = (2 < data.Length) ? data[2] : "";
                dataList.Add(item);

                //スレタイ　初回のみ
                if (item.No == 1){info.Title = data[4];}
            }

            return dataList;
        }

        private BbsResponse GetThread(string url)
        {
            var info = GetInfo() as ChBbsInfo;
            var result1 = BbsNet.GetChThread(url, Encoding.GetEncoding("SJIS"), info.LastModified, info.Range);
            // Accepted only when the server reported a length; a ContentLength of -1 means unknown
            // and counts as a failure.
            if (result1.Type == BbsResponseType.Sucsses && result1.ContentLength != -1)
            {
                return result1;
            }

            //レンジが多い場合は、24時間以上立っている場合なので、rangeを0にしてリトライする。
            for (var i = 0; i < 3; i++)
            {
                // Each retry drops the timestamp and offset, so the whole file is requested.
                info.LastModified = DateTime.MinValue;
                info.Range = 0;
                var result2 = BbsNet.GetChThread(url, Encoding.GetEncoding("SJIS"), info.LastModified, info.Range);
                if (result2.Type == BbsResponseType.Sucsses && result2.ContentLength != -1)
                {
                    // CurrentNo is set to the number of non-empty lines in the full file, and
                    // ContentData is cleared so this call yields no items. GetNewList then sets
                    // Range to the full length, so later calls resume from the end.
                    info.CurrentNo = result2.ContentData.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Count();
                    info.LastModified = DateTime.MinValue;
                    info.Range = 0;
                    result2.ContentData = "";
                    return result2;
                }
            }

            return null;


        }

        public void Kakikomi(string name, string mail, string text)
        {
            // The time field is the current Unix time in seconds.
            var form = new Dictionary<string, string>()
            {
                { "bbs", UrlParse.Board },
                { "key", UrlParse.Thread },
                { "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() },
                { "FROM", name },
                { "mail", mail },
                { "MESSAGE", text },
                { "submit", "書き込む" },
            };
            var url = string.Format("http://{0}/test/bbs.cgi", UrlParse.Domain);
            // The thread's read URL is sent as Referer. PostBbs does not catch network errors, so
            // they propagate, and a reply without the success title raises an Exception here.
            var response = BbsNet.PostBbs(url, UrlParse.GetThreadUrl(), Encoding.GetEncoding("SJIS"), form);
            if (response.Type != BbsResponseType.Sucsses) { throw new Exception("書き込みに失敗しました。"); }
        }

        #endregion


    }
}
