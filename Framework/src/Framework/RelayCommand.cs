using System;

using System.Windows.Input;

namespace ObviVex.Framework
{
    /// <summary>
    /// ICommandでプログラム処理をしたいやつを簡単にアクセスできるやつ。
    /// 
    /// まだあんまり使ってない
    /// </summary>
    public class RelayCommand : ICommand
    {
        /// <summary>
        /// 対象アクション
        /// </summary>
        private readonly Action<object> _execute;

        /// <summary>
        /// 実行可能アクション
        /// </summary>
        private readonly Predicate<object> _canExecute;

        /// <summary>
        /// コンストラクタno2
        /// </summary>
        /// <param name="execute"></param>
        public RelayCommand(Action<object> execute) : this(execute, null)
        { }

        /// <summary>
        /// コンストラクタno1
        /// </summary>
        /// <param name="execute"></param>
        /// <param name="canExecute"></param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A null execute is rejected here so Execute can call it without a check.
            if (execute == null)
                throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// The debugger steps over this method, which WPF calls on every requery.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        /// <summary>
        /// 実行可能か確認
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled.
            return _canExecute == null ? true : _canExecute(parameter);
        }
        /// <summary>
        /// CommandManager
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers go to CommandManager.RequerySuggested, so WPF re-asks CanExecute on input
            // changes; it holds handlers weakly, so subscribers must keep their own reference.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// 実行
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            // CanExecute is not checked again here; a direct call always runs the action.
            _execute(parameter);
        }
    }
}
