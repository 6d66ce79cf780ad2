/*
 * Posts text to a board and remembers what was posted. Kakiko resolves the URL through
 * BbsManager.Create, checks that posting is allowed and then posts. Only after a successful post
 * does it append the text to a shared list, which ContainsText searches. Start seeds that list
 * with one fixed entry.
 */
using Bbs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObviVex.Framework.Manager
{
    /// <summary>
    /// 書き込みマネージャー
    /// </summary>
    public static class KakikoManager
    {
        #region 起動
        /// <summary>
        /// スタート
        /// </summary>
        public static void Start()
        {
            Kakikos.Add("あー");
        }

        /// <summary>
        /// 終了
        /// </summary>
        public static void Quit()
        {
        }
        #endregion

        /// <summary>
        /// 書き込める板ならば書き込む
        /// </summary>
        /// <param name="url"></param>
        /// <param name="name"></param>
        /// <param name="mail"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public static void Kakiko(string url, string name, string mail, string text)
        {
            // bbs生成
            IBbs bbs = BbsManager.Create(url);
            if (bbs == null)
            {
                // bbsが不明なので書けない
                throw new Exception("Bbsの生成に失敗しました。");
            }

            // bbsが書き込み可能かチェック
            if (bbs.IsKakikomi == false)
            {
                // Both checks throw before any post is attempted, so nothing is added to the list
                // on these paths.
                throw new Exception("Bbsの書き込み処理が許可されていません。");
            }

            // 書き込む
            try
            {
                bbs.Kakikomi(name, mail, text);
            }
            catch
            {
                // A bare throw rethrows with the original stack trace and skips the list update
                // below.
                throw;
            }

            // キャッシュ更新
            Kakikos.Add(text);

            // 書き込めた
            return;
        }

        /// <summary>
        /// This is an exact, case-sensitive match against every text posted so far, and nothing
        /// here ever removes entries.
        /// </summary>
        public static bool ContainsText(string text)
        {
            // キャッシュ内検索
            return Kakikos.Contains(text);
        }

        static List<string> Kakikos = new List<string>(); 
    }
}
