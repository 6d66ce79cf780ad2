/*
 * Shows a window that scrolls new posts from right to left in stacked lanes, can be moved and
 * resized by dragging its edges, and can attach itself to the window beneath it. Create builds the
 * window and its view model, and the Loaded handler then starts the parts in order; main_Closing
 * tears them down in reverse order and saves the bounds to settings. Posts reach resQueue through
 * LiveNewRes, and a 100 ms timer spends a rate budget to place one label per free lane. A 250 ms
 * timer shows a green border when the pointer nears an edge or a flag is set. A 100 ms dock timer
 * keeps the window at fixed offsets from its target. Timer callbacks hand their work to Dispatch,
 * and the parts share captureType, frameShowOne and resQueue.
 */
using Bbs;
using ObviVex.Framework;
using ObviVex.Framework.Manager;
using ObviVex.Framework.Manager.Live;
using ObviVex.Framework.Utility;
using ObviVex.Model.ViewModels;
using ObviVex.View.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ObviVex.View
{
    public partial class Niconico : Window, ILiveModule, Model.ViewModels.IView.INiconicoView
    {
        /// <summary>
        /// Records which part of the window a left-button press landed on, as chosen by 状態取得. None
        /// means no drag is in progress, and DockTick waits for that.
        /// </summary>
        private enum CaptureType
        {
            None,
            DragAndDrop,
            ResizeTop,
            ResizeTopLeft,
            ResizeTopRight,
            ResizeBottom,
            ResizeBottomLeft,
            ResizeBottomRight,
            ResizeRight,
            ResizeLeft,
        }

        private CaptureType captureType = CaptureType.None;
        /// <summary>
        /// Screen position from the previous mouse event of a drag. Each move applies only the
        /// difference from it and then replaces it.
        /// </summary>
        private Point oldScreenPoint = new Point();
        public MainView ArgParent { get; private set; }
        public string ArgTitle { get; private set; }
        public string ArgUrl { get; private set; } = null!;
        /// <summary>
        /// Shortcut to this window's settings section. The saved window bounds and the FontSize
        /// that sizes lanes and labels both come from here.
        /// </summary>
        public global::ObviVex.Framework.Manager.Setting.Object.Niconico My { get => SettingManager.ObviVex.Niconico; set => SettingManager.ObviVex.Niconico = value; }

        //========================================================
        //ウィンドウ
        //========================================================
        public new double Width
        {
            get => base.Width;
            // Hides Window.Width, so every assignment made through this class is raised to
            // MinWidth, including the restore in the constructor, drag resizing and dock
            // following. For example, MinWidth 100 and a value of 40 store 100.
            set
            {
                if (value < MinWidth)
                {
                    base.Width = MinWidth;
                    return;
                }
                base.Width = value;
            }
        }

        public new double Height
        {
            get => base.Height;
            // Applies the same floor as Width, using MinHeight.
            set
            {
                if (value < MinHeight)
                {
                    base.Height = MinHeight;
                    return;
                }
                base.Height = value;
            }
        }

        //========================================================
        //新着レス
        //========================================================
        private FlowTextLabel[] resLasted = new FlowTextLabel[100 * 4];
        /// <summary>
        /// Holds posts waiting to scroll. LiveNewRes adds them on the UI thread, and CreateText
        /// takes one for each label it places.
        /// </summary>
        private Queue<BbsItem> resQueue = new();
        /// <summary>
        /// Number of lanes, set by Niconico_SizeChanged. resLasted keeps the last label placed in
        /// each lane, indexed by lane number.
        /// </summary>
        private int resRowMax = 4;
        private OneRun oneRun = new();
        private Random r = new();
        /// <summary>
        /// resRowTickTotal is a budget of labels that may be placed. Each display tick adds
        /// resRowTickAdd to it, and each placed label spends one.
        /// </summary>
        private double resRowTickTotal = 0;
        private double resRowTickAdd = 0;
        /// <summary>
        /// URL of the first thread from the latest LiveThread call. The double-click handler opens
        /// that thread's board and falls back to ArgUrl while this is null.
        /// </summary>
        private string? resURL = null;
        private System.Threading.Timer? resTimer = null;

        /// <summary>
        /// Private so that windows come only from Create, which attaches the view model. The
        /// restored bounds pass through the Width and Height setters above, so saved values below
        /// the minimums are raised.
        /// </summary>
        private Niconico(MainView parent, string title, string url)
        {
            InitializeComponent();
            ArgParent = parent;
            ArgTitle = title;
            ArgUrl = url;

            //前回の位置とサイズを復元
            Top = My.Window.Top;
            Left = My.Window.Left;
            Width = My.Window.Width;
            Height = My.Window.Height;
        }

        /// <summary>
        /// 生成
        /// </summary>
        public static Niconico Create(MainView parent, string title, string url)
        {
            Niconico view = new(parent, title, url);

            // The view model gets the window itself and listens to its Loaded, Closed and
            // SizeChanged events alongside the window's own handlers.
            var viewModel = new NiconicoViewModel(view);
            view.DataContext = viewModel;
            view.Loaded += viewModel.OnLoaded;
            view.Closed += viewModel.OnClosed;
            view.SizeChanged += viewModel.OnSizeChanged;
            return view;
        }

        /// <summary>
        /// 各機能ロード
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts mouse handling, post scrolling, the border timer, docking and the debug setup
            // in this order. main_Closing undoes them in exactly the reverse order.
            LoadMouse();
            LoadNewRes();
            LoadFrame();
            LoadDock();
            LoadDebug();
            //初期メッセージ書き込み
            lblTitle.Content = ArgTitle.HasValue() ? ArgTitle : "なし";
            lblSubTitle.Content = "";
            ShowSplash();
        }

        /// <summary>
        /// ウィンドウ表示スプラッシュ
        /// </summary>
        private void ShowSplash()
        {
            // Keeps the border shown for the whole fade, whatever the pointer position, because
            // frameTick checks this flag.
            frameShowInfinity = true;

            //白から透明になるアニメ
            var colorAnimation = new ColorAnimation()
            {
                From = Colors.White,
                To = Colors.Transparent,
                Duration = new Duration(TimeSpan.FromMilliseconds(1500)),
            };
            // When the 1.5 s fade from white ends, the border goes back to following the pointer.
            colorAnimation.Completed += (_,__) => frameShowInfinity = false;
            rctFrameFill.BeginAnimation(SolidColorBrush.ColorProperty, colorAnimation);
        }

        //========================================================
        //終了時処理
        //========================================================
        private void main_Closing(object sender, CancelEventArgs e)
        {
            //開放
            UnLoadDebug();
            UnLoadDock();
            UnLoadFrame();
            UnLoadNewRes();
            UnLoadMouse();

            //終了時処理
            My.Window.Top = (int)Top;
            // Bounds are truncated to whole numbers when saved, and the constructor reads them
            // back the next time the window opens.
            My.Window.Left = (int)Left;
            My.Window.Width = (int)Width;
            My.Window.Height = (int)Height;
        }

        //========================================================
        //メッセージ
        //========================================================
        private void PopupMessage(string str)
        {
            // Callers include timer-driven docking code and LiveMessage, so the whole element
            // build is handed to Dispatch.
            this.Dispatch(() =>
            {
                TextBlock tb = new()
                {
                    Text = str,
                    Foreground = new SolidColorBrush(Colors.White),
                    Background = new SolidColorBrush(Colors.Red),
                    FontFamily = lblTitle.FontFamily,
                    FontSize = lblTitle.FontSize,
                };
                canvasMain.Children.Add(tb);

                var d = new Duration(TimeSpan.FromMilliseconds(3000));

                //下から上へ移動
                var animation = new System.Windows.Media.Animation.DoubleAnimation(Height, Height /2 , d);
                // The message rises from the window's bottom edge to its middle over 3 s while
                // fading from opaque to invisible; for example, Height 200 moves it from 200 to
                // 100. It is taken off the canvas when the rise ends.
                animation.Completed += (_, __) => canvasMain.Children.Remove(tb);
                tb.BeginAnimation(Canvas.TopProperty, animation);

                //徐々にフェードアウト
                var animation2 = new System.Windows.Media.Animation.DoubleAnimation(1, 0, d);
                tb.BeginAnimation(UIElement.OpacityProperty, animation2);
            });
        }

        //========================================================
        //アニメーションコントロール
        //========================================================
        /// <summary>
        /// マウス初期化
        /// </summary>
        private void LoadMouse()
        {
            // MouseDown, MouseMove and MouseUp together form the drag cycle. 状態取得 picks the region
            // on press, moves apply screen deltas, and release clears captureType.
            MouseDown += マウスダウン;
            MouseMove += マウス移動;
            MouseUp += マウスアップ;

            // A double-click closes this window, restores and activates the parent, and asks the
            // parent's view model to open the board URL. That URL is converted by ThreadToBoardUrl
            // from resURL or, before any thread info arrives, from ArgUrl.
            MouseDoubleClick += (_, __) =>
            {
                //スレッドを開く
                Close();
                if (ArgParent is not null)
                {
                    ArgParent.WindowState = WindowState.Normal;
                    ArgParent.Activate();
                    string url = resURL ?? this.ArgUrl;
                    var retUrl = BbsManager.ThreadToBoardUrl(url); //スレッドのURLを板URLに変換
                    var viewModel = ArgParent.DataContext as MainViewModel;
                    viewModel!.UrlOpen(retUrl, "");
                }
            };
        }

        /// <summary>
        /// マウス開放
        /// </summary>
        private void UnLoadMouse()
        {
            MouseDown -= マウスダウン;
            MouseMove -= マウス移動;
            MouseUp -= マウスアップ;
        }

        /// <summary>
        /// マウスダウン
        /// </summary>
        private void マウスダウン(object sender, MouseEventArgs e)
        {
            try
            {
                // The region is fixed at press time, so a drag keeps resizing the same edge even
                // after the pointer leaves the 7 px band. Capturing the mouse keeps move and up
                // events arriving when the pointer leaves the window.
                captureType = 状態取得();
                oldScreenPoint = this.PointToScreen(Mouse.GetPosition(this));
                this.CaptureMouse();
            }
            catch
            {//握っていて移動しているときにFormが閉じられると例外起こる
            }
        }

        /// <summary>
        /// マウス移動
        /// </summary>
        private void マウス移動(object sender, MouseEventArgs e)
        {
            //マウスを掴んでない場合
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                // With no button held, a move only updates the cursor to hint at what a press
                // would do: diagonal arrows on corners, straight arrows on edges and a hand in the
                // interior.
                マウス移動_カーソル変更();
                return;
            }

            //ウィンドウ変更
            マウス移動_ウィンドウ変更();
        }

        private void マウス移動_カーソル変更()
        {
            switch(状態取得())
            {
                case CaptureType.DragAndDrop:
                    this.Cursor = Cursors.Hand;
                    break;
                case CaptureType.ResizeTopLeft:
                    this.Cursor = Cursors.SizeNWSE;
                    break;
                case CaptureType.ResizeTop:
                    this.Cursor = Cursors.SizeNS;
                    break;
                case CaptureType.ResizeTopRight:
                    this.Cursor = Cursors.SizeNESW;
                    break;
                case CaptureType.ResizeBottomLeft:
                    this.Cursor = Cursors.SizeNESW;
                    break;
                case CaptureType.ResizeBottom:
                    this.Cursor = Cursors.SizeNS;
                    break;
                case CaptureType.ResizeBottomRight:
                    this.Cursor = Cursors.SizeNWSE;
                    break;
                case CaptureType.ResizeLeft:
                    this.Cursor = Cursors.SizeWE;
                    break;
                case CaptureType.ResizeRight:
                    this.Cursor = Cursors.SizeWE;
                    break;
            }
        }

        /// <summary>
        /// マウス移動_ウィンドウ変更
        /// </summary>
        private void マウス移動_ウィンドウ変更()
        {
            // Offsets are measured in screen coordinates because the window itself moves during a
            // drag, which would shift any position taken relative to it.
            Point point = this.PointToScreen(Mouse.GetPosition(this));
            double xOffset = point.X - oldScreenPoint.X;
            double yOffset = point.Y - oldScreenPoint.Y;
            // Stored before the zero check, so the next event measures from this point.
            oldScreenPoint = point;

            //ウィンドウ移動
            if (xOffset == 0 && yOffset == 0)
            {//座標が変わらないなら処理しない
                return;
            }
            // Only a press in the interior moves the window. The two switches below handle only
            // resize types, so a move changes position but not size.
            if (captureType == CaptureType.DragAndDrop)
            {
                Left += xOffset;
                Top += yOffset;
            }

            //縦サイズ調整
            switch (captureType)
            {
                case CaptureType.ResizeBottom:
                case CaptureType.ResizeBottomLeft:
                case CaptureType.ResizeBottomRight:
                    Height += yOffset;
                    break;
                // Resizing from a top edge moves Top and shrinks Height by the same amount, so the
                // bottom edge stays put; dragging up 10 px gives Top - 10 and Height + 10.
                case CaptureType.ResizeTop:
                case CaptureType.ResizeTopLeft:
                case CaptureType.ResizeTopRight:
                    Top += yOffset;
                    Height += -yOffset;
                    break;
            }

            //横サイズ調整
            switch (captureType)
            {
                // Resizing from a left edge shifts Left and changes Width in the opposite
                // direction, keeping the right edge in place. Right edges change only Width.
                case CaptureType.ResizeTopLeft:
                case CaptureType.ResizeBottomLeft:
                case CaptureType.ResizeLeft:
                    Left += xOffset;
                    Width += -xOffset;
                    break;
                case CaptureType.ResizeTopRight:
                case CaptureType.ResizeBottomRight:
                case CaptureType.ResizeRight:
                    Width += xOffset;
                    break;
            }
            //枠線表示
            frameShowOne = true;
        }

        /// <summary>
        /// マウスアップ
        /// </summary>
        private void マウスアップ(object sender, MouseButtonEventArgs e)
        {
            // Clearing captureType ends the drag and lets DockTick resume following its target.
            captureType = CaptureType.None;
            this.ReleaseMouseCapture();
        }

        /// <summary>
        /// 状態取得
        /// </summary>
        private CaptureType 状態取得()
        {
            //左上から
            var stP = 0 + 0;
            var stL = 0 + 0;

            var enH = this.Width;
            var enV = this.Height;

            var mPoint = Mouse.GetPosition(this);

            //四辺
            const double ofs = 7.0;
            // A point counts as on an edge when it lies within 7 px inside that edge; with Width
            // 300, X above 293 is the right edge. Corners are tested first, so a point inside two
            // bands resolves to a corner, and a point outside every band means a drag.
            bool left = mPoint.X < stL + ofs;
            bool right = enH - ofs < mPoint.X;
            bool top = mPoint.Y < stP + ofs;
            bool bottom = enV - ofs < mPoint.Y;

            //四角
            if (top && left)
                return CaptureType.ResizeTopLeft;
            if (top && right)
                return CaptureType.ResizeTopRight;
            if (bottom && left)
                return CaptureType.ResizeBottomLeft;
            if (bottom && right)
                return CaptureType.ResizeBottomRight;

            //辺
            if (top)
                return CaptureType.ResizeTop;
            if (bottom)
                return CaptureType.ResizeBottom;
            if (left)
                return CaptureType.ResizeLeft;
            if (right)
                return CaptureType.ResizeRight;

            return CaptureType.DragAndDrop;
        }

        //========================================================
        //新着レス
        //========================================================

        /// <summary>
        /// アニメ開始
        /// </summary>
        private void LoadNewRes()
        {
            //ウィンドウサイズ変更イベント
            SizeChanged += Niconico_SizeChanged;
            // Called once directly so that resRowMax is set before any size change happens. The
            // handler ignores both of its arguments.
            Niconico_SizeChanged(null, null);

            //レス→View表示のタイマー開始
            resTimer = new System.Threading.Timer(レス表示Tick, 1, 0, 100);
            // Registers this window with LiveManager under ArgUrl and ArgTitle. UnLoadNewRes
            // removes it before stopping the display timer.
            LiveManager.Add(this, ArgUrl, ArgTitle);
        }

        /// <summary>
        /// アニメ終了
        /// </summary>
        private void UnLoadNewRes()
        {
            //新規レス取得のタイマー停止
            LiveManager.Remove(this);

            //レス→View表示のタイマー停止
            if (resTimer is not null)
            {
                resTimer.Dispose();
                resTimer = null;
            }
        }

        /// <summary>
        /// ライブ板情報
        /// </summary>
        public void LiveThread(List<IBbsInfo> threadInfos)
        {
            // The first entry fills the title with its title and current number, and each later
            // entry takes one line of the subtitle. An empty list clears the subtitle but leaves
            // the title, its colour and resURL unchanged.
            this.Dispatch(() =>
            {
                if (0 < threadInfos.Count)
                    lblTitle.Content = $"{threadInfos[0].Title}({threadInfos[0].CurrentNo})";
                if (1 < threadInfos.Count)
                {
                    var sub = "";
                    for (int i = 1; i < threadInfos.Count; i++)
                        sub += $"{threadInfos[i].Title}({threadInfos[i].CurrentNo})\n";
                    lblSubTitle.Content = sub;
                }
                else
                {
                    lblSubTitle.Content = "";
                }

                if(0 < threadInfos.Count)
                {//背景のグラーデション
                    var info = threadInfos[0];

                    var sColor = (Color)ColorConverter.ConvertFromString("#7100FF00");
                    var eColor = Colors.Red;

                    // Progress is rounded down to a multiple of 10 percent before blending from
                    // translucent green toward red. CurrentNo 537 and ThreadMax 1000 give 53.7,
                    // then 53, then 50.
                    int rate = (int)((double)info.CurrentNo / info.ThreadMax * 100) / 10 * 10;
                    lblTitle.Background = new SolidColorBrush(sColor.PersentColor(eColor, rate));
                }

                if (0 < threadInfos.Count)
                    resURL = threadInfos[0].Url;
            });
        }

        /// <summary>
        /// ライブ新規レス
        /// </summary>
        public void LiveNewRes(List<BbsItem> items, int reloadTime, bool initReload)
        {
            // Posts from the initial load are dropped, so only posts that arrive later scroll
            // across.
            if (initReload)
                return;

            this.Dispatch(() =>
            {
                debugNewRes = items.Count;

                //レスをキューに格納
                foreach (var item in items)
                    resQueue.Enqueue(item);

                resRowTickTotal = 1;
                // Spreads the queued posts over the time until roughly the next reload, in 100 ms
                // steps. For example, reloadTime 8000 gives 10000 / 100 = 100 steps, so 50 queued
                // posts add 0.5 per tick.
                resRowTickAdd = ((double)resQueue.Count / ((reloadTime + 2000) / 100));

                // Runs one tick at once so the first post appears without waiting for the timer.
                レス表示Tick(null);
            });
        }

        public void LiveMessage(string message)
        {
            PopupMessage(message);
        }

        /// <summary>
        /// レス表示Tick
        /// </summary>
        private void レス表示Tick(object? state)
        {
            // Runs every 100 ms on a thread-pool thread, and also directly from LiveNewRes with a
            // null state. An empty queue ends the tick before any UI work is done.
            if (resQueue.Count == 0)
                return;

            oneRun.Execute(() =>
            {
                this.Dispatch(() =>
                {
                    //ここでレスを追加(resRowTickAddで表示速度をコントロール)
                    resRowTickTotal += resRowTickAdd;
                    // A label is placed only once the budget reaches 1. With 0.5 added per tick,
                    // 1.5 places one label and leaves 0.5, and the next tick reaches 1.0 and
                    // places another, so about one label appears every 200 ms.
                    if (resRowTickTotal < 1)
                        return;

                    //レーンをなめる
                    for (int row = 0; row < resRowMax; row++)
                    {
                        // Lanes are tried from the top. A busy lane places nothing and leaves the
                        // budget for the next lane or the next tick.
                        if (レス表示作成(row))
                            resRowTickTotal--;
                        if (resRowTickTotal < 1)
                            return;
                    }
                });
            });
        }

        /// <summary>
        /// レス表示作成
        /// </summary>
        private bool レス表示作成(int row)
        {
            var flowText = CreateText(row);
            if (flowText is null)
                return false;

            StartAnime(flowText);

            resLasted[row] = flowText;

            return true;
        }

        private FlowTextLabel? CreateText(int row)
        {
            // A lane is busy while the right end of its previous label lies beyond the window
            // width. The queue is left untouched in that case, so the post waits for a free lane.
            var lasted = resLasted[row];
            if (lasted is not null)
            {//直前のレスの終了判定
                if (Width < lasted.Left + lasted.Width)
                    return null;
            }

            //新規レスを作成
            FlowTextLabel flowText = new();
            // The queue is checked only after the lane is known to be free, so no post is dequeued
            // without a place to show it.
            if (resQueue.Count == 0)
                return null;
            BbsItem? bbsItem = resQueue.Dequeue();
            if (bbsItem is null)
                return null;
            // Parked above the visible area while its size is measured, then moved to its lane
            // below.
            flowText.Top = -My.FontSize - 30;
            flowText.Left = 0;
            flowText.FontSize = My.FontSize;
            flowText.FontWeight = FontWeights.Bold;
            flowText.Foreground = new SolidColorBrush(GetFontColor());
            flowText.Text = parseText(bbsItem.Text);

            //表示
            canvasMain.Children.Add(flowText);
            //レイアウトの更新をしないと文字サイズを取得できない
            flowText.UpdateLayout();

            // The UpdateLayout call above is what gives flowText.Width a real value. That width is
            // used for the animation end point and to place the next label in this lane.
            double left = 0;

            //rowに行数を入れて縦を決定する
            double top = row * My.FontSize;
            //上下の変更を加えたいなら、topをいじる

            if (lasted is not null)
            {//直前のレスから見た次のレスの表示位置
                // The next label starts where the previous one in the lane ends, or at the right
                // edge if that end is already inside the window. Lanes stack by FontSize, so row 2
                // with FontSize 20 sits at 40.
                left = lasted.Left + lasted.Width;
            }

            //行の開始位置を右端に変更
            if (left < Width)
                left = Width;

            flowText.Left = left;
            flowText.Top = top;

            return flowText;
        }

        /// <summary>
        /// アニメ開始
        /// </summary>
        private void StartAnime(FlowTextLabel flowText)
        {
            //ウィンドウの右端から左端に移動
            var animeXLabel = new System.Windows.Media.Animation.DoubleAnimation()
            {
                From = Width,
                To = -flowText.Width,
                Duration = new Duration(TimeSpan.FromMilliseconds(10000))
            };
            // Every label crosses from the right edge to one label-width past the left edge in 10
            // s, so longer text moves faster. Each label is removed from the canvas when its
            // crossing ends.
            animeXLabel.Completed += (_, __) => canvasMain.Children.Remove(flowText);
            flowText.BeginAnimation(Canvas.LeftProperty, animeXLabel);
        }

        /// <summary>
        /// レス整形
        /// </summary>
        private string parseText(string text)
        {
            //テキスト整形
            text = text.Replace("<br>", "");
            // Removes line-break tags and reply anchors made of half- or full-width > signs
            // followed by digits, then keeps at most the first 30 characters; 45 characters become
            // 30, and 12 stay 12.
            text = text.RegReplace(@"[>＞]+[0-9０-９]+", "");   // >>100
            //文字数削減
            text = text.Substring(0, text.Length < 30 ? text.Length : 30);

            return text;
        }

        /// <summary>
        /// ランダムカラー取得
        /// </summary>
        private Color GetFontColor()
        {
            // Three random bytes become red, green and blue. FromRgb makes the colour fully
            // opaque, so labels differ only in hue and brightness.
            byte[] byteKey = new byte[3];

            r.NextBytes(byteKey);

            return Color.FromRgb(byteKey[0], byteKey[1], byteKey[2]);
        }

        /// <summary>
        /// ウィンドウリサイズ
        /// </summary>
        private void Niconico_SizeChanged(object? sender, SizeChangedEventArgs? e)
        {
            // Lane count is the number of whole FontSize-high rows that fit; Height 130 and
            // FontSize 24 give 5.
            resRowMax = (int)(Height / My.FontSize);
        }

        //========================================================
        //Frame制御
        //========================================================
        private System.Threading.Timer? frameTimer = null;
        /// <summary>
        /// frameShowOne is set by drags and dock moves and lasts until the next frame tick clears
        /// it. frameShowInfinity holds the border on during the splash fade.
        /// </summary>
        private bool frameShowOne = false;
        private bool frameShowInfinity = false;
        private bool IsFrameShow = false;
        OneRun frameOne = new();

        private void LoadFrame()
        {
            // Polled every 250 ms starting now, and the border starts hidden until the first tick
            // decides.
            frameTimer = new System.Threading.Timer(frameTick, null, 0, 250);
            frameShow(false);
        }

        private void UnLoadFrame()
        {
            if (frameTimer is not null)
            {
                frameTimer.Dispose();
                frameTimer = null;
            }
        }

        private void frameTick(object? state)
        {
            frameOne.Execute(() =>
            {
                this.Dispatch(() =>
                {
                    //マウスポイントの取得
                    System.Drawing.Point p = System.Windows.Forms.Control.MousePosition;
                    // The pointer position comes from Windows Forms as a screen point, so it can
                    // be compared with the window's Left and Top.
                    Point mPoint = new(p.X, p.Y);

                    //ウィンドウの座標を実際の座標へ
                    Point lp = new(this.Left, this.Top);
                    Point rp = new(this.Left + this.Width, this.Top + this.Height);
                    Rect rect = new(lp, rp);

                    //マウスとウィンドウの境界判定部分
                    const double ofs = 40.0;
                    // rect3 grows the window by 40 on each side and rect2 shrinks it by 40; Left
                    // 100 and Width 300 give rect3 X from 60 to 440 and rect2 X from 140 to 360.
                    // The border shows when rect3.InPoint and rect2.OutPoint both hold, or when
                    // either flag is set.
                    Rect rect2 = new(rect.Left + ofs, rect.Top + ofs, rect.Width - ofs * 2, rect.Height - ofs * 2);
                    Rect rect3 = new(rect.Left - ofs, rect.Top - ofs, rect.Width + ofs * 2, rect.Height + ofs * 2);

                    bool isInWindow = rect3.InPoint(mPoint);
                    bool isOutWindow = rect2.OutPoint(mPoint);

                    if ((isInWindow && isOutWindow) || frameShowOne || frameShowInfinity)
                        frameShow(true);
                    else
                        frameShow(false);

                    // Cleared after every tick, so one drag or dock move keeps the border up until
                    // at most the next tick.
                    frameShowOne = false;
                });
            });
        }

        private void frameShow(bool show)
        {
            // IsFrameShow records the last decision. Hiding uses a transparent stroke rather than
            // removing the rectangle.
            IsFrameShow = show;
            if (show)
                rctFrame.Stroke = new SolidColorBrush(Colors.Green);
            else
                rctFrame.Stroke = new SolidColorBrush(Colors.Transparent);
        }

        //========================================================
        //Dock制御
        //========================================================
        IntPtr dockWHND = IntPtr.Zero;
        /// <summary>
        /// dockWHND is the window being followed, and zero means not docked. dockOldRect is the
        /// target's last seen rectangle, and 処理 repositions this window only when that rectangle
        /// changes.
        /// </summary>
        Win32API.RECT dockOldRect = new();
        /// <summary>
        /// Gaps from each side of the target to the matching side of this window, measured inward.
        /// They stay fixed while docked, so the window keeps its place inside the target.
        /// </summary>
        Win32API.RECT 相対 = new();
        System.Threading.Timer? dockTimer = null;
        bool dockIsTop = true;
        OneRun dockOne = new();

        /// <summary>
        /// ドック機能を読み込む
        /// </summary>
        private void LoadDock()
        {
            //ウィンドウの移動・リサイズ後にドック判定する
            this.MouseUp += DockCheck;                                              //MouseUpで無いと取得できない

            //初回のドック判定
            DockCheck(null, null);
        }

        private void UnLoadDock()
        {
            // Stops running the dock check after mouse releases and stops the follow timer.
            this.MouseUp -= DockCheck;  
            if (dockTimer is not null)
            {
                dockTimer.Dispose();
                dockTimer = null;
            }
        }

        /// <summary>
        /// ドックチェック
        /// </summary>
        private void DockCheck(object? sender, MouseEventArgs? e)
        {
            //ドックの起動条件判定
            int top = (int)this.Top - 1;    //上に隙間を作る
            int bottom = (int)(this.Top + this.Height) + 1; //下に隙間を作る
            int left = (int)this.Left - 1;  //左に隙間を作る
            int right = (int)(this.Left + this.Width) + 1;  //右に隙間を作る

            // Each corner is sampled one pixel outside this window so that WindowFromPoint reports
            // what lies beneath the edges. This check runs at load and after every mouse release,
            // so dropping the window over another window docks it there.
            var wLT = Win32API.WindowFromPoint(new Win32API.POINT(left, top));
            var wRT = Win32API.WindowFromPoint(new Win32API.POINT(right, top));
            var wLB = Win32API.WindowFromPoint(new Win32API.POINT(left, bottom));
            var wRB = Win32API.WindowFromPoint(new Win32API.POINT(right, bottom));
            if (wLT == wRT && wRT == wLB && wLB == wRB)
            {//4点が同じウィンドウに覆われている
                //ドッキング開始
                DockStart(wLT);
            }
            else
            {//4点が異なるウィンドウ
                //ドッキング解除
                DockStop();
            }
        }

        /// <summary>
        /// ドック開始
        /// </summary>
        private void DockStart(IntPtr newWHND)
        {
            //handleからRECT取得
            Win32API.RECT rect = new();
            Win32API.GetWindowRect(newWHND, ref rect);

            //現在のウィンドウと相対座標を取る
            相対.top = (int)Top - rect.top;
            // Example: target 0,0 to 1000,800 with this window at Left 100, Top 50, Width 300 and
            // Height 200 gives left 100, top 50, right 600 and bottom 550.
            相対.left = (int)Left - rect.left;
            相対.bottom = rect.bottom - (int)(Top + Height);
            相対.right = rect.right - (int)(Left + Width);

            //相対位置を守る
            dockOldRect = rect;

            // For the same target, only the offsets and baseline are refreshed, so moving the
            // window within its target keeps it docked at the new spot without restarting the
            // timer or showing a message.
            if (newWHND == dockWHND)
                return;
            //新しいウィンドウに移る場合はいったん解除
            DockStop();

            //ドックを開始
            dockWHND = newWHND;

            //ドックタイマーの起動
            if (dockTimer is null)
                dockTimer = new System.Threading.Timer(DockTick, null, 0, 100);

            //メッセージ表示
            PopupMessage("ドッキング開始");
        }

        /// <summary>
        /// ドッギング停止
        /// </summary>
        private void DockStop()
        {
            // Returns early when not docked, so DockStart's switch-over call and every undocked
            // check stay silent.
            if (dockWHND == IntPtr.Zero)
                return;

            dockWHND = IntPtr.Zero;
            // Topmost is turned back on because DockTich_ChangeTopLevel may have cleared it while
            // docked.
            this.Topmost = true;

            //ドックタイマー停止
            if (dockTimer is not null)
            {
                dockTimer.Dispose();
                dockTimer = null;
            }

            //メッセージ表示
            PopupMessage("ドッキング解除");
        }

        /// <summary>
        /// ドックのTick処理
        /// </summary>
        private void DockTick(object? state)
        {
            //何もしてないなら処理しない
            if (dockWHND == IntPtr.Zero)
                return;

            //マウスを掴んでいるなら処理しない
            if (captureType != CaptureType.None)
                return;

            // Skipped while undocked or while a mouse press is active, so following the target
            // never fights the user's own drag.
            dockOne.Execute(DockTick_Dispatch);
        }

        /// <summary>
        /// UIスレッドで処理
        /// </summary>
        private void DockTick_Dispatch()
        {
            this.Dispatch(処理);
        }

        /// <summary>
        /// 実際の処理
        /// </summary>
        private void 処理()
        {
            //handleからRECT再取得
            Win32API.RECT rect = new();
            // A failed lookup is taken as the target window having gone away.
            bool successGet = Win32API.GetWindowRect(dockWHND, ref rect);

            if (!successGet)
            {//ウィンドウが消されたら
             //ドックを解除
                DockStop();

                //メッセージ表示
                PopupMessage("ドッキング対象のウィンドウを見失いました");
                return;
            }

            //一番上のウィンドウにする
            DockTich_ChangeTopLevel();

            //すでにドック対象が移動完了しているなら処理しない
            if (rect.left == dockOldRect.left && rect.top == dockOldRect.top && rect.right == dockOldRect.right && rect.bottom == dockOldRect.bottom)
                return;

            //このウィンドウと対象ウィンドウの位置関係をオフセットで考える
            dockOldRect = rect;
            // The stored gaps are reapplied to the target's new rectangle. If the earlier target
            // moves to 200,100 to 1200,900, then Top becomes 150, Left 300, Width 1000 - 700 = 300
            // and Height 800 - 600 = 200; widening the target widens this window by the same
            // amount.
            Top = (rect.top + 相対.top);
            Left = (rect.left + 相対.left);
            Width = (rect.right - rect.left) - (相対.left + 相対.right);
            Height = (rect.bottom - rect.top) - (相対.top + 相対.bottom);

            //枠線表示
            frameShowOne = true;
        }

        /// <summary>
        /// 一番上のウィンドウにする
        /// </summary>
        private void DockTich_ChangeTopLevel()
        {
            //フォアグラウンドウィンドウ
            IntPtr recently = Win32API.GetForegroundWindow();

            //直近の親ウィンドウ
            var parent = Win32API.GetTopParent(dockWHND);

            // Stays topmost only while the window that GetTopParent returns for the target is in
            // the foreground, so it sits above its target but not above other active windows.
            if (recently == parent)
                this.dockIsTop = Topmost = true;
            else
                this.dockIsTop = Topmost = false;
        }

        //========================================================
        //デバッグ情報表示
        //========================================================
        System.Threading.Timer? debugTimer = null;
        int debugNewRes = 0;
        /// <summary>
        /// Takes lblDebug off the canvas, so text written by DebugTich is not displayed.
        /// </summary>
        private void LoadDebug()
        {
            //顕現予定のレーベルを開放
            canvasMain.Children.Remove(lblDebug);
        }

        /// <summary>
        /// デバッグ終了
        /// </summary>
        private void UnLoadDebug()
        {
            if (debugTimer is not null)
            {
                debugTimer.Dispose();
                debugTimer = null;
            }
        }

        /// <summary>
        /// デバック情報Tick
        /// </summary>
        private void DebugTich(object? state)
        {
            // Shows the queue length, the size of the last accepted batch and the docked window
            // handle.
            this.Dispatch(() =>
            {
                lblDebug.Content = $"QuereSize({resQueue.Count})、NewRes({debugNewRes})、DockWindow({dockWHND})";
            });
        }
    }
}
