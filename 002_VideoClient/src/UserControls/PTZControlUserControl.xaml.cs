/*
 * Turns presses on the pan buttons into PTZ commands raised through OnPTZCommand. A press sends
 * the single-step command at once, stores the matching long-press command and enables ptzTimer.
 * The timer then raises that stored command every 500 milliseconds until the mouse-up handler
 * disables it.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using VideoClient.Interop;
using Timer = System.Timers.Timer;

namespace VideoClient.UserControls
{
    /// <summary>
    /// PTZControlUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class PTZControlUserControl
    {
        /// <summary>
        /// Interval in milliseconds between repeated long-press commands. It is copied into the
        /// timer only in Initialize.
        /// </summary>
        private int ptzTimerInterval = 500;
        private Timer ptzTimer;

        InteropConstants.PlayerPTZCommand playerPTZCommand;
        public PTZControlUserControl()
        {
            InitializeComponent();
            Initialize();
        }

        private void Initialize()
        {
            // 初始化ptzTimer，长按时，定时发送命令
            ptzTimer = new Timer();
            ptzTimer.Interval = ptzTimerInterval;
            ptzTimer.Elapsed += new ElapsedEventHandler(ptzTimer_Elapsed);
            // The timer starts disabled, so nothing repeats until a button is pressed.
            ptzTimer.Enabled = false;
        }

        private void NotifyOnPTZCommand(InteropConstants.PlayerPTZCommand ptzCommand)
        {
            if (OnPTZCommand != null)
            {
                OnPTZCommand(ptzCommand);
            }
        }

        public event Action<InteropConstants.PlayerPTZCommand> OnPTZCommand;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread when no synchronizing object
        /// is set, so OnPTZCommand subscribers may be called off the UI thread.
        /// </summary>
        private void ptzTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            NotifyOnPTZCommand(playerPTZCommand);
        }

        private void ButtonPTZControlTop_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NotifyOnPTZCommand(InteropConstants.PlayerPTZCommand.PlayerPTZ_PanUp);

            // The long variant is stored before the timer is enabled, so the first tick, 500 ms
            // after the press, already sends it.
            playerPTZCommand = InteropConstants.PlayerPTZCommand.PlayerPTZ_LongPanUp;
            ptzTimer.Enabled = true;
           
        }

        private void ButtonPTZControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Stops the repeats for whichever direction was held. The stored command stays until
            // the next press replaces it.
            ptzTimer.Enabled = false;
        }

        private void ButtonPTZControlLef_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NotifyOnPTZCommand(InteropConstants.PlayerPTZCommand.PlayerPTZ_PanLeft);
            playerPTZCommand = InteropConstants.PlayerPTZCommand.PlayerPTZ_LongPanLeft;
            ptzTimer.Enabled = true;
        }

        private void ButtonPTZControlRight_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NotifyOnPTZCommand(InteropConstants.PlayerPTZCommand.PlayerPTZ_PanRight);
            playerPTZCommand = InteropConstants.PlayerPTZCommand.PlayerPTZ_LongPanRight;
            ptzTimer.Enabled = true;
        }

        private void ButtonPTZControlDown_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NotifyOnPTZCommand(InteropConstants.PlayerPTZCommand.PlayerPTZ_PanDown);

            playerPTZCommand = InteropConstants.PlayerPTZCommand.PlayerPTZ_LongPanDown;
            ptzTimer.Enabled = true;
        }
    }
}
