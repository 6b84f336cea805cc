/*
 * Shows the shared camera list in a list box, with buttons that step the selection back or forward
 * one item and scroll the new item into view. A double-click raises onCameraSelected with the
 * selected camera view model. As a drop handler, it marks file drags with a move effect and an
 * insert adorner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VideoClient.DragDrop;
using VideoClient.ViewModels;

namespace VideoClient.UserControls
{
    /// <summary>
    /// CameraImageListUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CameraImageListUserControl : UserControl, IDropHandler
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(CameraImageListUserControl));

        public CameraImageListUserControl()
        {
            InitializeComponent();
            InitializeUserControl();
        }

        private void InitializeUserControl()
        {
            // Setting the data context on the whole control makes every binding inside it resolve
            // against the shared camera list.
            DataContext = AppContext.Context.IPCameraList;
        }

        public event Action<Object, IPCameraViewModel> onCameraSelected;

        /// <summary>
        /// 显示上一条摄像头图像
        /// </summary>
        private void MovePrevious()
        {
            // SelectedIndex is -1 when nothing is selected, so this guard leaves both the first
            // item and an empty selection unchanged.
            if (ListBoxVideos.SelectedIndex > 0)
            {
                ListBoxVideos.SelectedIndex -= 1;
                ScrollIntoView();
            }
        }

        /// <summary>
        /// 显示下一条摄像头图像
        /// </summary>
        private void MoveNext()
        {
            // With five items, index 4 stays put; with no selection, -1 becomes 0, so Next starts
            // at the first camera.
            if (ListBoxVideos.SelectedIndex < ListBoxVideos.Items.Count - 1)
            {
                ListBoxVideos.SelectedIndex += 1;
                ScrollIntoView();
            }
        }

        /// <summary>
        /// 将元素滚定
        /// </summary>
        private void ScrollIntoView()
        {
            // ContainerFromIndex returns null when no container has been generated for that index,
            // for example under virtualization, so the scroll is skipped then.
            ListBoxItem lbi = ListBoxVideos.ItemContainerGenerator.ContainerFromIndex(ListBoxVideos.SelectedIndex) as ListBoxItem;
            if (lbi != null)
            {
                lbi.BringIntoView();
            }
        }

        private void NotifyOnCameraSelected(IPCameraViewModel value)
        {
            // With no subscribers the event is null, and the selection is dropped silently.
            if (onCameraSelected != null)
            {
                onCameraSelected(this,value);
            }
        }

        private void ButtonPreviousImage_Click(object sender, RoutedEventArgs e)
        {
            MovePrevious();
        }

        private void ButtonNextImage_Click(object sender, RoutedEventArgs e)
        {
            MoveNext();
        }

        private void ListBoxVideos_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Object objSelected = ListBoxVideos.SelectedItem;
                if (objSelected!=null)
                {
                    // The as cast yields null for items that are not IPCameraViewModel, and
                    // subscribers then receive null.
                    NotifyOnCameraSelected(objSelected as IPCameraViewModel);
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by subscribers are logged here and not rethrown to the input
                // pipeline.
                logger.Error("打开选中的摄像头异常", ex);
            }
  
        }

        public void OnDragOver(DropInfo dropInfo)
        {
            // Only file drops get a move effect and an insert marker; other data keeps the default
            // effects.
            if (dropInfo.DragEventArgs.Data.GetDataPresent(DataFormats.FileDrop))
            {
                dropInfo.Effects = DragDropEffects.Move;
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            }
        }

        public void OnDrop(DropInfo dropInfo)
        {
            try
            {
                if (dropInfo.DragEventArgs.Data.GetDataPresent(DataFormats.FileDrop))
                {
                }
            }
            catch (Exception)
            {
            }
        }

        private void ListBoxItemPlayList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

    

        private void ListBoxVideoList_Drop(object sender, DragEventArgs e)
        {
 

        }

        private void ListBoxVideoList_PreviewDrop(object sender, DragEventArgs e)
        {

        }
    }
}
