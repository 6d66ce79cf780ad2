/*
 * Splits a Livedoor URL into category, board and thread key, and formats the read, raw, board,
 * subject and settings URLs from them. The constructor chooses thread or board parsing by
 * threadFlg and stores the outcome in IsEnabled. LivedoorThread uses the raw URL for downloads and
 * the read URL as Referer, and LivedoorBbsInfo uses the settings URL.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

using Bbs;

namespace Bbs.Livedoor
{
    public class LivedoorUrlParse
    {
        public bool IsEnabled { get; private set; }


        /// <summary>
        /// 入力されるURL
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// 入力されるカテゴリ
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// 入力される板
        /// </summary>
        public string Board { get; private set; }


        /// <summary>
        /// 入力されるスレ
        /// </summary>
        public string Thread { get; private set; }


        public LivedoorUrlParse(string url, bool threadFlg)
        {
            Url = url;
            if (threadFlg)
            {
                IsEnabled = ParseThreadUrl(url);
            }
            else
            {
                IsEnabled = ParseBoardUrl(url);
            }
        }


        /// <summary>
        /// URLを解析して、板　スレIDを設定
        /// </summary>
        private bool ParseThreadUrl(string url)
        {
            // The appended slash lets a URL without a trailing slash match. The read.cgi and
            // rawmode.cgi patterns both yield the same three parts.
            url += "/";
            //http://jbbs.livedoor.jp/bbs/rawmode.cgi/music/10176/1157452265/
            //http://jbbs.livedoor.jp/bbs/read.cgi/music/10176/1157452265/
            string[] formats = { 
                               @"http://jbbs\.livedoor\.jp/bbs/read\.cgi/(\w+)/(\w+)/(\w+)/",
                               @"http://jbbs\.livedoor\.jp/bbs/rawmode\.cgi/(\w+)/(\w+)/(\w+)/"
                           };

            var m = url.Match(formats);
            if (m != null)
            {
                // Both patterns have three groups, so a match sets all three parts.
                this.Category = (1 < m.Groups.Count) ? m.Groups[1].Value : null;
                this.Board = (2 < m.Groups.Count) ? m.Groups[2].Value : null;
                this.Thread = (3 < m.Groups.Count) ? m.Groups[3].Value : null;
                if (this.Thread.HasValue())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// URLを解析して、板　スレIDを設定
        /// </summary>
        private bool ParseBoardUrl(string url)
        {
            // The same trailing-slash step as for thread URLs.
            url += "/";
            // Order matters: a subject.cgi URL fails the first pattern because \w stops at the dot
            // in "subject.cgi". It falls through to the second pattern, which skips the bbs
            // segment.
            string[] formats = { 
                               @"http://jbbs\.livedoor\.jp/(\w+)/(\w+)/",
                               @"http://jbbs\.livedoor\.jp/bbs/subject\.cgi/(\w+)/(\w+)/",
                               @"http://jbbs\.livedoor\.jp/(\w+)/(\w+)/subject\.txt"
                           };

            var m = url.Match(formats);
            if (m != null)
            {
                this.Category = (1 < m.Groups.Count) ? m.Groups[1].Value : null;
                this.Board = (2 < m.Groups.Count) ? m.Groups[2].Value : null;
                // Thread is cleared so board mode carries no key.
                this.Thread = null;
                if (this.Board.HasValue())
                {
                    return true;
                }

            }
            return false;
        }


        public string GetThreadUrl()
        {
            return GetThreadUrl(this.Thread);
        }
        public string GetThreadUrl(string thread)
        {
            return string.Format("http://jbbs.livedoor.jp/bbs/read.cgi/{0}/{1}/{2}/", this.Category, this.Board, thread);
        }

        public string GetThreadDatUrl()
        {
            // The raw-mode URL that LivedoorThread extends with an "N-" suffix for partial reads.
            return string.Format("http://jbbs.livedoor.jp/bbs/rawmode.cgi/{0}/{1}/{2}/", this.Category, this.Board, this.Thread);
        }

        public string GetBoradUrl()
        {
            return string.Format("http://jbbs.livedoor.jp/{0}/{1}/", this.Category, this.Board);
        }
        public string GetBoradDatUrl()
        {
            return string.Format("http://jbbs.livedoor.jp/{0}/{1}/subject.txt", this.Category, this.Board);
        }


        public string GetBoardInfoUrl()
        {
            // The settings page whose KEY=VALUE lines LivedoorBbsInfo parses.
            return string.Format("http://jbbs.livedoor.jp/bbs/api/setting.cgi/{0}/{1}/", this.Category, this.Board);
        }



    }
}
