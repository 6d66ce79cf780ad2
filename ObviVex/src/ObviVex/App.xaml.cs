/*
 * Starts the managers in a fixed order and shows the main window, then quits them in a different
 * order on exit. A startup failure shows its message and shuts down; unhandled dispatcher
 * exceptions are shown and the app keeps running.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using ObviVex.Framework.Manager;
using ObviVex.View;

namespace ObviVex;

public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        // 未処理例外の処理を割り当てます。
        Current.DispatcherUnhandledException += 未処理例外;

        // An exception from any start or window creation skips every later step.
        try
        {
            SettingManager.Start();
            BbsManager.Start();
            LiveManager.Start();
            NetManager.Start();
            KakikoManager.Start();

            // View生成と表示
            MainView view = MainView.Create();
            view.Show();

        }
        catch (Exception ex)
        {
            // 起動できなかったことを伝えて終わる
            MessageBox.Show(ex.Message);
            Shutdown();
        }
    }

    protected override void OnExit(ExitEventArgs e)
    {
        base.OnExit(e);
        // Exceptions are swallowed, so a failing Quit silently skips the managers after it.
        try
        {
            KakikoManager.Quit();
            BbsManager.Quit();
            LiveManager.Quit();
            NetManager.Quit();
            SettingManager.Quit();
        }
        catch (Exception)
        {
        }
    }
    
    /// <summary>
    /// 未処理例外の処理をします。
    /// </summary>
    private void 未処理例外(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        // Setting Handled keeps WPF from terminating the application after the message box.
        e.Handled = true;
        string message = "【メッセージ】\n{0}\n【スタック】\n{1}\n";
        message = string.Format(message, e.Exception.Message, e.Exception.StackTrace);
        MessageBox.Show(message);
    }
}
