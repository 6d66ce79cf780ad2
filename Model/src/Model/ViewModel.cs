using System;
using System.ComponentModel;
using System.Diagnostics;

namespace ObviVex.Model
{
    /// <summary>
    /// ViewModel基底クラス
    /// プロパティ変更通知先のベースクラスとしてINotifyPropertyChangedインタフェースを実装しています。
    /// </summary>
    public class ViewModel : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged メンバ

        /// <summary>
        /// プロパティ変更を通知します
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// 存在しないプロパティ名の指定でエラーとする場合はtrue
        /// </summary>
        protected virtual bool 
            ThrowOnInvalidPropertyName
            { get; private set; }

        /// <summary>
        /// プロパティの変更イベントを発行する。
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // thread-safety
            PropertyChangedEventHandler handler = PropertyChanged;
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            if (handler != null)
            {
                // Event args are allocated only when there is at least one subscriber.
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        /// <summary>
        /// プロパティの存在チェック
        /// </summary>
        /// <param name="propertyName"></param>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                // Because of the Conditional attribute, calls to this method are compiled only
                // into DEBUG builds.
                string msg = "Invalid property name: " + propertyName;
                // An unknown name throws only when ThrowOnInvalidPropertyName is true.
                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
            }
        }
    }
}
