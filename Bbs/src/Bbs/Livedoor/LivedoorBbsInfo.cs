/*
 * Holds the state of one Livedoor board or thread reader and fills its title and ThreadMax from
 * the board's settings page. The constructor sets defaults, then calls Init. For an enabled URL
 * only, Init fetches the settings text in EUC-JP through Cache, keyed by this type and the
 * settings URL, so readers of the same board share one download. Each KEY=VALUE line is scanned,
 * but only BBS_TITLE and BBS_THREAD_STOP are used.
 */
using System;
using System.Text;

using Bbs.Net;

namespace Bbs.Livedoor
{
    public class LivedoorBbsInfo : IBbsInfo
    {

        public string Url { get; set; }

        public string Title { get; set; }

        public int ThreadMax { get; set; }
        public int CurrentNo { get; set; }



        public LivedoorBbsInfo(LivedoorUrlParse p)
        {
            this.Url = p.Url;
            this.Title = "";
            this.ThreadMax = 0;
            this.CurrentNo = 0;


            Init(p);
        }

        private void Init(LivedoorUrlParse p)
        {
            if (p.IsEnabled)
            {
                var infoUrl = p.GetBoardInfoUrl();
                // A failed fetch returns null, which is not cached, so a later reader tries again.
                var stringData = Cache.AutoCache(this.GetType(), infoUrl, () =>
                    {
                        var response = BbsNet.GetBbs(infoUrl, Encoding.GetEncoding("EUC-JP"));
                        return response.Type == BbsResponseType.Sucsses ? response.ContentData : null;
                    });

               

                // Null data becomes an empty string, so a failed fetch leaves the defaults: an
                // empty Title and a ThreadMax of 0.
                foreach (var ss in (stringData ?? "").Split('\n'))
                {
                    if (ss.NoneValue()) { continue; }

                    // Example: "BBS_THREAD_STOP=770" gives key BBS_THREAD_STOP and value 770,
                    // which becomes ThreadMax.
                    var data = ss.Split('=');
                    var key = data[0];
                    var val = data[1];

                    switch (key)
                    {
                        //タイトル
                        case "BBS_TITLE":
                            this.Title = val;
                            continue;
                        case "BBS_THREAD_STOP":
                            this.ThreadMax = Convert.ToInt32(val);
                            break;
                    }
                }
            }
        }
        #region 詳細

        //BBS_TITLE=音楽一般
        //BBS_TITLE_COLOR=#FF0000
        //BBS_BG_COLOR=#FFFFFF
        //BBS_TEXT_COLOR=#000000
        //BBS_LINK_COLOR=#0000FF
        //BBS_ALINK_COLOR=#0000FF
        //BBS_VLINK_COLOR=#0000FF
        //BBS_THREAD_COLOR=#FFFFFF
        //BBS_THREAD_NUMBER=16
        //BBS_NAME_COLOR=#008800
        //BBS_MAKETHREAD_COLOR=#CC99FF
        //BBS_SUBJECT_COLOR=#FF0000
        //BBS_MESSAGE_COLOR=#000000
        //BBS_NONAME_NAME=
        //BBS_FORM_COLOR=#CCFFCC
        //BBS_SUBJECT_COUNT=128
        //BBS_NAME_COUNT=64
        //BBS_MAIL_COUNT=64
        //BBS_MESSAGE_COUNT=4096
        //BBS_THREAD_TATESUGI=100
        //BBS_THREAD_STOP=770
        //BBS_LINE_NUMBER=25
        //BBS_BG_PICTURE=
        //BBS_MESSAGE_TOP=
        //BBS_INLINE_MAILTO=dst
        //BBS_NEWSUBJECT_FIRST=0
        //BBS_NAMEID=No
        #endregion

    }
}
