/*
 * Provides the fixed 2ch tab, which has no close button and selects itself during construction.
 * That Selected change reaches TabViewModel's handler, which calls Select and so Refresh. Refresh
 * fetches the list from ChRoot, keeps the entries that match the filter text, moves entries found
 * in history to the front, and shows the result. FilterText is restored from SettingManager and
 * written back to it.
 */
using Bbs;
using Bbs.Ch;
using ObviVex.Framework;
using ObviVex.Framework.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Threading;

namespace ObviVex.Model.ViewModels.Main
{
    public class ChTabViewModel : TabViewModel
    {
        #region フィールド

        private string _filtertext;

        #endregion
        
        #region コンストラクタ

        public ChTabViewModel()
            : base()
        {
            this.Title = "2ch";
            this.Enabled = true;
            this.Selected = true;
            this.ForeColor = new SolidColorBrush(Colors.Black);
            this.CloseVisible = System.Windows.Visibility.Hidden;

            // This is loaded before the subscription below, so the first assignment is not written
            // back to the settings. Later edits are written back, but they only take effect on the
            // next Refresh.
            this.FilterText = SettingManager.ObviVex.Main.ChFilter;
            this.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "FilterText")
                    SettingManager.ObviVex.Main.ChFilter = this.FilterText;
            };
        }

        #endregion
        
        #region メソッド

        public override void Select()
        {
            this.Refresh();
        }

        public override void Refresh()
        {
            this.ThreadPool(_ => 
            {
                try
                {
                    this.Selected = true;
                    this.Title = "2ch(読み込み中)";
                    this.ItemSource = null;

                    var list = ChRoot.GetList(true);

                    //フィルタリング
                    list = this.FilterList(list);

                    //デフォルトソート
                    list = this.DefaultSort(list);

                    this.Title = "2ch";
                    this.ItemSource = list;
                }
                catch (Exception ex)
                {
                    // Any failure in fetching, filtering or sorting ends here with no items and a
                    // failure title.
                    this.Title = "2ch(失敗)";
                    this.ItemSource = null;
                }
            });
        }

        /// <summary>
        /// フィルタに合致するものを抜き出す
        /// </summary>
        /// <param name="items"></param>
        private List<BbsItem> FilterList(List<BbsItem> items)
        {
            var filtertext = this.FilterText;
            if (filtertext.HasNone()) return items;

            // Splits on both the ASCII space and the full-width space. For example, "VIP ニュース"
            // gives two terms, and an item is kept when its Text or Url contains either term,
            // case-sensitively.
            var filters = filtertext.Split(new[] { ' ', '　' }, StringSplitOptions.RemoveEmptyEntries);
            // Input made only of spaces yields no terms and leaves the list unfiltered.
            if (filters.Length == 0) return items;
            Func<string, bool> isFilters = str =>
            {
                foreach (var filter in filters)
                {
                    if (str.Contains(filter))
                        return true;
                }
                return false;
            };

            return items.Where(x => isFilters(x.Text) || isFilters(x.Url)).ToList();
        }

        #endregion
        
        #region プロパティ

        public string FilterText
        {
            get { return this._filtertext; }
            set
            {
                if (this._filtertext == value) return;
                this._filtertext = value;
                this.OnPropertyChanged("FilterText");
            }
        }

        #endregion
    }
}
