/*
 * Splits a Ch URL into domain, board and thread key, and rebuilds from them the other URLs the
 * readers need. The constructor picks thread or board parsing by threadFlg and records the outcome
 * in IsEnabled. The Get methods format the stored parts without checking them.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;


namespace Bbs.Ch
{
    public class ChUrlParse
    {
        public bool IsEnabled { get; private set; }

        /// <summary>
        /// 入力されるURL
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// 入力されるドメイン
        /// </summary>
        public string Domain { get; private set; }


        /// <summary>
        /// 入力される板
        /// </summary>
        public string Board { get; private set; }


        /// <summary>
        /// 入力されるスレ
        /// </summary>
        public string Thread { get; private set; }


        public ChUrlParse(string url, bool threadFlg)
        {
            this.Url = url;
            if(threadFlg){
                IsEnabled = ParseThreadUrl(url);
            }else{
                IsEnabled = ParseBoardUrl(url);
            }
        }

        /// <summary>
        /// URLを解析して、板　スレIDを設定
        /// </summary>
        private bool ParseThreadUrl(string url)
        {
            // A slash is appended so a URL given without a trailing slash still matches. The
            // patterns are not anchored at the end, so a doubled slash does no harm.
            url += "/";
            //http://pc11.2ch.net/test/read.cgi/accuse/1165565703/
            var formats = new[] { 
                @"http://(.*?\.2ch\.net)/test/read\.cgi/(\w+)/(\w+)/", 
                @"http://(.*?\.2ch\.net)/(\w+)/dat/(\w+)\.dat" 
            };

            // Patterns are tried in order, case-insensitively; both the read.cgi form and the
            // dat-file form yield domain, board and key.
            var m = url.Match(formats);
            if (m != null)
            {
                // Every pattern here has three groups, so Groups.Count is 4 and a match sets all
                // three parts.
                this.Domain = (1 < m.Groups.Count) ? m.Groups[1].Value : null;
                this.Board = (2 < m.Groups.Count) ? m.Groups[2].Value : null;
                this.Thread = (3 < m.Groups.Count) ? m.Groups[3].Value : null;
                if (this.Thread.HasValue())
                {
                    return true;
                }
            }
            return false;
        }

        private bool ParseBoardUrl(string url)
        {
            // Board patterns are tried from most to least specific. Otherwise a read.cgi URL would
            // fit the last pattern with "test" as the board. A thread read URL gets its board from
            // the first pattern, and a subject.txt URL gets it from the second.
            url += "/";
            //http://pc11.2ch.net/test/read.cgi/accuse/1165565703/
            var formats = new[] { 
                @"http://(.*?\.2ch\.net)/test/read\.cgi/(\w+)/", 
                @"http://(.*?\.2ch\.net)/(\w+)/subject\.txt",
                @"http://(.*?\.2ch\.net)/(\w+)/" 
            };

            var m = url.Match(formats);
            if (m != null)
            {
                this.Domain = (1 < m.Groups.Count) ? m.Groups[1].Value : null;
                this.Board = (2 < m.Groups.Count) ? m.Groups[2].Value : null;
                // Thread is cleared so board mode never carries a key.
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

        /// <summary>
        /// Builds the browser read URL for any key on this board; ChBoard calls it for each listed
        /// thread.
        /// </summary>
        public string GetThreadUrl(string thread)
        {
            return string.Format("http://{0}/test/read.cgi/{1}/{2}/", this.Domain, this.Board, thread);
        }
        /// <summary>
        /// The dat file that ChThread downloads incrementally.
        /// </summary>
        public string GetThreadDatUrl()
        {
            return string.Format("http://{0}/{1}/dat/{2}.dat", this.Domain, this.Board, this.Thread);
        }

        /// <summary>
        /// Ends with a slash, matching the form of the board URLs in ChRoot's menu list.
        /// </summary>
        public string GetBoradUrl()
        {
            return string.Format("http://{0}/{1}/", this.Domain, this.Board);
        }
        public string GetBoradDatUrl()
        {
            // The board's subject file, read by ChBoard.
            return string.Format("http://{0}/{1}/subject.txt", this.Domain, this.Board);
        }



    }
}
