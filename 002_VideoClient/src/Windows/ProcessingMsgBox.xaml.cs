/*
 * Shows a progress message that callers can update from any thread through SetMessage or through
 * the bindable Msg property. Preview key handlers remember whether Alt is held, and the Alt+F4
 * check depends on that flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VideoClient.Windows
{
    /// <summary>
    /// ProcessingMsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class ProcessingMsgBox : Window
    {
        public ProcessingMsgBox()
        {
            InitializeComponent();
            // The box closes only when the client has started: Alt+F4 is swallowed.
            PreviewKeyDown += OnPreviewKeyDown;
            PreviewKeyUp += OnPreviewKeyUp;
        }
        public void SetMessage(String message)
        {
            // Invoke runs the update on the UI thread and blocks the caller until it finishes, so
            // worker threads may call this.
            this.Dispatcher.Invoke(new Action(() => { this.TextBlockMsg.Text = message; }));
        }

        public static readonly DependencyProperty MsgProperty = DependencyProperty.Register("Msg",
            typeof(string), typeof(ProcessingMsgBox), new UIPropertyMetadata((d, e) =>
            {
                // The change callback copies the new value into the text block, so setting Msg in
                // code or by binding updates the display.
                if (d is ProcessingMsgBox)
                {
                    (d as ProcessingMsgBox).TextBlockMsg.Text = e.NewValue as string;
                }
            }));

        public string Msg
        {
            get { return (string)GetValue(MsgProperty); }
            set { SetValue(MsgProperty, value); }
        }

        /// <summary>
        /// This flag is static, so all instances share one Alt state.
        /// </summary>
        private static bool AltDown = false;
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
            {
                AltDown = true;
            }
            else if ((e.SystemKey == Key.F4) && AltDown)
            {
                e.Handled = true;
            }
        }
        private static void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
            {
                AltDown = false;
            }
        }
    }
}
