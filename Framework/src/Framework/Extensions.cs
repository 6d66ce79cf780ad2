using ObviVex.Framework.Utility;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ObviVex.Framework
{

    /// <summary>
    /// 拡張メソッド群
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// 小文字で正規化したいのでいつもRegMatchを呼び出すように
        /// </summary>
        /// <param name="str"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static System.Text.RegularExpressions.Match RegMatch(this string str, string format)
        {
            // Matching ignores case, so pattern "abc" also matches "ABC".
            System.Text.RegularExpressions.Regex r =
                new System.Text.RegularExpressions.Regex(format, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            return r.Match(str);
        }

        /// <summary>
        /// 通常のReplaceは大文字小文字を気をつけて置換作業しなあかんので親切に c#の正規表現はReplaceにもiオプションあるのでそれ考慮したものにした。
        /// 
        /// 一文字だけ大文字小文字識別だけどパフォーマンスのためにそのまま置換メソッドにして放置
        /// 
        /// </summary>
        /// <param name="str"></param>
        /// <param name="search"></param>
        /// <param name="replace"></param>
        /// <returns></returns>
        public static string RegReplace(this string str, string search, string replace)
        {
            // Both arguments are regex text. "$1" in replace inserts a group, and special
            // characters in search need escaping.
            System.Text.RegularExpressions.Regex r =
                new System.Text.RegularExpressions.Regex(search, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            return r.Replace(str, replace);
        }

        /// <summary>
        /// 文字列が有効か？ "" や null をfalse、それ以外はtrue
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool HasValue(this string str)
        {
            // Only null and "" count as empty. Whitespace such as " " counts as a value.
            if (string.IsNullOrEmpty(str))
            {
                // 無効
                return false;
            }
            // 有効
            return true;
        }

        /// <summary>
        /// 文字列が無効か？ "" や nullをtrue、それ以外はfalse
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool HasNone(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                // 無効
                return true;
            }
            // 有効
            return false;
        }

        /// <summary>
        /// 文字列が無効か？ "" や nullをtrue、それ以外はfalse
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool NoneValue(this string str)
        {
            // Same rule as HasNone: only null and "" return true.
            if (string.IsNullOrEmpty(str))
            {
                // 無効
                return true;
            }
            // 有効
            return false;
        }

        /// <summary>
        /// String.Fmtは長いのでショートカット
        /// </summary>
        /// <param name="str"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string Fmt(this string str, params object[] param)
        {
            // Throws FormatException if str refers to more placeholders than params supplies.
            return string.Format(str, param);
        }

        /// <summary>
        /// Windowを非同期メソッド呼ぶようにする
        /// </summary>
        /// <param name="wnd"></param>
        /// <param name="action"></param>
        public static void Dispatch(this Window wnd, Action action)
        {
            // Queues action on the window's UI thread and returns at once without waiting.
            wnd.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// あんまりLingQと変わんない
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="cb"></param>
        public static void ThreadPool(this object obj, WaitCallback cb)
        {
            // obj is not passed on. The callback receives null as its state.
            System.Threading.ThreadPool.QueueUserWorkItem(cb);
        }

        /// <summary>
        /// Rectangleの横の位置を変更するときに使う
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="left"></param>
        public static void Left(this Rectangle rect, double left)
        {
            Canvas.SetLeft(rect, left);
        }

        /// <summary>
        /// Rectangleの縦の位置を変更するときに使う
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="top"></param>
        public static void Top(this Rectangle rect, double top)
        {
            Canvas.SetTop(rect, top);
        }

        /// <summary>
        /// ポイントがこの矩形の中にあるかを判定する
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool InPoint(this Rect rect, Point point)
        {
            // Edges count as inside: a point exactly on Right or Bottom returns true.
            if (rect.Left <= point.X && point.X <= rect.Right
             && rect.Top <= point.Y && point.Y <= rect.Bottom)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ポイントがこの矩形の外にあるかを判定する
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool OutPoint(this Rect rect, Point point)
        {
            return InPoint(rect, point) == false;
        }

        /// <summary>
        /// パーセンテージは0～100を使って表現
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="persent"></param>
        /// <returns></returns>
        public static System.Windows.Media.Color PersentColor(
            this System.Windows.Media.Color from,
            System.Windows.Media.Color to,
            int persent
            )
        {
            // Linear blend per channel in scRGB. 0 gives from, 100 gives to; ScR 0.2 to 0.6 at 50
            // gives 0.4. Values outside 0..100 extrapolate.
            return new System.Windows.Media.Color()
            {
                ScA = (to.ScA - from.ScA) * persent / 100.0f + from.ScA,
                ScR = (to.ScR - from.ScR) * persent / 100.0f + from.ScR,
                ScG = (to.ScG - from.ScG) * persent / 100.0f + from.ScG,
                ScB = (to.ScB - from.ScB) * persent / 100.0f + from.ScB,
            };
        }
    }
}
