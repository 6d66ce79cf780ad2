/*
 * Keeps one history entry per opened URL, keyed by the URL string; SettingManager loads and saves
 * it as a data contract. Add creates an entry with the next sequence number or, for a known URL,
 * only updates its removal time. Contains and GetLivedoorList read the same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ObviVex.Framework;
using ObviVex.Framework.Manager.Setting.Object;
using Bbs;

namespace ObviVex.Framework.Manager.Setting
{
    /// <summary>
    /// 開いたURLの履歴
    /// </summary>
    [DataContract]
    public class History
    {
        /// <summary>
        /// 開いたURLを保存するヒストリー
        /// </summary>
        [DataMember]
        private Dictionary<string, OpenUrlHistoryItem> OpenUrlHistory { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public History()
        {
            // DataContractSerializer does not run this constructor when reading, so a loaded
            // history takes the dictionary from the stored XML.
            OpenUrlHistory = new Dictionary<string, OpenUrlHistoryItem>();
        }

        /// <summary>
        /// 歴史を足す
        /// </summary>
        /// <param name="url"></param>
        /// <param name="title"></param>
        /// <param name="deleteTime"></param>
        public void Add(string url, string title, DateTime deleteTime)
        {
            // No is one more than the largest existing No, or 1 when the dictionary is empty; with
            // entries numbered 1, 2 and 5, the new one gets 6.
            if (!OpenUrlHistory.ContainsKey(url))
            {
                // 無かったので追加する。
                OpenUrlHistory[url] = new OpenUrlHistoryItem()
                {
                    No = (from x in OpenUrlHistory.Values select x.No).OrderBy(x => x).LastOrDefault() + 1,
                    Url = url,
                    Title = title,
                    DeleteTime = deleteTime,
                };
            }
            else
            {
                // 情報を更新するだけ
                var item = OpenUrlHistory[url];
                // The title stays as first recorded, even if the thread's title has changed since.
                item.DeleteTime = deleteTime;
            }
        }

        /// <summary>
        /// 存在するかを調べる
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool Contains(string url)
        {
            return OpenUrlHistory.ContainsKey(url);
        }

        /// <summary>
        /// livedoorに絞る
        /// </summary>
        /// <returns></returns>
        public List<OpenUrlHistoryItem> GetLivedoorList()
        {
            // Matches "livedoor" anywhere in the lower-cased URL, so the match ignores case.
            return (from x in OpenUrlHistory.Values where x.Url.ToLower().Contains("livedoor") select x).ToList();
        }
    }
}
