/*
 * Reads one Ch board's thread list. The URL is parsed in board mode, and GetNewList downloads the
 * board's subject file in Shift-JIS. Each "key.dat<>title (count)" line becomes a BbsItem numbered
 * from 1, carrying the thread URL, reply count and Ikioi. GetInfo builds the info once and takes
 * its title from ChRoot's cached menu. GetList performs the same full reload, and posting is not
 * offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Bbs.Net;

namespace Bbs.Ch
{
    public class ChBoard : IBbs
    {

        private ChUrlParse _urlParse;


        public ChBoard(string url)
        {
            this._urlParse = new ChUrlParse(url, false);
        }


        #region IBbs


        public bool IsEnabled { get { return this._urlParse.IsEnabled; } }

        public BbsType Type { get { return BbsType.Ch; } }

        public BbsModeType ModeType { get { return BbsModeType.Board; } }

        public bool IsKakikomi { get { return false; } }


        /// <summary>
        /// Built on the first GetInfo call and then reused, so CurrentNo persists between list
        /// calls.
        /// </summary>
        ChBbsInfo ___info;

        public IBbsInfo GetInfo()
        {
            if (___info == null)
            {
                ___info = new ChBbsInfo(this._urlParse);
                ___info.Title=ChRoot.FindTitle(this._urlParse.GetBoradUrl());
            }
            return ___info;
        }

        public List<BbsItem> GetList()
        {
            return GetNewList();
        }

        public List<BbsItem> GetNewList()
        {
            var info = GetInfo() as ChBbsInfo;
            // The subject file is always read whole, so numbering restarts at 1 on every call.
            info.CurrentNo = 0;
            var url = _urlParse.GetBoradDatUrl();
            var response = BbsNet.GetBbs(url, Encoding.GetEncoding("Sjis"));
            var returnStr = response.ContentData;
            // On failure GetBbs returns an Error response, and this method returns null rather
            // than an empty list.
            if (response.Type != BbsResponseType.Sucsses) { return null; }

            var dataList = new List<BbsItem>();
            foreach (var r in returnStr.Split('\n'))
            {
                if (r.NoneValue()) { continue; }

                // Example: "1234567890.dat<>Some title (123)" gives key 1234567890, title "Some
                // title" and count 123. The greedy title group leaves only the last " (...)" for
                // the count. Lines that do not match are skipped without advancing the numbering.
                var m = r.Match(@"^(.*?)\.dat<>(.*) \((.*?)\)$");
                if (m.Success)
                {
                    ////カウントアップ
                    info.CurrentNo += 1;
                    var No = info.CurrentNo;

                    var id = m.Groups[1].ToString();
                    var title = m.Groups[2].ToString();
                    var c = m.Groups[3].ToString();

                    var item = new BbsItem();
                    item.Url = _urlParse.GetThreadUrl(id);
                    item.No = No;
                    item.Name = "";
                    item.Mail = "";
                    item.Date = "";
                    item.Text = title;
                    item.ID = id;
                    item.Count = Convert.ToInt32(c);
                    item.Ikioi = ParseIkioi(item.Count, id);

                    dataList.Add(item);
                }
            }
            return dataList;


        }
        
        
        /// <summary>
        /// Treats the thread key as the thread's creation time in Unix seconds and returns posts
        /// per day since then, truncated to an int. Example: count 500 with a key 172800 seconds
        /// old gives 500 / 172800 * 86400 = 250. Because depth is a double, the division is not
        /// integer division.
        /// </summary>
        public int ParseIkioi(int count, string threadId)
        {
            var uTime = (DateTime.UtcNow - Convert.ToDateTime("1970/1/1")).TotalSeconds;
            var thr = Convert.ToDouble(threadId);
            var depth = uTime - thr;
            var x = (count / depth) * (24 * 60 * 60);
            return (int)x;
        }

        public void Kakikomi(string name, string mail, string text)
        {
            // Board mode has no posting: IsKakikomi is false and this method always throws.
            throw new Exception();
        }

        #endregion



    }
}
