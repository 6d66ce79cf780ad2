using Bbs;
using System.Collections.Generic;

namespace ObviVex.Framework.Manager.Live
{
    /// <summary>
    /// 実況スレを使って何かする
    /// </summary>
    public interface ILiveModule
    {
        /// <summary>
        /// スレ情報処理
        /// </summary>
        /// <param name="bbs"></param>
        void LiveThread(List<IBbsInfo> bbs);
        
        /// <summary>
        /// 新着レス
        /// </summary>
        /// <param name="items"></param>
        /// <param name="reloadTime"></param>
        /// <param name="initReload"></param>
        void LiveNewRes(List<BbsItem> items,int reloadTime,bool initReload);

        /// <summary>
        /// 外部メッセージ
        /// </summary>
        /// <param name="message"></param>
        void LiveMessage(string message);
    }

    /// <summary>
    /// 次スレ選出インターフェイス
    /// </summary>
    interface ILiveThreadChange
    {
        /// <summary>
        /// （ロード対象が存在しない、レス残り時間もしくは残りレス数が少ない場合実行
        /// 
        /// Callbackは究極的には次スレかもしれない板群を選出し、callbackを実行する
        /// まずコールバックのindex0の板から調べて、板にスレがあってレスがあればそこのスレをターゲットとして移動する
        /// </summary>
        ThreadChangeCallBack CallBack { get; set; }

        /// <summary>
        /// 次スレを探して、CallBackを呼ぶ
        /// </summary>
        void Start(string url, string title);
    }
}
