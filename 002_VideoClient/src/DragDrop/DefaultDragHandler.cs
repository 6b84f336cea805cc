using System.Linq;
using System.Windows;

namespace VideoClient.DragDrop
{
    public class DefaultDragHandler : IDragSource
    {
        /// <summary>
        /// A single item is dragged as itself, and several as a List&lt;T&gt; of their common base
        /// class. With no items, Data is left as it was, so Effects then depends on whatever Data
        /// already held.
        /// </summary>
        public virtual void StartDrag(DragInfo dragInfo)
        {
            int count = dragInfo.SourceItems.Cast<object>().Count();

            // For a single item we use the Item as the Data to be dropped
            if (count == 1)
            {
                dragInfo.Data = dragInfo.SourceItems.Cast<object>().First();
            }
            // If we have multiple items we create a List<> with a concrete type
            else if (count > 1)
            {
                dragInfo.Data = TypeUtilities.CreateDynamicallyTypedList(dragInfo.SourceItems);
            }

            // We can copy or move, but by default we do nothinh
            dragInfo.Effects = dragInfo.Data != null ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.None;
        }
    }
}
