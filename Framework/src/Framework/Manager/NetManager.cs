using Bbs.Livedoor;
using Bbs.Ch;
using ObviVex.Framework.Utility;
using ObviVex.Framework.Manager.Live;

namespace ObviVex.Framework.Manager
{
    /// <summary>
    /// ネットワーク系マネージャー
    /// </summary>
    public static class NetManager
    {
        /// <summary>
        /// 開始
        /// </summary>
        public static void Start()
        {
        }

        /// <summary>
        /// 終了
        /// </summary>
        public static void Quit()
        {
        }
    }
}
