/*
 * Lets the main view model open a video window or show a message.
 */
namespace ObviVex.Model.ViewModels.IView
{
    /// <summary>
    /// メインウィンドウビューのインターフェース
    /// </summary>
    public interface IMainView
    {
        void ShowNiconico(string url, string title);
        void ShowDialog(string message);
    }
}
