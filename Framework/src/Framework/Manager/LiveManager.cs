/*
 * Reloads live threads for registered modules and moves each module to a next thread when its
 * current one fills. Add puts a LiveModuleItem into a shared list, and a thread-pool timer calls
 * tick every 5 seconds. Under a lock on that list, tick reloads each idle item's threads and
 * passes new posts and thread info to the module. It also records threads seen for the first time
 * in SettingManager.History and starts nextThread when the first thread is full. nextThread
 * searches in the background and, on success, replaces the item through Remove and Add.
 */
using Bbs;
using Bbs.Ch;
using ObviVex.Framework.Manager.Live;
using ObviVex.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ObviVex.Framework.Manager
{
    /// <summary>
    /// 現在の実況マネージャー
    /// </summary>
    public static class LiveManager
    {
        /// <summary>
        /// リロード単位
        /// </summary>
        private static List<LiveModuleItem> _moduleList = new List<LiveModuleItem>();

        /// <summary>
        /// リロード単位
        /// </summary>
        private class LiveModuleItem
        {
            /// <summary>
            /// 実況モジュール
            /// </summary>
            public ILiveModule Module { get; set; }

            /// <summary>
            /// 開始URL
            /// </summary>
            public string StartUrl { get; set; }
            /// <summary>
            /// 開始Title
            /// </summary>
            public string StartTitle { get; set; }

            /// <summary>
            /// リロード単位
            /// </summary>
            public int ReloadTime { get; set; }

            /// <summary>
            /// 処理中
            /// </summary>
            public bool BusyFlg { get; set; }

            /// <summary>
            /// 初回リロード
            /// </summary>
            public bool InitFlg { get; set; }

            /// <summary>
            /// リロード対象
            /// </summary>
            public List<IBbs> Threads { get; set; }

        }

        /// <summary>
        /// マルチスレッドタイマー
        /// </summary>
        private static Timer _timer = new Timer(tick, null, 0, 5000);
        /// <summary>
        /// Wrapping tick in this means that while one tick is still running, the next timer
        /// callback returns at once instead of overlapping it.
        /// </summary>
        private static Utility.OneRun oneRun = new OneRun();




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

        /// <summary>
        /// リロード開始
        /// </summary>
        /// <param name="module"></param>
        /// <param name="startUrl"></param>
        /// <param name="startTitle"></param>
        public static void Add(ILiveModule module, string startUrl, string startTitle)
        {
            //指定板生成
            IBbs rbbs = BbsManager.Create(startUrl);
            // Create returns null when no handler accepts the URL, so an unsupported URL fails
            // here before anything is registered.
            if (rbbs == null)
            {
                throw new Exception("指定されたURLはサポートされていません。");
            }

            // コレクション追加
            Add(module, startUrl, startTitle, new List<IBbs>() { rbbs });
        }
        
        /// <summary>
        /// リロード開始
        /// </summary>
        /// <param name="module"></param>
        /// <param name="startUrl"></param>
        /// <param name="startTitle"></param>
        /// <param name="threads"></param>
        public static void Add(ILiveModule module, string startUrl, string startTitle, List<IBbs> threads)
        {
            // マルチスレッドに使うので排他
            lock (_moduleList)
            {
                // リロード対象にモジュール処理を追加する
                _moduleList.Add(new LiveModuleItem()
                {
                    StartUrl = startUrl,
                    StartTitle = startTitle,
                    ReloadTime = 5000,
                    Module = module,
                    BusyFlg = false,
                    InitFlg = true,
                    Threads = threads
                });
            }
        }

        /// <summary>
        /// リロードを停止
        /// </summary>
        /// <param name="module"></param>
        public static void Remove(ILiveModule module)
        {
            // マルチスレッドに使うので排他
            lock (_moduleList)
            {
                // Only the first item holding this module is removed, and the module is compared
                // by reference.
                for (int i = 0; i < _moduleList.Count; i++)
                {
                    // リロード対象からモジュールが一致する処理を見つけて破棄
                    if (_moduleList[i].Module == module)
                    {
                        _moduleList.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// リロードtick
        /// </summary>
        /// <param name="o"></param>
        static void tick(object o)
        {
            // 多重処理防止
            oneRun.Execute(() =>
            {
                // マルチスレッドに使うので排他
                lock (_moduleList)
                {
                    // 全モジュールチェック
                    _moduleList.ForEach(item =>
                    {
                        // リロード処理中はリロードしない
                        if (item.BusyFlg)
                        {
                            // Returning from the lambda skips only this item. An item that
                            // nextThread is moving stays untouched until nextThread clears BusyFlg
                            // or replaces the item.
                            return;
                        }

                        // 新スレ判定
                        item.Threads = item.Threads
                            .Where(x => x.GetInfo().CurrentNo < x.GetInfo().ThreadMax)
                            .ToList();

                        // リロードして新着分取得
                        foreach (var th in item.Threads)
                        {
                            // リロードと解析に失敗したら終了
                            var lin = th.GetNewList();
                            // A failed reload ends this item's work for this tick: LiveThread is
                            // not called, InitFlg stays set, and the full-thread check waits for a
                            // later tick.
                            if (lin == null)
                            {
                                return;
                            }
                            // リロードイベント
                            item.Module.LiveNewRes(lin, item.ReloadTime, item.InitFlg);
                        }

                        // スレッド情報取得
                        var lst = item.Threads.Select(x => x.GetInfo()).ToList();

                        // スレッド情報ハンドル
                        item.Module.LiveThread(lst);

                        // 初回の場合
                        if (item.InitFlg)
                        {
                            // 初回リロードが終わったので歴史に追加
                            foreach (var x in lst)
                            {
                                // Each thread seen on the first reload is kept in the history with
                                // a removal time three days ahead. For a known URL, History.Add
                                // only updates that time. History is null until
                                // SettingManager.Start has run.
                                SettingManager.History.Add(
                                    x.Url,
                                    x.Title,
                                    DateTime.Now.AddDays(3)
                                );
                            }
                        }

                        // Initが終わったことを明言
                        item.InitFlg = false;

                        // もし先頭の要素が最大まで段超えたなら
                        if (0 < item.Threads.Count)
                        {
                            var tbbs = item.Threads[0];
                            var tinfo = tbbs.GetInfo();
                            // Threads were filtered by this same comparison before the reload, so
                            // this reacts to the first thread's info reaching ThreadMax after it;
                            // with ThreadMax 1000, a CurrentNo of 1000 starts the move.
                            if (tinfo.ThreadMax <= tinfo.CurrentNo)
                            {
                                nextThread(item, tinfo.Url, item.StartTitle);
                            }
                        }

                    });
                }
                return;
            });

        }

        /// <summary>
        /// 次スレ探して移動する
        /// </summary>
        /// <param name="item"></param>
        /// <param name="nowUrl"></param>
        /// <param name="hintTitle"></param>
        static void nextThread(LiveModuleItem item, string nowUrl, string hintTitle)
        {
            // 次スレ探して移動処理中なので、リロードはやめる
            item.BusyFlg = true;
            
            // 急いで次スレを探さなくてはならないのでスレッドプールから処理を回す
            ThreadPool.QueueUserWorkItem((_) =>
            {
                // 次スレ移動開始を明言
                item.Module.LiveMessage("次スレ移動開始");

                // タイトルのヒントがあればスレタイが一致する場所を探し、無ければ板から探す
                ILiveThreadChange threadChanger = null;
                // A non-empty start title selects the title-matching search; without one, the
                // board is scanned by post count.
                if (hintTitle.HasValue())
                {
                    threadChanger = new LiveThreadChangeHint();
                }
                else
                {
                    threadChanger = new LiveThreadChangeBoard();
                }
                // 次スレアクション登録
                threadChanger.CallBack = list =>
                {
                    // リロードアクション破棄
                    Remove(item.Module);

                    // 候補URLからリロードアクション登録対象を作成する
                    List<IBbs> bbsList = list.Select(x => BbsManager.Create(x)).ToList();

                    // 新スレ(候補)に移動完了
                    Add(item.Module, list[0], item.StartTitle, bbsList);

                    // 次スレに移動完了を明言
                    item.Module.LiveMessage("次スレに移動しました");

                    // The new item takes list[0] as its start URL and has InitFlg true and BusyFlg
                    // false, so the next tick reloads the candidates as a fresh start. If the
                    // search calls back again, this module's newest item is replaced in the same
                    // way.
                    return;
                };

                // 次スレ探し開始。処理に数秒～数分使う
                threadChanger.Start(nowUrl, hintTitle);

                // 見つからずに終わったら明言して、リロードに戻す
                lock (_moduleList)
                {
                    // The callback swaps in a new LiveModuleItem and Contains compares references,
                    // so the original item is still present only if no callback replaced it; in
                    // that case reloading resumes.
                    if (_moduleList.Contains(item))
                    {
                        item.Module.LiveMessage("次スレが見つかりませんでした");
                        item.BusyFlg = false;
                    }
                }

                return;
            });
        }
    }
}
