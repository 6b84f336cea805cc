using System.Windows;
using System.Windows.Media;

namespace VideoClient.DragDrop
{
    public class DropTargetInsertionAdorner : DropTargetAdorner
    {
        public DropTargetInsertionAdorner(UIElement adornedElement) : base(adornedElement) { }

        /// <summary>
        /// Draws a 2-pixel gray line where the drop inserts: above the target item, or along the
        /// bottom of the target when there is no item under the mouse.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            var pen = new Pen(Brushes.Gray, 2);
            if (DropInfo.VisualTargetItem != null)
            {
                Point start = DropInfo.VisualTargetItem.TranslatePoint(new Point(), AdornedElement);
                Size size = VisualTreeHelper.GetDescendantBounds(DropInfo.VisualTargetItem).Size;
                drawingContext.DrawLine(pen, start, new Point(start.X + size.Width, start.Y));
            }
            else
            {
                Size size = AdornedElement.RenderSize;
                drawingContext.DrawLine(pen, new Point(0, size.Height - 1), new Point(size.Width, size.Height - 1));
            }
        }
    }
}
