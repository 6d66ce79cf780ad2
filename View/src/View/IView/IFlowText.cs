namespace ObviVex.View.IView
{
    /// <summary>
    /// 流れるテキストのインターフェース
    /// </summary>
    public interface IFlowText
    {
    }
}
