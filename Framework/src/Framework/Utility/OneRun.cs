/*
 * Runs an action unless a previous call on the same instance is still running; in that case the
 * call returns at once and the action is dropped, not queued.
 */
using System;

namespace ObviVex.Framework.Utility
{
    /// <summary>
    /// 一度に一つだけ処理するように
    /// </summary>
    public class OneRun
    {
        /// <summary>
        /// 実行中フラグ
        /// </summary>
        bool RunFlg = false;

        /// <summary>
        /// アクションを実行する
        /// </summary>
        /// <param name="action"></param>
        public void Execute(Action action)
        {
            if (RunFlg)
            {
                return;
            }

            RunFlg = true;
            try
            {
                action.Invoke();
            }
            finally
            {
                // The flag is cleared in finally, so an exception from the action does not block
                // later calls.
                RunFlg = false;
            }
        }
    }
}
