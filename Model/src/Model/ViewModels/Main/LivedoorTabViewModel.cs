/*
 * Provides the fixed したらば tab, whose items come from the saved history rather than being fetched.
 * Each Livedoor history entry becomes a BbsItem. Entries with no URL, or whose URL
 * LivedoorUrlParse does not report as enabled, are dropped.
 */
using Bbs;
using Bbs.Livedoor;
using ObviVex.Framework;
using ObviVex.Framework.Manager;
using ObviVex.Framework.Manager.Setting.Object;
using System;
using System.Linq;
using System.Windows.Media;

namespace ObviVex.Model.ViewModels.Main
{
    public class LivedoorTabViewModel : TabViewModel
    {

        #region コンストラクタ

        public LivedoorTabViewModel()
            : base()
        {
            this.Title = "したらば";
            this.Enabled = true;
            this.Selected = false;
            this.ForeColor = new SolidColorBrush(Colors.Black);
            this.CloseVisible = System.Windows.Visibility.Hidden;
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
                    this.ItemSource = null;

                    var history = SettingManager.History.GetLivedoorList();
                    // Select and Where are deferred, so ItemSource receives a query rather than a
                    // list. The mapping and URL parsing run each time the consumer enumerates it,
                    // outside this try block.
                    var list = history.Select(x =>
                    {
                        return new BbsItem()
                        {
                            No = x.No,
                            Text = x.Title, 
                            Url = x.Url
                        };
                    });

                    list = list.Where(x =>
                    {
                        if (x.Url.HasNone()) return false;

                        var urlparse = new LivedoorUrlParse(x.Url, false);

                        //したらばボードかスレッド以外は無視する
                        return urlparse.IsEnabled;
                    });

                    this.ItemSource = list;
                }
                catch (Exception ex)
                {
                    // Only this path changes the title; a successful refresh keeps whatever title
                    // is already set.
                    this.Title = "エラー";
                    this.ItemSource = null;
                }
            });
        }

        #endregion
    }
}
