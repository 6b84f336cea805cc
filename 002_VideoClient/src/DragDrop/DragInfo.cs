/*
 * Records the state at the start of a mouse-driven drag: the press position, the button, the
 * source element and, when the source is an ItemsControl, the source collection, the item under
 * the mouse and the items to drag. Data and Effects can be set publicly so later drag handling can
 * fill them in. All other properties are set only here.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VideoClient.DragDrop
{
    public class DragInfo
    {
        public DragInfo(object sender, MouseButtonEventArgs e)
        {
            // Passing null measures the position against the root element, so later mouse
            // positions can be compared in the same coordinates.
            DragStartPosition = e.GetPosition(null);
            Effects = DragDropEffects.None;
            MouseButton = e.ChangedButton;
            VisualSource = sender as UIElement;

            if (sender is ItemsControl)
            {
                // 获取鼠标处的选中目标数据，包括其上级集合、此对象本身。
                var itemControl = (ItemsControl)sender;
                var container = itemControl.GetItemContainer((UIElement)e.OriginalSource);
                if (container != null)
                {
                    var itemsControl = ItemsControl.ItemsControlFromItemContainer(container);
                    // A bound ItemsSource is preferred; without one, the control's own Items
                    // collection is used as the source.
                    SourceCollection = itemsControl.ItemsSource ?? itemsControl.Items;
                    SourceItem = itemsControl.ItemContainerGenerator.ItemFromContainer(container);
                    SourceItems = itemControl.GetSelectedItems();
                    // 如果没有Shift、Ctrl等多选按键的支持，默认只能拖动单选时的数据
                    if (!(SourceItems.Cast<object>().Count() > 1))
                    {
                        SourceItems = Enumerable.Repeat(SourceItem, 1);
                    }
                    VisualSourceItem = container;
                }
                else
                {
                    // With no item container under the mouse, the current selection is used and
                    // VisualSourceItem stays null.
                    SourceCollection = itemControl.ItemsSource ?? itemControl.Items;
                    SourceItem = itemControl.GetSelectedItem();
                    SourceItems = itemControl.GetSelectedItems();
                }
            }
        }

        public object Data { get; set; }

        public Point DragStartPosition { get; private set; }

        public DragDropEffects Effects { get; set; }

        public MouseButton MouseButton { get; private set; }

        public IEnumerable SourceCollection { get; private set; }

        public object SourceItem { get; private set; }

        public IEnumerable SourceItems { get; private set; }

        public UIElement VisualSource { get; private set; }

        public UIElement VisualSourceItem { get; private set; }
    }
}
