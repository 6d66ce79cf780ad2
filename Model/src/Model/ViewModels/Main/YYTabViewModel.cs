/*
 * Defines a fixed tab titled YY that starts disabled and unselected, hides its close button, and
 * overrides neither Select nor Refresh.
 */
using System.Windows.Media;
using System.Windows;

namespace ObviVex.Model.ViewModels.Main
{
    public class YYTabViewModel : TabViewModel
    {
        #region コンストラクタ

        public YYTabViewModel()
            : base()
        {
            this.Title = "YY";
            this.Enabled = false;
            this.Selected = false;
            this.ForeColor = new SolidColorBrush(Colors.Black);
            this.CloseVisible = Visibility.Hidden;
        }

        #endregion
    }
}
