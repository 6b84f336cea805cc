using System.Windows.Forms;

namespace VideoClient.DragDrop
{
    /// <summary>
    /// The WinForms side of drag and drop: a WinForms control that is an IDropHandler, such as a
    /// viewport's MyPanel, takes drags from WPF sources (the camera list) and from outside.
    /// </summary>
    public static class WinformDragDropHelper
    {
        public static void RegisterDropHandler<T>(T control) where T : Control, IDropHandler
        {
            control.AllowDrop = true;
            control.DragEnter += (sender, e) => DragOver(control, e);
            control.DragOver += (sender, e) => DragOver(control, e);
            control.DragDrop += (sender, e) => control.OnDrop(CreateDropInfo(e));
        }

        private static void DragOver(IDropHandler handler, DragEventArgs e)
        {
            DropInfo dropInfo = CreateDropInfo(e);
            handler.OnDragOver(dropInfo);
            // The WPF and WinForms effects have the same values.
            e.Effect = (DragDropEffects)dropInfo.Effects;
        }

        /// <summary>
        /// A WinForms drag has no WPF DragEventArgs, so DragEventArgs stays null.
        /// </summary>
        private static DropInfo CreateDropInfo(DragEventArgs e)
        {
            return new DropInfo { Data = DragDrop.DraggedData ?? e.Data };
        }
    }
}
