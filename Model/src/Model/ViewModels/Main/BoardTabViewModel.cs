/*
 * Represents a closable tab that shows one board's item list. MainViewModel passes it a URL
 * through Refresh(url), which stores the URL in Url. Then, through ThreadPool, it loads the
 * board's info and list via BbsManager, adds the board to the history, and publishes the title and
 * items. A failure at any of these steps ends with the error title and no items.
 */
using Bbs;
using ObviVex.Framework;
using ObviVex.Framework.Manager;
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace ObviVex.Model.ViewModels.Main
{
    public class BoardTabViewModel : TabViewModel
    {

        #region プロパティ

        private string _url;
        public string Url
        {
            get { return this._url; }
            set
            {
                if (this._url == value) return;
                this._url = value;
                this.OnPropertyChanged("Url");
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// The close button keeps the default Visibility value, Visible, unlike the fixed tabs.
        /// </summary>
        public BoardTabViewModel() : base()
        {
            this.Title = "(なし)";
            this.Enabled = true;
            this.Selected = false;
            this.ForeColor = new SolidColorBrush(Colors.Blue);
        }

        #endregion

        #region メソッド

        public override void Select()
        {
        }

        public override void Refresh()
        {
            // Reloads the stored URL, and does nothing when _url has no value yet.
            if (_url.HasValue())
                Refresh(this.Url);
        }

        public override void Refresh(string url)
        {
            if (url.HasNone()) return;

            this.Url = url;

            url = null;
            this.ThreadPool(_ =>
            {
                try
                {
                    this.Selected = true;
                    this.Title = "読み込み中";
                    this.ItemSource = null;

                    // A null result is turned into an exception so the catch below shows the error
                    // title.
                    var bbs = BbsManager.Create(this.Url);
                    if (bbs == null) throw new Exception();

                    var info = bbs.GetInfo();
                    var list = bbs.GetList();

                    // Records the board in history, passing a time seven days ahead.
                    SettingManager.History.Add(info.Url, info.Title, DateTime.Now.AddDays(7));

                    this.Title = info.Title;
                    this.ItemSource = list;
                }
                catch (Exception ex)
                {
                    this.Title = "エラー";
                    this.ItemSource = null;
                }
            });
        }
        
        #endregion
    }
}
