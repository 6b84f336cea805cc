/*
 * Provides the title area of a viewport as a WPF user control that also serves as a drop target
 * through IDropHandler, with OnDragOver and OnDrop reacting only when the dragged data contains a
 * list of files.
 */
using System.Windows;
using System.Windows.Controls;
using VideoClient.DragDrop;
using VideoClient.ViewModels;
using VideoClient.ViewModels.Enumeration;

namespace VideoClient.UserControls.Viewport
{
    /// <summary>
    /// ViewportTitleUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ViewportTitleUserControl : UserControl, IDropHandler
    {
        public ViewportTitleUserControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 拖拽响应
        /// </summary>
        /// <param name="dropInfo"></param>
        public void OnDragOver(DropInfo dropInfo)
        {
            // Drags that carry no FileDrop data fall through without changing dropInfo, so this
            // control sets no move effect or insert adorner for them.
            if (dropInfo.DragEventArgs.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // A file drag is shown as a move, with an insert-style adorner marking where the
                // drop would land.
                dropInfo.Effects = DragDropEffects.Move;
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            }
        }
        /// <summary>
        /// 拖拽放下响应
        /// </summary>
        /// <param name="dropInfo"></param>
        public void OnDrop(DropInfo dropInfo)
        {
            if (dropInfo.DragEventArgs.Data.GetDataPresent(DataFormats.FileDrop))
            {
            }
        }
    }
}
