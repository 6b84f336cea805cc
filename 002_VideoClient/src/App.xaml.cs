using System;
using System.Windows;

// log4net reads its settings from VideoClient.exe.config
[assembly: log4net.Config.XmlConfigurator(Watch = false)]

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

        /// <summary>
        /// MainForm is the program's window: closing it ends the app, while closing LoginWindow,
        /// the only WPF window, does not (ShutdownMode is OnExplicitShutdown).
        /// </summary>
        private void App_Startup(object sender, StartupEventArgs e)
        {
            System.Windows.Forms.Integration.WindowsFormsHost.EnableWindowsFormsInterop();
            MainForm mainForm = new MainForm();
            mainForm.FormClosed += (s, args) => Shutdown();
            mainForm.Show();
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
