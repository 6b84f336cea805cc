using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace VideoClient.DragDrop
{
    /// <summary>
    /// Attached properties that join WPF elements to drag and drop. IsDragSource on an ItemsControl
    /// drags the item pressed, as DefaultDragHandler packs it. IsDropTarget on an element that is an
    /// IDropHandler hands it the drags over it. Both are set once, in XAML.
    /// </summary>
    public static class DragDrop
    {
        private static readonly IDragSource dragHandler = new DefaultDragHandler();
        private static DragInfo dragInfo;
        private static DropTargetAdorner dropTargetAdorner;

        /// <summary>
        /// The dragged item while a drag started here is under way, else null. Drop targets take
        /// it from here, since OLE hands a non-serializable object to a WinForms target as null.
        /// </summary>
        public static object DraggedData { get; private set; }

        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, IsDragSourceChanged));

        public static bool GetIsDragSource(UIElement target)
        {
            return (bool)target.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(UIElement target, bool value)
        {
            target.SetValue(IsDragSourceProperty, value);
        }

        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, IsDropTargetChanged));

        public static bool GetIsDropTarget(UIElement target)
        {
            return (bool)target.GetValue(IsDropTargetProperty);
        }

        public static void SetIsDropTarget(UIElement target, bool value)
        {
            target.SetValue(IsDropTargetProperty, value);
        }

        private static void IsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue) return;

            var element = (UIElement)d;
            element.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
            element.PreviewMouseLeftButtonUp += DragSource_PreviewMouseLeftButtonUp;
            element.PreviewMouseMove += DragSource_PreviewMouseMove;
        }

        private static void IsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue) return;

            var element = (UIElement)d;
            element.AllowDrop = true;
            element.PreviewDragEnter += DropTarget_PreviewDragOver;
            element.PreviewDragOver += DropTarget_PreviewDragOver;
            element.PreviewDragLeave += DropTarget_PreviewDragLeave;
            element.PreviewDrop += DropTarget_PreviewDrop;
        }

        private static void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click opens the camera, and a press on the scroll bar scrolls the list, so
            // neither starts a drag.
            dragInfo = e.ClickCount == 1 && !IsOnScrollBar(e.OriginalSource) ? new DragInfo(sender, e) : null;
        }

        private static void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            dragInfo = null;
        }

        private static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (dragInfo == null || e.LeftButton != MouseButtonState.Pressed) return;

            Vector moved = e.GetPosition(null) - dragInfo.DragStartPosition;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance) return;

            dragHandler.StartDrag(dragInfo);
            if (dragInfo.Effects != DragDropEffects.None && dragInfo.Data != null)
            {
                // DoDragDrop returns when the drop is done; the targets' handlers run within it.
                DraggedData = dragInfo.Data;
                try
                {
                    System.Windows.DragDrop.DoDragDrop(dragInfo.VisualSource, new DataObject(dragInfo.Data), dragInfo.Effects);
                }
                finally
                {
                    DraggedData = null;
                }
            }
            dragInfo = null;
        }

        private static bool IsOnScrollBar(object source)
        {
            for (var element = source as DependencyObject; element is Visual; element = VisualTreeHelper.GetParent(element))
            {
                if (element is ScrollBar) return true;
            }
            return false;
        }

        private static DropInfo CreateDropInfo(object sender, DragEventArgs e)
        {
            var itemsControl = sender as ItemsControl;
            return new DropInfo
            {
                Data = DraggedData ?? e.Data,
                DragEventArgs = e,
                VisualTargetItem = itemsControl != null ? itemsControl.GetItemContainer(e.OriginalSource as UIElement) : null
            };
        }

        private static void DropTarget_PreviewDragOver(object sender, DragEventArgs e)
        {
            DropInfo dropInfo = CreateDropInfo(sender, e);
            ((IDropHandler)sender).OnDragOver(dropInfo);
            ShowAdorner((UIElement)sender, dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static void DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
        {
            ShowAdorner((UIElement)sender, null);
            e.Handled = true;
        }

        private static void DropTarget_PreviewDrop(object sender, DragEventArgs e)
        {
            ShowAdorner((UIElement)sender, null);
            ((IDropHandler)sender).OnDrop(CreateDropInfo(sender, e));
            e.Handled = true;
        }

        /// <summary>
        /// Keeps the adorner that dropInfo asks for over target, and removes the one shown before
        /// when it differs; a null dropInfo removes it. A target with no adorner layer gets none.
        /// </summary>
        private static void ShowAdorner(UIElement target, DropInfo dropInfo)
        {
            Type adornerType = dropInfo != null ? dropInfo.DropTargetAdorner : null;
            if (dropTargetAdorner != null && (dropTargetAdorner.GetType() != adornerType || dropTargetAdorner.AdornedElement != target))
            {
                AdornerLayer.GetAdornerLayer(dropTargetAdorner.AdornedElement).Remove(dropTargetAdorner);
                dropTargetAdorner = null;
            }
            if (dropTargetAdorner == null && adornerType != null && AdornerLayer.GetAdornerLayer(target) != null)
            {
                dropTargetAdorner = (DropTargetAdorner)Activator.CreateInstance(adornerType, target);
                AdornerLayer.GetAdornerLayer(target).Add(dropTargetAdorner);
            }
            if (dropTargetAdorner != null)
            {
                dropTargetAdorner.DropInfo = dropInfo;
                dropTargetAdorner.InvalidateVisual();
            }
        }
    }
}
