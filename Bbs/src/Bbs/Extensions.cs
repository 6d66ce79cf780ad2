/*
 * String helpers shared by the readers: case-insensitive regex matching and replacing,
 * null-or-empty tests, post-body cleanup and a string.Format shortcut. Each regex call builds a
 * new Regex from its pattern.
 */
using System;
using System.Text.RegularExpressions;

namespace Bbs
{
    internal static class Extensions
    {
        /// <summary>
        /// 正規表現にマッチした文字を取得
        /// </summary>
        public static Match Match(this string str, string format)
        {
            var reg = new Regex(format, RegexOptions.IgnoreCase);
            return reg.Match(str);
        }


        /// <summary>
        /// 正規表現にマッチした文字を取得(複数format対応)
        /// </summary>
        public static Match Match(this string str, string[] formats)
        {
            // Returns the first successful match in array order, or null when none match. This
            // differs from the single-pattern overload, which returns a failed Match, so callers
            // test this one for null.
            foreach (var format in formats)
            {
                var reg = new Regex(format, RegexOptions.IgnoreCase);
                var m = reg.Match(str);
                if (m.Success) { return m; }
            }
            return null;
        }
        
        /// <summary>
        /// Uses regex replacement syntax, so $1 in replace refers to the first group.
        /// </summary>
        public static string ReplaceReg(this string str, string search, string replace)
        {
            var reg = new Regex(search, RegexOptions.IgnoreCase);
            return reg.Replace(str, replace);
        }

        public static bool HasValue(this string str)
        {
            if (string.IsNullOrEmpty(str)) { return false; }
            return true;
        }

        public static bool NoneValue(this string str)
        {
            if (string.IsNullOrEmpty(str)) { return true; }
            return false;
        }

        /// <summary>
        /// Trims the text, unwraps links opened with target _blank to their inner text, and turns
        /// &amp;gt; into &gt;. Example: such a link around "&amp;gt;&amp;gt;12" becomes
        /// "&gt;&gt;12".
        /// </summary>
        public static string ThreadParse(this string text)
        {
            text = text.Trim();
            text = text.ReplaceReg(@"<a href="".*?"" target=""_blank"">(.*?)</a>", "$1");
            text = text.Replace("&gt;", ">");
            return text;
        }
        public static string Fmt(this string str, params object[] param)
        {
            // Cache uses this to build its keys.
            return string.Format(str, param);
        }


    }

}
