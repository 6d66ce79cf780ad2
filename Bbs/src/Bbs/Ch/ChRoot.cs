/*
 * Supplies the Ch root menu. GetInfo returns a cached info for the menu page. GetList downloads
 * that page in Shift-JIS once and keeps each board anchor it finds as a numbered item holding the
 * board URL and name. FindTitle searches that list so board readers can name themselves.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Bbs.Net;


namespace Bbs.Ch
{
    public static class ChRoot
    {


        public static IBbsInfo GetInfo()
        {
            return Cache.AutoCache("ChRoot", "GetInfo", () =>
                {
                    // Only Url and the Title set below are read from this info afterwards.
                    var p = new ChUrlParse("http://menu.2ch.net/bbsmenu.html", true);
                    return new ChBbsInfo(p) { Title = "2ch" };
                });
        }




        /// <summary>
        /// カテゴリ一覧を取得
        /// </summary>
        public static List<BbsItem> GetList(bool reloadIkioi)
        {
            // Cached for the life of the process. A failed download returns null, which Cache does
            // not store, so the next call tries again.
            return Cache.AutoCache("ChRoot", "", () =>
                {

                    #region 一覧を取得
                    var info = GetInfo();
                    var response = BbsNet.GetBbs(info.Url, Encoding.GetEncoding("SJIS"));
                    if (response.Type != BbsResponseType.Sucsses) { return null; }
                    var returnStr = response.ContentData;
                    var dataList = new List<BbsItem>();

                    foreach (var rstr in returnStr.Split('\n'))
                    {
                        if (rstr.NoneValue()) { continue; }

                        // Each matching line yields a URL ending in the board name plus a slash,
                        // along with the link text, matched case-insensitively; all other lines
                        // are ignored.
                        var match = rstr.Match(@"^<A HREF=(http://.*?\.2ch\.net/\w+?/)>(.*?)</A><br>$");
                        if (match.Success)
                        {
                            var bItem = new BbsItem();
                            // Numbering follows match order, starting at 1.
                            bItem.No = dataList.Count + 1;
                            bItem.Text = match.Groups[2].Value;
                            bItem.Url = match.Groups[1].Value;
                            bItem.Count = 0;
                            dataList.Add(bItem);
                        }
                    }
                    #endregion


                    return dataList;
                });
        }



        public static string FindTitle(string url)
        {
            var list = GetList(false);
            if (list == null) { return ""; }

            foreach (var l in list)
            {
                // Compares whole strings, so the URL must match the menu's form exactly, including
                // the trailing slash that GetBoradUrl also adds.
                if (l.Url == url) { return l.Text; }
            }
            return "";
        }

    }
}
