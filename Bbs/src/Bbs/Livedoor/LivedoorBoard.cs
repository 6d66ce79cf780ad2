using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Bbs.Net;

namespace Bbs.Livedoor
{
    public class LivedoorBoard : IBbs
    {
        private LivedoorUrlParse _urlParse;


        public LivedoorBoard(string url)
        {
            this._urlParse = new LivedoorUrlParse(url, false);
        }


        #region IBbs メンバ

        public bool IsEnabled { get { return this._urlParse.IsEnabled; } }

        public BbsType Type { get { return BbsType.Livedoor; } }

        public BbsModeType ModeType { get { return BbsModeType.Board; } }

        public bool IsKakikomi { get { return false; } }


        IBbsInfo ___info;

        public IBbsInfo GetInfo()
        {
            if (___info == null)
            {
                ___info = new LivedoorBbsInfo(this._urlParse);
            }
            return ___info;
        }

        public List<BbsItem> GetList()
        {
            return GetNewList();
        }

        /// <summary>
        /// Lines look like "ID.cgi,title(count)". Duplicate thread URLs are dropped, keeping the
        /// first. A failed fetch returns null.
        /// </summary>
        public List<BbsItem> GetNewList()
        {
            var info = GetInfo() as LivedoorBbsInfo;
            info.CurrentNo = 0;
            var url = _urlParse.GetBoradDatUrl();
            var response = BbsNet.GetBbs(url, Encoding.GetEncoding("EUC-JP"));
            var returnStr = response.ContentData;
            if (response.Type != BbsResponseType.Sucsses) { return null; }

            var dataList = new List<BbsItem>();
            foreach (var r in returnStr.Split('\n'))
            {
                if (r.NoneValue()) { continue; }
                // The title is greedy and the count is anchored at the end. For example,
                // "12.cgi,a(b)(30)" gives title "a(b)" and count "30".
                var m = r.Match(@"^(.*?)\.cgi,(.*)\((.*?)\)$");
                if (m.Success)
                {

                    //カウントアップ
                    var No = dataList.Count + 1;
                    var id = m.Groups[1].ToString();
                    var url2 = _urlParse.GetThreadUrl(id);
                    var title = m.Groups[2].ToString();
                    var c = m.Groups[3].ToString();
                    if (dataList.Select(x => x.Url).Contains(url2)) { continue; }

                    var item = new BbsItem();
                    item.Url = url2;
                    item.No = No;
                    item.Name = "";
                    item.Mail = "";
                    item.Date = "";
                    item.Text = title;
                    item.ID = id;
                    // Throws FormatException if the count is not an integer.
                    item.Count = Convert.ToInt32(c);
                    item.Ikioi = ParseIkioi(item.Count, id);

                    dataList.Add(item);
                }
            }
            // CurrentNo ends as the number of distinct threads listed.
            info.CurrentNo = dataList.Count;

            return dataList;
        }
        
        
        /// <summary>
        /// Same rule as ChBoard: posts per day from count and age, with the ID read as creation
        /// time in Unix seconds. Example: 30 posts over 86400 s gives 30.
        /// </summary>
        public int ParseIkioi(int count,string threadId)
        {
            var uTime = (DateTime.UtcNow - Convert.ToDateTime("1970/1/1")).TotalSeconds;
            var thr = Convert.ToDouble(threadId);
            var depth = uTime - thr;
            var x = (count / depth) * (24 * 60 * 60);
            return (int)x;
        }

        public void Kakikomi(string name, string mail, string text)
        {
            throw new Exception();
        }

        #endregion
    }
}
