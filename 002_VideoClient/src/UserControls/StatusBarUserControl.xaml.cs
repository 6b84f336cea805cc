/*
 * Shows the current date and time in the status bar, refreshed by a System.Timers.Timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using VideoClient.Configs;
using System.Timers;

namespace VideoClient.UserControls
{
    /// <summary>
    /// StatusBarUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class StatusBarUserControl : UserControl
    {
        private Timer nowTimer;
        public StatusBarUserControl()
        {
            InitializeComponent();

            InitializeUserControl();
        }

        private void InitializeUserControl()
        {
            // The first update only comes after the first 5000 ms interval, so until then the text
            // keeps its XAML value.
            nowTimer = new Timer();
            nowTimer.Interval = 5000;
            nowTimer.Elapsed += nowTimer_Elapsed;
            nowTimer.Start();
        }

        private void nowTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the TextBlock is updated through the
            // Dispatcher.
            this.Dispatcher.Invoke(new Action(() =>
            {
                TextBlockNowTime.Text = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm");
            }));
        }
    }
}
