using System;

using System.Media;
using System.Runtime.InteropServices;

namespace ObviVex.Framework
{
    /// <summary>
    /// Win32API
    /// </summary>
    public class Win32API
    {
        /// <summary>
        /// 画面位置
        /// </summary>
        public struct POINT
        {
            /// <summary>
            /// x位置
            /// </summary>
            public int x;
            /// <summary>
            /// y位置
            /// </summary>
            public int y;
            /// <summary>
            /// ポイント構造体初期化
            /// </summary>
            /// <param name="_x"></param>
            /// <param name="_y"></param>
            public POINT(int _x, int _y) { x = _x; y = _y; }

        }
        /// <summary>
        /// 画面位置四角
        /// </summary>
        public struct RECT
        {
            /// <summary>
            /// 左
            /// </summary>
            public int left;
            /// <summary>
            /// 上
            /// </summary>
            public int top;
            /// <summary>
            /// 右
            /// </summary>
            public int right;
            /// <summary>
            /// 下
            /// </summary>
            public int bottom;
        }
        /// <summary>
        /// 位置からウィンドウハンドルを得る
        /// </summary>
        /// <param name="Point"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint(Win32API.POINT Point);

        /// <summary>
        /// 指定ウィンドウの大きさを取得する
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="lpRect"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

        /// <summary>
        /// 最前面ウィンドウの取得
        /// </summary>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// 親のウィンドウハンドルを取る
        /// </summary>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr hWnd);

        /// <summary>
        /// 一番上の親を得る
        /// </summary>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        public static IntPtr GetTopParent(IntPtr hWnd)
        {
            IntPtr hParent = IntPtr.Zero;
            while (true)
            {
                hParent = GetParent(hWnd);
                if (hParent == IntPtr.Zero)
                {
                    break;
                }
                hWnd = hParent;
            }
            return hWnd;
        }
        /// <summary>
        /// アクティブウィンドウを指示したウィンドウにする
        /// </summary>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetActiveWindow(IntPtr hWnd);
    }


}
