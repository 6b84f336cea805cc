namespace VideoClient.DragDrop
{
    /// <summary>
    /// A drop target: OnDragOver sets the effect (and adorner) the drag shows over it, OnDrop takes
    /// the dropped data. WPF controls are registered by DragDrop.IsDropTarget, WinForms controls by
    /// WinformDragDropHelper.RegisterDropHandler.
    /// </summary>
    public interface IDropHandler
    {
        void OnDragOver(DropInfo dropInfo);

        void OnDrop(DropInfo dropInfo);
    }
}
