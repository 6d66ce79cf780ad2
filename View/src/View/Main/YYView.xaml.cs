/*
 * Code-behind for YYView, which only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using ObviVex.Model.ViewModels.Main;
using ObviVex.Model.ViewModels;

namespace ObviVex.View.Main
{
	public partial class YYView : UserControl
	{
		public YYView()
		{
			this.InitializeComponent();
		}
	}
}
