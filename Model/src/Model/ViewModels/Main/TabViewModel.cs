/*
 * Base for the main window's tabs: it holds the bindable title, enabled and selected flags, item
 * list, text colour and close-button visibility. Each setter raises PropertyChanged only when the
 * value actually changes. Becoming selected triggers Select through a PropertyChanged handler,
 * which subclasses use to load data. Tabs that load content override Refresh, and the close
 * command removes the tab from its owning MainViewModel's TabItems.
 */
using System;
using Bbs;
using ObviVex.Framework;
using ObviVex.Framework.Manager;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using System.Threading;

namespace ObviVex.Model.ViewModels.Main
{
    public class TabViewModel : ViewModel
    {
        #region フィールド

        //プロパティ
        private MainViewModel _topviewmodel;
        private string _title;
        private bool _enabled;
        private bool _selected;
        private object _itemsource;
        private Brush _forecolor;
        /// <summary>
        /// The default is Visibility.Visible, so a tab shows its close button unless a subclass
        /// hides it.
        /// </summary>
        private Visibility _closevisible;
        
        //コマンド
        private ICommand _closecommand;

        #endregion

        #region コンストラクタ

        public TabViewModel()
        {
            //Selected通知と共に、Selectを呼ぶ
            this.PropertyChanged += (s, e) =>
            {
                // Every property change queues this check through ThreadPool, but only a change of
                // Selected to true calls Select. Setting Selected to true when it already is
                // raises nothing, so Select runs once per transition.
                this.ThreadPool(_ =>
                {
                    if (e.PropertyName == "Selected" && this.Selected) 
                        this.Select();
                });
            };
        }

        #endregion
        
        #region メソッド

        /// <summary>
        /// 対象のURLを更新する
        /// </summary>
        /// <param name="url"></param>
        public virtual void Refresh(string url)
        {
            // Tabs that can be reloaded override these methods; calling them on a tab that
            // doesn't, such as YYTabViewModel, throws.
            throw new Exception();
        }

        /// <summary>
        /// 対象のURLを更新する
        /// </summary>
        public virtual void Refresh()
        {
            throw new Exception();
        }

        public virtual void Select() { }
        
        /// <summary>
        /// 閉じるコマンドが実行出来るか判定
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected virtual bool CanExcuteCloseCommand(object param)
        {
            // Closing is always allowed for any tab whose close button is shown.
            return true;
        }

        /// <summary>
        /// 閉じるコマンドを実行する
        /// </summary>
        /// <param name="param"></param>
        protected virtual void ExcuteCloseCommand(object param)
        {
            // Needs TopViewModel to be set; MainViewModel assigns it on every tab it creates.
            this.TopViewModel.TabItems.Remove(this);
        }

        /// <summary>
        /// 最近開いている順にソートする
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        protected List<BbsItem> DefaultSort(List<BbsItem> items)
        {
            // OrderBy is stable, so items found in history move to the front while each group
            // keeps its original order. For example, [A, B, C] with only B in history gives [B, A,
            // C].
            return items.OrderBy(x => SettingManager.History.Contains(x.Url) ? 0 : 1).ToList();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// トップビューモデル
        /// </summary>
        public MainViewModel TopViewModel
        {
            get { return this._topviewmodel; }
            set
            {
                if (this._topviewmodel == value) return;
                this._topviewmodel = value;
                this.OnPropertyChanged("TopViewModel");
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
        /// [プロパティ]有効かどうか
        /// </summary>
        public bool Enabled
        {
            get { return this._enabled; }
            set
            {
                if (this._enabled == value) return;
                this._enabled = value;
                this.OnPropertyChanged("Enabled");
            }
        }
        /// <summary>
        /// [プロパティ]選択中かどうか
        /// </summary>
        public bool Selected
        {
            get { return this._selected; }
            set
            {
                if (this._selected == value) return;
                this._selected = value;
                this.OnPropertyChanged("Selected");
            }
        }
        /// <summary>
        /// [プロパティ]アイテム
        /// </summary>
        public object ItemSource
        {
            get { return this._itemsource; }
            set
            {
                // The comparison is by reference, so assigning a new list with the same items
                // still raises a change.
                if (this._itemsource == value) return;
                this._itemsource = value;
                this.OnPropertyChanged("ItemSource");
            }
        }
        /// <summary>
        /// [プロパティ]文字色
        /// </summary>
        public Brush ForeColor
        {
            get { return this._forecolor; }
            set
            {
                if (this._forecolor == value) return;
                this._forecolor = value;
                this.OnPropertyChanged("ForeColor");
            }
        }
        /// <summary>
        /// [プロパティ]閉じるボタンの表示状態
        /// </summary>
        public Visibility CloseVisible
        {
            get { return this._closevisible; }
            set
            {
                if (this._closevisible == value) return;
                this._closevisible = value;
                this.OnPropertyChanged("CloseVisible");
            }
        }

        #endregion

        #region コマンド

        /// <summary>
        /// [コマンド]閉じる
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // Created on first access and cached, so bindings always get the same command
                // instance.
                if (this._closecommand == null)
                {
                    this._closecommand = new RelayCommand(
                        ExcuteCloseCommand,
                        CanExcuteCloseCommand);
                }
                return this._closecommand;
            }
        }

        #endregion
    }
}
