/*
 * Draws a gray rounded outline, 2 units wide with 2-unit corner radii, around the item currently
 * under a drag. It draws in the coordinate space of the adorned element.
 */
using System.Windows;
using System.Windows.Media;

namespace VideoClient.DragDrop
{
    public class DropTargetHighlightAdorner : DropTargetAdorner
    {
        public DropTargetHighlightAdorner(UIElement adornedElement) : base(adornedElement) { }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // When the drag is not over an item, nothing is drawn.
            if (DropInfo.VisualTargetItem != null)
            {
                // The origin is the item's top-left corner mapped into the adorned element. The
                // size comes from the bounds of the item's visual descendants.
                var drawRect = new Rect
                               	{
                                       Location = DropInfo.VisualTargetItem.TranslatePoint(new Point(), AdornedElement),
                                       Size = VisualTreeHelper.GetDescendantBounds(DropInfo.VisualTargetItem).Size,
                               	};

                drawingContext.DrawRoundedRectangle(null, new Pen(Brushes.Gray, 2), drawRect, 2, 2);
            }
        }
    }
}
