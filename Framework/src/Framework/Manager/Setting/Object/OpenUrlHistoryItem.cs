using System;
using ObviVex.Framework;
using ObviVex.Framework.Manager.Setting.Object;
using Bbs;

namespace ObviVex.Framework.Manager.Setting.Object
{
    /// <summary>
    /// 開いたURLを保存する
    /// </summary>
    public class OpenUrlHistoryItem
    {
        /// <summary>
        /// Indexキー
        /// </summary>
        public int No { get; set; }

        /// <summary>
        /// Urlそのもの
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// BBS種別
        /// </summary>
        public BbsType Type { get; set; }

        /// <summary>
        /// 表示
        /// </summary>
        public BbsModeType ModeType { get; set; }

        /// <summary>
        /// 消される日付
        /// </summary>
        public DateTime DeleteTime { get; set; }
    }
}
