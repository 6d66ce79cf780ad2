namespace ObviVex.Model.ViewModels.IView
{
    /// <summary>
    /// 動画表示用ウィンドウビューのインターフェース
    /// </summary>
    public interface INiconicoView
    {
    }
}
