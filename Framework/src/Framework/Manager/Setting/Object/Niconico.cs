/*
 * Holds display settings: the window area, the font size, and the fill and border colours of the
 * text, with defaults supplied by the constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Media;

namespace ObviVex.Framework.Manager.Setting.Object
{
    /// <summary>
    /// ニコニコ風表示の設定
    /// </summary>
    [DataContract]
    public class Niconico
    {
        /// <summary>
        /// ウィンドウ位置区間
        /// </summary>
        [DataMember]
        public Rectangle Window { get; set; }

        /// <summary>
        /// フォントサイズ
        /// </summary>
        [DataMember]
        public int FontSize { get; set; }

        /// <summary>
        /// フォントカラー
        /// </summary>
        [DataMember]
        public System.Windows.Media.Color FontColor { get; set; }

        /// <summary>
        /// フォント縁取りカラー
        /// </summary>
        [DataMember]
        public System.Windows.Media.Color FontBorderColor { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Niconico()
        {
            // Top and left are 100, the width is 600 and the height is 200. These defaults apply
            // only when the object is built with new, because DataContractSerializer skips
            // constructors when reading.
            Window = new Rectangle(100, 100, 600, 200);
            FontSize = 40;
            FontColor = System.Windows.Media.Colors.Blue;
            FontBorderColor = System.Windows.Media.Colors.White;
        }
    }
}
