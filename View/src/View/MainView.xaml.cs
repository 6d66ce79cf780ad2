/*
 * The main window can be built only through Create, which makes a MainViewModel with the window as
 * its IMainView, connects Loaded and Closed to it and sets it as the DataContext.
 */
using System.Windows;
using ObviVex.Framework;
using ObviVex.Model.ViewModels;

namespace ObviVex.View
{
	public partial class MainView : Window, Model.ViewModels.IView.IMainView
	{
		private MainView()
		{
			this.InitializeComponent();
			// With manual sizing, the window keeps its set size instead of fitting its content.
			this.SizeToContent = SizeToContent.Manual;
		}

		public static MainView Create()
		{
			MainView mainView = new MainView();
			MainViewModel viewModel = new MainViewModel(mainView);

			mainView.Loaded += viewModel.OnLoaded;
			mainView.Closed += viewModel.OnClosed;

			mainView.DataContext = viewModel;

			return mainView;
		}

		public void ShowNiconico(string url, string title)
		{
			this.Dispatch(() =>
			{
				Niconico niconico = Niconico.Create(this, title, url);
				niconico.Show();
			});
		}

		public void ShowDialog(string message)
		{
			this.Dispatch(() =>
			{
				MessageBox.Show(this, message);
			});
		}
	}
}
