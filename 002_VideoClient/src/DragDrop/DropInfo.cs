using System;
using System.Windows;

namespace VideoClient.DragDrop
{
    /// <summary>
    /// What a drop handler is told of a drag over it. Data is the dragged item when the drag was
    /// started by DragDrop, otherwise the drag's data object. DragEventArgs is null for a WinForms
    /// target. Effects starts as None, so a drop is refused unless OnDragOver sets it.
    /// </summary>
    public class DropInfo
    {
        public object Data { get; set; }

        public DragEventArgs DragEventArgs { get; set; }

        public DragDropEffects Effects { get; set; }

        /// <summary>
        /// A DropTargetAdorner type (see DropTargetAdorners) drawn over the target while the drag
        /// is over it; null draws none.
        /// </summary>
        public Type DropTargetAdorner { get; set; }

        /// <summary>
        /// The item container under the mouse when the target is an ItemsControl, else null.
        /// </summary>
        public UIElement VisualTargetItem { get; set; }
    }
}
