/*
 * Shows a four-box PIN prompt for one camera in a viewport and checks the PIN through the data
 * accessor. Init must be called first with the viewport and camera, because closing and verifying
 * both use them. Each box's PasswordChanged handler keeps one character and moves focus forward,
 * or moves it back when the box is emptied. Filling the fourth box joins the four characters and
 * verifies them. Success stores the result on the viewport and raises PasswordOK, the close button
 * marks the viewport closed and raises PasswordClose, and three failures disable input until Init
 * runs again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VideoClient.ViewModels;
using VideoClient.UserControls.Viewport;
using VideoClient.DataAccess;
using VideoClient.DataAccess.QuabeTix.DataModel;

namespace VideoClient.UserControls
{
    /// <summary>
    /// PasswordVerificationUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class PasswordVerificationUserControl : UserControl
    {
        #region 域
        /// <summary>
        /// Counts failed checks since the last Init; the third failure disables the boxes.
        /// </summary>
        private int errorCount = 0;
        /// <summary>
        /// Title height set back on the viewport when the prompt ends, whether by success or by
        /// closing.
        /// </summary>
        private int titleHeight = 30;

        private ViewportUserControl viewport;
        private IPCameraViewModel ipCamera;

        public event Action<ViewportUserControl, IPCameraViewModel> PasswordOK;
        public event Action<ViewportUserControl, IPCameraViewModel> PasswordClose;
        public event Action<object> MouseLeftClick;
        #endregion


        #region 构造函数
        public PasswordVerificationUserControl()
        {
            InitializeComponent();
            this.Initialize();
        }

        #endregion


        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialize()
        {
            this.TextBoxFirst.Focus();
        }



        private void InitControls()
        {
            this.TextBoxFirst.Password = string.Empty;
            this.TextBoxSecond.Password = string.Empty;
            this.TextBoxThird.Password = string.Empty;
            this.TextBoxFourth.Password = string.Empty;

            this.TextBoxFirst.Focus();

            this.TextBlockWarning.Text = string.Empty;
        }

        private void SetTextBoxEnabled(bool isEnabled)
        {
            this.TextBoxFirst.IsEnabled = isEnabled;
            this.TextBoxSecond.IsEnabled = isEnabled;
            this.TextBoxThird.IsEnabled = isEnabled;
            this.TextBoxFourth.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Keeps only the character at index 1, so a box holding "ab" ends up as "b". Setting
        /// Password raises PasswordChanged again, and that call then finds a single character and
        /// leaves it unchanged.
        /// </summary>
        private void KeepOneCharacter(PasswordBox textBox)
        {
            if (textBox.Password.Length > 1)
            {
                textBox.Password = textBox.Password.Substring(1, 1);
            }
        }


        private void NotifyPasswordOK()
        {
            if (this.PasswordOK != null)
            {
                this.PasswordOK(this.viewport, this.ipCamera);
            }
        }

        private void NotifyPasswordClose()
        {
            if (this.PasswordClose != null)
            {
                this.PasswordClose(this.viewport, this.ipCamera);
            }
        }
        #endregion

        #region 外部接口
        /// <summary>
        /// Resets the error count, clears the boxes and the warning, and re-enables input, so the
        /// same control can be reused for another camera.
        /// </summary>
        public void Init(ViewportUserControl selectedViewport, IPCameraViewModel selected)
        {
            this.viewport = selectedViewport;
            this.ipCamera = selected;

            this.TextBlockVideoName.Text = this.ipCamera.Name;

            this.errorCount = 0;
            this.InitControls();
            this.SetTextBoxEnabled(true);
        }
        #endregion

        #region 控件事件

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // The viewport is marked closed and loses its data source before listeners are
            // notified.
            this.viewport.Status = ViewportStatusEnum.Closed;
            this.viewport.DataSource = null;

            this.viewport.SetTitleHeight(this.titleHeight);
            this.NotifyPasswordClose();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.MouseLeftClick != null)
            {
                this.MouseLeftClick(this);
            }
        }




        private void TextBoxFirst_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.TextBoxFirst.Password))
            {
                this.KeepOneCharacter(this.TextBoxFirst);
                this.TextBoxSecond.Focus();
            }
        }

        private void TextBoxSecond_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // An emptied box, as after a backspace, sends focus back to the previous box.
            if (string.IsNullOrEmpty(this.TextBoxSecond.Password))
            {
                this.TextBoxFirst.Focus();
            }
            else
            {
                this.KeepOneCharacter(this.TextBoxSecond);
                this.TextBoxThird.Focus();
            }
        }

        private void TextBoxThird_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.TextBoxThird.Password))
            {
                this.TextBoxSecond.Focus();
            }
            else
            {
                this.KeepOneCharacter(this.TextBoxThird);
                this.TextBoxFourth.Focus();
            }
        }

        private void TextBoxFourth_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.TextBoxFourth.Password))
            {
                this.TextBoxThird.Focus();
            }
            else
            {
                if (this.TextBoxFourth.Password.Length > 1)
                {
                    // Setting Password inside this handler would raise it again, so the nested
                    // call would verify the same entry and the outer call would verify it once
                    // more, counting a failure or raising PasswordOK twice. Detaching the handler
                    // around the trim prevents that.
                    this.TextBoxFourth.PasswordChanged -= TextBoxFourth_PasswordChanged;
                    this.KeepOneCharacter(this.TextBoxFourth);
                    this.TextBoxFourth.PasswordChanged += TextBoxFourth_PasswordChanged;
                }
                // The PIN is the four single characters in box order.
                string pwd = this.TextBoxFirst.Password + this.TextBoxSecond.Password + this.TextBoxThird.Password + this.TextBoxFourth.Password;

                ConnectionPassword password = AppContext.Context.DataAccessor.GetConnectionPassword(this.ipCamera.ID, pwd);

                // Both a null result and a Faild status count as a wrong PIN.
                if (password == null || password.Ret == PasswordRequestStatus.Faild)
                {
                    errorCount++;
                    // The first and second failures only show a warning; the third disables all
                    // four boxes.
                    if (errorCount < 3)
                    {
                        this.TextBlockWarning.Text = "密码错误请重试。";
                    }
                    else
                    {
                        this.SetTextBoxEnabled(false);
                        this.TextBlockWarning.Text = "3次录入密码错误，请稍后重试。";
                    }
                }
                else
                {
                    // The verified password and the PIN are stored on the viewport before
                    // PasswordOK is raised, so handlers can read them.
                    this.viewport.Password = password;
                    this.viewport.PinCode = pwd;
                    this.viewport.SetTitleHeight(this.titleHeight);
                    this.NotifyPasswordOK();
                }
            }
        }

        #endregion

        private void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.MouseLeftClick != null)
            {
                this.MouseLeftClick(this);
            }
        }

    }
}
