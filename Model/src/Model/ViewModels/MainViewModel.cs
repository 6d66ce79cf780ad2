/*
 * Drives the main window. It owns the tab collection, starting with the fixed 2ch, したらば and YY
 * tabs, and routes URLs either to a board tab or, through the IMainView it was given, to the video
 * window. The Loaded and Closed events, raised by calling OnLoaded and OnClosed, restore and save
 * the window geometry and DirectUrl via SettingManager. Closing also shuts the application down.
 * The refresh command reloads whichever tab reports Selected, and the direct command opens
 * DirectUrl through UrlOpen.
 */
using Bbs;
using ObviVex.Framework;
using ObviVex.Framework.Manager;
using ObviVex.Model.ViewModels.IView;
using ObviVex.Model.ViewModels.Main;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace ObviVex.Model.ViewModels
{
    public class MainViewModel : ViewModel
    {
        #region フィールド

        //プロパティ
        private double _top;
        private double _left;
        private double _width;
        private double _height;
        private string _title;
        private string _directurl;
        /// <summary>
        /// Only the constructor replaces the collection here; showThread adds tabs to it and each
        /// tab's close command removes them.
        /// </summary>
        private ObservableCollection<TabViewModel> _tabitems;
        
        //コマンド
        private ICommand _refreshcommand;
        private ICommand _directcommand;

        #endregion

        #region プロパティ

        /// <summary>
        /// [プロパティ]位置
        /// </summary>
        public double Top
        {
            get { return this._top; }
            set
            {
                if (this._top == value) return;
                this._top = value;
                this.OnPropertyChanged("Top");
            }
        }
        /// <summary>
        /// [プロパティ]位置
        /// </summary>
        public double Left
        {
            get { return this._left; }
            set
            {
                if (this._left == value) return;
                this._left = value;
                this.OnPropertyChanged("Left");
            }
        }
        /// <summary>
        /// [プロパティ]位置
        /// </summary>
        public double Width
        {
            get { return this._width; }
            set
            {
                if (this._width == value) return;
                this._width = value;
                this.OnPropertyChanged("Width");
            }
        }
        /// <summary>
        /// [プロパティ]位置
        /// </summary>
        public double Height
        {
            get { return this._height; }
            set
            {
                if (this._height == value) return;
                this._height = value;
                this.OnPropertyChanged("Height");
            }
        }
        /// <summary>
        /// [プロパティ]タイトル
        /// </summary>
        public string Title
        {
            get { return this._title; }
            set
            {
                if (this._title == value) return;
                this._title = value;
                this.OnPropertyChanged("Title");
            }
        }
        /// <summary>
        /// [プロパティ]直接指定
        /// </summary>
        public string DirectUrl
        {
            get { return this._directurl; }
            set
            {
                if (this._directurl == value) return;
                this._directurl = value;
                this.OnPropertyChanged("DirectUrl");
            }
        }
        /// <summary>
        /// [プロパティ]タブアイテム
        /// </summary>
        public ObservableCollection<TabViewModel> TabItems
        {
            get { return this._tabitems; }
            set
            {
                if (this._tabitems == value) return;
                this._tabitems = value;
                this.OnPropertyChanged("TabItems");
            }
        }

        /// <summary>
        /// ビュー
        /// </summary>
        private IMainView View { get; set; }

        #endregion

        #region イベント

        /// <summary>
        /// 読み込み完了イベント
        /// </summary>
        private EventHandler _loaded;
        /// <summary>
        /// Handlers are stored in a private delegate so that OnLoaded can raise the event from
        /// outside the class.
        /// </summary>
        public event EventHandler Loaded
        {
            add { this._loaded += value; }
            remove { this._loaded -= value; }
        }
        public void OnLoaded(object sender, EventArgs e)
        {
            // Does nothing when no handler is attached; the given sender is passed on unchanged.
            if(this._loaded != null)
                this._loaded(sender, e);
        }

        /// <summary>
        /// 閉じられた時イベント
        /// </summary>
        private EventHandler _closed;
        public event EventHandler Closed
        {
            add { this._closed += value; }
            remove { this._closed -= value; }
        }
        /// <summary>
        /// Like OnLoaded, this raises the event, and that runs MainViewModel_Closed, which ends the
        /// application.
        /// </summary>
        public void OnClosed(object sender, EventArgs e)
        {
            if (this._closed != null)
                this._closed(sender, e);
        }

        #endregion

        #region コマンド

        /// <summary>
        /// [コマンド]再読み込み
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (this._refreshcommand == null)
                {
                    // Created lazily and cached; RelayCommand receives the execute and can-execute
                    // methods.
                    this._refreshcommand = new RelayCommand(
                        ExcuteRefreshCommand,
                        CanExcuteRefreshCommand);
                }
                return this._refreshcommand;
            }
        }
        /// <summary>
        /// [コマンド]直接指定
        /// </summary>
        public ICommand DirectCommand
        {
            get
            {
                if (this._directcommand == null)
                {
                    this._directcommand = new RelayCommand(
                        ExcuteDirectCommand,
                        CanExcuteDirectCommand);
                }
                return this._directcommand;
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 相関ビューを使ってウィンドウクラスを作成
        /// </summary>
        /// <param name="main"></param>
        public MainViewModel(IMainView main)
        {
            // The view is kept for the whole lifetime and is used for every window and dialog
            // request.
            this.View = main;
            
            //タブ
            this.TabItems = new ObservableCollection<TabViewModel>();
            // The 2ch tab's first load is triggered from its own constructor, before the
            // initializer assigns TopViewModel.
            this.TabItems.Add(new ChTabViewModel() { TopViewModel = this });
            this.TabItems.Add(new LivedoorTabViewModel() { TopViewModel = this });
            this.TabItems.Add(new YYTabViewModel() { TopViewModel = this });

            //イベントハンドラ
            this.Loaded += new EventHandler(MainViewModel_Loaded);
            // Because of these subscriptions, the settings are only restored and saved when
            // OnLoaded and OnClosed are called.
            this.Closed += new EventHandler(MainViewModel_Closed);
        }

        void MainViewModel_Loaded(object sender, EventArgs e)
        {
            //大きさ
            this.Top = SettingManager.ObviVex.Main.Window.Top;
            // Values are applied without range checks, so whatever was last saved is restored as
            // is.
            this.Left = SettingManager.ObviVex.Main.Window.Left;
            this.Width = SettingManager.ObviVex.Main.Window.Width;
            this.Height = SettingManager.ObviVex.Main.Window.Height;

            //直接指定アドレス
            this.DirectUrl = SettingManager.ObviVex.Main.DirectUrl;
        }

        void MainViewModel_Closed(object sender, EventArgs e)
        {
            //大きさ
            SettingManager.ObviVex.Main.Window.Top = this.Top;
            SettingManager.ObviVex.Main.Window.Left = this.Left;
            SettingManager.ObviVex.Main.Window.Width = this.Width;
            SettingManager.ObviVex.Main.Window.Height = this.Height;

            //直接指定アドレス
            SettingManager.ObviVex.Main.DirectUrl = this.DirectUrl;

            // Shuts the whole application down, not just this window, after the settings are
            // written.
            Application.Current.Shutdown();
        }

        #endregion

        #region メソッド
        
        /// <summary>
        /// 再読み込みコマンドが実行出来るか判定
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool CanExcuteRefreshCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// 再読み込みコマンドを実行する
        /// </summary>
        /// <param name="param"></param>
        private void ExcuteRefreshCommand(object param)
        {
            // Reloads the first selected tab. It throws through CurrentTab when no tab is
            // selected, and through TabViewModel.Refresh when that tab does not override it.
            this.CurrentTab.Refresh();
        }

        /// <summary>
        /// 直接指定コマンドが実行出来るか判定
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool CanExcuteDirectCommand(object param)
        {
            // Keeps the direct command disabled until DirectUrl has a value.
            return this.DirectUrl.HasValue();
        }

        /// <summary>
        /// 直接指定コマンドを実行する
        /// </summary>
        /// <param name="param"></param>
        private void ExcuteDirectCommand(object param)
        {
            // The empty title makes UrlOpen fetch the thread's own title.
            this.UrlOpen(this.DirectUrl, "");
        }

        /// <summary>
        /// 現在選択されているタブ
        /// </summary>
        private TabViewModel CurrentTab
        {
            get
            {
                // Nothing in these classes sets Selected back to false, so when several tabs
                // report it, the first one in TabItems order wins.
                foreach (var tabitem in this.TabItems)
                {
                    if (tabitem.Selected)
                        return tabitem;
                }
                // Having no selected tab is an error for callers such as the refresh command.
                throw new Exception();
            }
        }

        /// <summary>
        /// 対象のURLを開く
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="title">タイトル</param>
        public void UrlOpen(string url, string title)
        {
            // A null result means the URL is not recognized, and it gets the same unsupported
            // message as an unknown mode.
            var bbs = BbsManager.Create(url);
            if (bbs != null)
            {
                switch (bbs.ModeType)
                {
                    //ニコニコ動画
                    case BbsModeType.Thread:
                        // The thread's info and list are fetched only when no title is given, so
                        // that the title can be taken from the info.
                        if (title.HasNone())
                        {
                            var info = bbs.GetInfo();
                            // The returned list is not used; only the info's title is kept.
                            bbs.GetNewList();
                            title = info.Title;
                        }
                        this.showNiconico(url, title);
                        break;

                    //板
                    case BbsModeType.Board:
                        // Board URLs open in a tab inside this window rather than in a separate
                        // window.
                        this.showThread(url);
                        break;

                    //未対応サイト
                    default:
                        // Any mode not listed in this switch is reported as unsupported.
                        this.showDialog("'{0}'\n対象のURLはサポート外です".Fmt(url));
                        break;
                }
            }
            else
            {
                this.showDialog("'{0}'\n対象のURLはサポート外です".Fmt(url));
            }
        }

        /// <summary>
        /// ニコニコ動画再生画面を開く
        /// </summary>
        /// <param name="url"></param>
        /// <param name="title"></param>
        private void showNiconico(string url, string title)
        {
            // Delegates to the view; this class never creates windows itself.
            this.View.ShowNiconico(url, title);
        }

        /// <summary>
        /// 板ビューを開く
        /// </summary>
        /// <param name="url"></param>
        private void showThread(string url)
        {
            //既に対象のタブが開いているか
            BoardTabViewModel findtab = null;
            foreach (var tabitem in this.TabItems)
            {
                var boardtab = tabitem as BoardTabViewModel;
                // Matching is by exact string, so URLs that differ only by a trailing slash open
                // separate tabs; the loop keeps the last match.
                if (boardtab != null && boardtab.Url == url)
                {
                    findtab = boardtab;
                }
            }

            //タブ追加
            if (findtab == null)
            {
                // A new board tab is appended at the end, and its close button stays visible.
                findtab = new BoardTabViewModel() { TopViewModel = this };
                this.TabItems.Add(findtab);
            }

            // Runs for both new and existing tabs, so reopening a board reloads it.
            findtab.Refresh(url);
        }

        /// <summary>
        /// ダイアログを表示
        /// </summary>
        /// <param name="message"></param>
        private void showDialog(string message)
        {
            this.View.ShowDialog(message);
        }

        #endregion
    }
}
