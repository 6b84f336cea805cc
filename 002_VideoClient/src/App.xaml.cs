using System;
using System.Windows;

namespace VideoClient
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger("ViewportUserControl");

        public App()
        {
            Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            App.logger.ErrorFormat("app界面退出，异常信息为：{0}", e.Exception.Message);
            TutkFini();
            // Marking it handled stops WPF from shutting the application down after a UI-thread
            // error.
            e.Handled = true;
        }

        /// <summary>
        /// Catches errors from non-UI threads; logging is all it can do, as the process still
        /// terminates.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            App.logger.ErrorFormat("app退出，异常信息为：{0}", e.ExceptionObject);
            TutkFini();
        }

        private void TutkFini()
        {
            try
            {
                VideoClient.Interop.InteropConstants.VideoPlayerTutk_Fini();
            }
            catch (Exception)
            {
            }
        }
    }
}
