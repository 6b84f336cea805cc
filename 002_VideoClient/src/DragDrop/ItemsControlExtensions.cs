using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace VideoClient.DragDrop
{
    public static class ItemsControlExtensions
    {
        /// <summary>
        /// The item container (ListBoxItem, TreeViewItem, ...) that holds child, found by walking up
        /// the visual tree; null when child lies outside every item. In a TreeView this is the
        /// innermost item, whose owner may be a parent TreeViewItem.
        /// </summary>
        public static UIElement GetItemContainer(this ItemsControl itemsControl, UIElement child)
        {
            DependencyObject element = child;
            while (element != null && element != itemsControl)
            {
                if (ItemsControl.ItemsControlFromItemContainer(element) != null)
                {
                    return element as UIElement;
                }
                element = VisualTreeHelper.GetParent(element);
            }
            return null;
        }

        public static object GetSelectedItem(this ItemsControl itemsControl)
        {
            if (itemsControl is Selector)
            {
                return ((Selector)itemsControl).SelectedItem;
            }
            if (itemsControl is TreeView)
            {
                return ((TreeView)itemsControl).SelectedItem;
            }
            return null;
        }

        /// <summary>
        /// All selected items of a ListBox, otherwise the single selected item; empty when nothing
        /// is selected.
        /// </summary>
        public static IEnumerable GetSelectedItems(this ItemsControl itemsControl)
        {
            if (itemsControl is ListBox)
            {
                return ((ListBox)itemsControl).SelectedItems;
            }
            object selectedItem = itemsControl.GetSelectedItem();
            return selectedItem != null ? new[] { selectedItem } : new object[0];
        }
    }
}
