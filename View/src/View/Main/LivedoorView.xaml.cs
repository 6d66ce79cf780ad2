/*
 * A list's code-behind opens a clicked entry through the owning tab's MainViewModel, using the Tag
 * as the address.
 */
using System.Windows;
using System.Windows.Controls;
using ObviVex.Model.ViewModels.Main;
using ObviVex.Model.ViewModels;

namespace ObviVex.View.Main
{
	public partial class LivedoorView : UserControl
	{
		public LivedoorView()
		{
			this.InitializeComponent();
		}

		private void Show_Click(object sender, RoutedEventArgs e)
		{
			TabViewModel tabVM = (DataContext as TabViewModel);
			MainViewModel mainVM = tabVM.TopViewModel;
			Control control = (sender as Control);
			// The ToolTip text serves as the title; a tooltip that is not a string gives null.
			mainVM.UrlOpen(control.Tag as string, control.ToolTip as string);
		}
	}
}
