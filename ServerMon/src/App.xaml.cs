/*
 * Lets only one copy of the monitor run: startup claims a named system mutex, and a second copy
 * that cannot get it shows a notice and shuts down before the normal startup runs.
 */
using System.Windows;

using System.Threading;

namespace ServerMon
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Static, so the mutex created in OnStartup stays referenced, and held, for the whole life
        /// of the first instance.
        /// </summary>
        private static Mutex mutex;

        protected override void OnStartup(StartupEventArgs e)
        {
            mutex = new Mutex(true, "OnlyRun_SEVERMON");
            if (mutex.WaitOne(0, false))
            {
                base.OnStartup(e);
                DispatcherUnhandledException += App_DispatcherUnhandledException;
            }
            else
            {
                MessageBox.Show("程序的另一个副本已经在运行！", "提示");
                this.Shutdown();
            }
        }
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
        }
    }
}
