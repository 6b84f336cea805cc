using System.Windows;
using System.Windows.Documents;

namespace VideoClient.DragDrop
{
    /// <summary>
    /// Base of the marks drawn over a drop target during a drag; DragDrop creates one from the type
    /// in DropInfo.DropTargetAdorner and hands it the current DropInfo before each redraw.
    /// </summary>
    public abstract class DropTargetAdorner : Adorner
    {
        protected DropTargetAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // The mark must not take the drag events from the target beneath it.
            IsHitTestVisible = false;
        }

        public DropInfo DropInfo { get; set; }
    }
}
