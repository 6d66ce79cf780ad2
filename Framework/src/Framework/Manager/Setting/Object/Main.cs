/*
 * Holds the main window's saved settings: its position, a URL to open directly and a filter
 * string, with defaults set by the constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ObviVex.Framework.Manager.Setting.Object
{
    /// <summary>
    /// メインウィンドウ
    /// </summary>
    [DataContract]
    public class Main
    {
        /// <summary>
        /// ウィンドウ位置
        /// </summary>
        [DataMember]
        public Rectangle Window { get; set; }

        /// <summary>
        /// 直接開くURL
        /// </summary>
        [DataMember]
        public string DirectUrl { get; set; }

        /// <summary>
        /// 新スレ候補フィルター
        /// </summary>
        [DataMember]
        public string ChFilter { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Main()
        {
            // The arguments are top, left, width and height: top and left are 100, the width is
            // 500 and the height is 600.
            Window = new Rectangle(100, 100, 500, 600);
            DirectUrl = "";
            ChFilter = "番組ch BS実況 ニュース実況";
        }
    }
}
