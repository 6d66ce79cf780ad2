namespace ObviVex.Framework
{
    /// <summary>
    /// 標準的なモジュールインターフェイス
    /// </summary>
    public interface IModule
    {
        /// <summary>
        /// 起きて初期化をしたり読み込んだりするとき
        /// </summary>
        void Load();
        /// <summary>
        /// 消えて終わったり記録したりするとき
        /// </summary>
        void Unload();
    }
}
