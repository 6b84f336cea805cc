/*
 * A WPF control that cycles a set of images as a frame animation. Start reads an XML config from
 * the resource URI in FrameResource, turns each readable image into a FrameViewModel and binds the
 * list to ListBoxFrameList. The item at the end of the list is given a 100 ms opacity animation.
 * Each Completed event moves that item to the front, hides it and animates the new last item, so
 * the frames keep rotating. Stop unhooks the animation and empties the list, and Loaded calls
 * Start when AutoStart is true outside the designer. Status guards against starting or stopping
 * twice.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using VideoClient.Utils;

using JalmeBex.Utility.Misc;

#endregion Using Directives

namespace VideoClient.UserControls
{
    /// <summary>
    /// 相片轮播
    /// </summary>
    public partial class FrameAnimationUserControl : UserControl
    {
        #region 私有变量

        /// <summary>
        /// Used by ReadFrameAnimation to record config read or parse failures.
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger("FrameAnimationUserControl");
        /// <summary>
        /// 帧切换的时间间隔
        /// </summary>
        private const int FrameInterval = 100;
        /// <summary>
        /// The same instance is reused for every frame, so the one Completed subscription made in
        /// Start drives the whole cycle. Stop sets it to null.
        /// </summary>
        private DoubleAnimationUsingKeyFrames doubleAnimationFrames;
        /// <summary>
        /// The item at the end is the one on show; the rotation in DoubleAnimationFrames_Completed
        /// reorders the items in place.
        /// </summary>
        private ObservableCollection<FrameViewModel> frameList;
        /// <summary>
        /// Set once in Start to Count - 1 and then left alone, so it always points at the last
        /// slot. With no frames loaded it is -1.
        /// </summary>
        private int frameIndex;

        #endregion 私有变量

        #region ItemSource

        /// <summary>
        /// A resource URI string that ReadFrameAnimation passes to Application.GetResourceStream.
        /// When it is null or empty, Start loads nothing.
        /// </summary>
        public static readonly DependencyProperty FrameResourceProperty =
            DependencyProperty.Register("FrameResource", typeof(string), typeof(FrameAnimationUserControl));

        public string FrameResource
        {
            get { return GetValue(FrameResourceProperty) as string; }
            set { SetValue(FrameResourceProperty, value); }
        }

        #endregion ItemSource

        #region 公共属性

        private bool autoStart = true;

        /// <summary>
        /// 是否自动启动动画
        /// </summary>
        public bool AutoStart
        {
            get { return autoStart; }
            set { autoStart = value; }
        }

        private AnimationStatusEnum status = AnimationStatusEnum.Stopped;

        /// <summary>
        /// 当前动画状态
        /// </summary>
        public AnimationStatusEnum Status
        {
            get { return status; }
        }

        #endregion 公共属性

        #region 构造函数

        public FrameAnimationUserControl()
        {
            InitializeComponent();
            InitializeUserControl();
        }

        #endregion 构造函数

        #region 初始化操作

        private void InitializeUserControl()
        {
            frameList = new ObservableCollection<FrameViewModel>();
        }

        #endregion 初始化操作

        #region 私有方法

        /// <summary>
        /// 显示下一帧
        /// </summary>
        private void DisplayNextFrame()
        {
            // ContainerFromIndex returns null when no container exists, for example when the list
            // is empty and the index is -1. In that case no animation begins and no Completed
            // event follows, so the cycle never starts.
            ListBoxItem listBoxItem = ListBoxFrameList.ItemContainerGenerator.ContainerFromIndex(frameIndex) as ListBoxItem;
            if (listBoxItem != null)
            {
                //注意：要使用上一次赋值的对象，否则拿不到动画事件
                listBoxItem.BeginAnimation(ListBoxItem.OpacityProperty, doubleAnimationFrames);
            }
        }
        #endregion 私有方法

        /// <summary>
        /// 读取帧动画信息
        /// 忽略错误信息
        /// </summary>
        /// <param name="frameListUri"></param>
        /// <returns></returns>
        private FrameAnimation.FrameAnimationCfg ReadFrameAnimation(string frameListUri)
        {
            // This call is outside the try block, so an exception thrown while getting the
            // resource reaches the caller instead of being logged.
            System.Windows.Resources.StreamResourceInfo streamResourceInfo =
                Application.GetResourceStream(new Uri(frameListUri));

            StreamReader reader = null;
            try
            {
                reader = new StreamReader(streamResourceInfo.Stream);
                // The whole stream is read as text and parsed in one step. Any exception is
                // logged, and the method then falls through to return null.
                return XmlHelper.Parse<FrameAnimation.FrameAnimationCfg>(reader.ReadToEnd());
            }
            catch (Exception ex)
            {
                logger.Error("读取帧动画信息异常", ex);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }


                // The resource stream is closed explicitly, as well as through the reader.
                streamResourceInfo.Stream.Close();
                streamResourceInfo.Stream.Dispose();
            }

            return null;
        }

        #region 公共方法

        /// <summary>
        /// 开始动画
        /// </summary>
        public void Start()
        {
            // The message is cleared on every call, even when the animation is already running.
            TextBlockMsg.Text = string.Empty;

            if (status == AnimationStatusEnum.Started) return;

            // Status is set before loading. If the config cannot be read, the method returns early
            // and the status goes back to Stopped, so Stop does nothing and Start tries again.
            status = AnimationStatusEnum.Started;

            // With no resource set, the status stays Started with an empty list and nothing is
            // shown.
            if (!string.IsNullOrEmpty(FrameResource))
            {
                FrameAnimation.FrameAnimationCfg frameAnimation = ReadFrameAnimation(FrameResource);
                if (frameAnimation == null)
                {
                    status = AnimationStatusEnum.Stopped;
                    return;
                }

                foreach (var frame in frameAnimation.FrameList)
                {
                    BitmapImage bitmapImage;
                    // Frames whose image cannot be created are skipped without notice. StretchMode
                    // is a numeric value cast straight to the Stretch enum.
                    if (ClientUtils.TryCreateBitmapSource(frame.ImageUri, out bitmapImage, 0, 0))
                    {
                        FrameViewModel frameViewModel = new FrameViewModel()
                        {
                            BitmapImage = bitmapImage,
                            StretchMode = (Stretch)frame.StretchMode
                        };
                        // Stop clears the list, so restarting after Stop does not duplicate
                        // frames.
                        frameList.Add(frameViewModel);
                    }
                }
            }
            ListBoxFrameList.ItemsSource = frameList;

            // For example, 5 frames give index 4, so the fifth item is animated first.
            frameIndex = frameList.Count - 1;

            // Both key frames hold opacity at 1, so the animation changes nothing visible. It acts
            // as a 100 ms timer whose Completed event advances to the next frame.
            doubleAnimationFrames = new DoubleAnimationUsingKeyFrames();
            doubleAnimationFrames.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0))));
            doubleAnimationFrames.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(FrameInterval))));
            // One subscription is made per Start, and Stop removes it. The newly created delegate
            // in Stop still matches, because delegates compare equal by target and method.
            doubleAnimationFrames.Completed += new EventHandler(DoubleAnimationFrames_Completed);

            DisplayNextFrame();
        }

        /// <summary>
        /// 停止动画
        /// </summary>
        public void Stop()
        {
            TextBlockMsg.Text = string.Empty;

            if (status == AnimationStatusEnum.Stopped) return;

            status = AnimationStatusEnum.Stopped;

            // Unhooking the handler stops the rotation; nulling the field lets the next Start
            // build a fresh timeline.
            doubleAnimationFrames.Completed -= new EventHandler(DoubleAnimationFrames_Completed);
            doubleAnimationFrames = null;
            ListBoxFrameList.ItemsSource = null;
            // The list is emptied so the next Start rebuilds it from the config.
            frameList.Clear();
        }

        public void SetShowMessage(string msg)
        {
            // The message stays until the next Start or Stop clears it.
            TextBlockMsg.Text = msg;
        }

        #endregion

        #region 事件处理

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // 设计模式下不执行
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            // With AutoStart false, the host must call Start itself.
            if (!autoStart) return;
            Start();
        }

        /// <summary>
        /// 动画结束后，重新调整资源次序
        /// </summary>
        private void DoubleAnimationFrames_Completed(object sender, EventArgs e)
        {
            // This is the item just shown. With [A, B, C] and index 2, C moves to the front,
            // giving [C, A, B], and B is animated next; the next step gives [B, C, A] and shows A.
            FrameViewModel item = frameList[frameIndex];
            frameList.Remove(item);
            frameList.Insert(0, item);
            // The container is looked up after the move, because moving the item can give it a
            // different container. Opacity 0 hides the frame just shown.
            ListBoxItem listBoxItem = ListBoxFrameList.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
            if (listBoxItem != null)
            {
                listBoxItem.Opacity = 0.0;
            }

            DisplayNextFrame();
        }
        #endregion

        #region ViewModel
        /// <summary>
        /// 用于显示在界面上
        /// </summary>
        class FrameViewModel : ViewModels.ViewModelBase
        {

            #region BitMapImage

            /// <summary>
            /// These are plain properties without change notification. They are set once when the
            /// view model is created, before the list is bound.
            /// </summary>
            private System.Windows.Media.Imaging.BitmapImage _BitMapImage;
            public System.Windows.Media.Imaging.BitmapImage BitmapImage
            {
                get { return _BitMapImage; }
                set { _BitMapImage = value; }
            }

            #endregion BitmapSource

            #region StretchMode

            private Stretch _StretchMode;

            public Stretch StretchMode
            {
                get { return _StretchMode; }
                set { _StretchMode = value; }
            }

            #endregion StretchMode
        }
        #endregion ViewModel

        public enum AnimationStatusEnum
        {
            Started,
            Stopped,
        }
    }
}
