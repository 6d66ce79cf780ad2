/*
 * A list control whose code-behind only loads its XAML, plus a one-way converter that turns a
 * bound value into a row highlight brush.
 */
using ObviVex.Framework.Manager;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ObviVex.View.Controls
{
    /// <summary>
    /// TVList.xaml の相互作用ロジック
    /// </summary>
    public partial class TVList : UserControl
    {
        public TVList()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// An int equal to 0, or a string found in SettingManager.History, gets a
    /// SkyBlue-to-transparent gradient at 45 degrees. Every other value, null included, yields
    /// null, so no brush is set.
    /// </summary>
    public class RowColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool hit = false;

            if (value is int iRec)
                hit = iRec == 0;
            else if (value is string sThread)
                hit = SettingManager.History.Contains(sThread);
            else
                hit = false;

            if (hit)
                return new System.Windows.Media.LinearGradientBrush(System.Windows.Media.Colors.SkyBlue, System.Windows.Media.Colors.Transparent, 45);
            else
                return null;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Convert is supported, so any binding that uses this converter must be one-way.
            throw new System.NotSupportedException();
        }
    }
}
