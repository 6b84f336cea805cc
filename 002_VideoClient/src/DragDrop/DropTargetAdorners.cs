/*
 * Hands out drop-target adorner classes as Type values, letting callers pick highlight or
 * insertion styling.
 */
using System;

namespace VideoClient.DragDrop
{
    public class DropTargetAdorners
    {
        public static Type Highlight
        {
            get { return typeof(DropTargetHighlightAdorner); }
        }

        public static Type Insert
        {
            get { return typeof(DropTargetInsertionAdorner); }
        }
    }
}
