using System;
using System.Runtime.Serialization;

namespace ObviVex.Framework.Manager.Setting.Object
{
    /// <summary>
    /// 区間オブジェクト。
    /// </summary>
    [DataContract]
    public class Rectangle
    {
        /// <summary>
        /// 上部
        /// </summary>
        [DataMember]
        public double Top { get; set; }

        /// <summary>
        /// 左部
        /// </summary>
        [DataMember]
        public double Left { get; set; }

        /// <summary>
        /// 幅
        /// </summary>
        [DataMember]
        public double Width { get; set; }

        /// <summary>
        /// 高さ
        /// </summary>
        [DataMember]
        public double Height { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="top"></param>
        /// <param name="left"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public Rectangle(double top, double left, double width, double height)
        {
            // Order is top then left, then size, which differs from the common x, y order; Main
            // and Niconico pass their defaults in this order.
            Top = top;
            Left = left;
            Width = width;
            Height = height;
        }
    }
}
