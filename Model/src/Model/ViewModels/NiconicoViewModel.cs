/*
 * Holds the bindable geometry of the video window and the Loaded, Closed and SizeChanged events
 * that it raises on request. It keeps the INiconicoView it was created with but calls nothing on
 * it. No handler is attached to its events here, so what happens on load, close or resize depends
 * entirely on outside subscribers.
 */
using System;
using ObviVex.Model.ViewModels.IView;

namespace ObviVex.Model.ViewModels
{
    /// <summary>
    /// 動画表示用ウィンドウビューモデル
    /// </summary>
    public class NiconicoViewModel : ViewModel
    {
        #region フィールド

        //プロパティ
        private double _top;
        private double _left;
        private double _width;
        private double _height;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 動画表示用ウィンドウビューのインターフェース
        /// </summary>
        /// <param name="view"></param>
        public NiconicoViewModel(INiconicoView view)
        {
            // Stored for the object's lifetime; the interface has no members to call.
            this.View = view;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// ビュー
        /// </summary>
        private INiconicoView View { get; set; }

        /// <summary>
        /// [プロパティ]位置
        /// </summary>
        public double Top
        {
            get { return this._top; }
            set
            {
                // Under double equality NaN never equals itself, so assigning NaN always raises a
                // change; any other repeated value is skipped.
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

        #endregion

        #region イベント

        /// <summary>
        /// 読み込み完了イベント
        /// </summary>
        private EventHandler _loaded;
        /// <summary>
        /// The events use a private delegate with explicit add and remove so that the public On
        /// methods can raise them from outside.
        /// </summary>
        public event EventHandler Loaded
        {
            add { this._loaded += value; }
            remove { this._loaded -= value; }
        }
        public void OnLoaded(object sender, EventArgs e)
        {
            // Does nothing without handlers. The sender and arguments pass through unchanged, so
            // handlers see whatever the caller passes, not necessarily this view model.
            if (this._loaded != null)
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
        /// This only notifies handlers; unlike in MainViewModel, closing does not shut the
        /// application down.
        /// </summary>
        public void OnClosed(object sender, EventArgs e)
        {
            if (this._closed != null)
                this._closed(sender, e);
        }

        /// <summary>
        /// サイズが変わった時
        /// </summary>
        private EventHandler _sizechanged;
        public event EventHandler SizeChanged
        {
            add { this._sizechanged += value; }
            remove { this._sizechanged -= value; }
        }
        /// <summary>
        /// Raising SizeChanged does not update Width or Height; those change only through their
        /// setters.
        /// </summary>
        public void OnSizeChanged(object sender, EventArgs e)
        {
            if (this._sizechanged != null)
                this._sizechanged(sender, e);
        }

        #endregion
    }
}
