namespace VideoClient.DragDrop
{
    /// <summary>
    /// Decides what a drag from a drag source carries: StartDrag sets dragInfo's Data and Effects,
    /// and Effects None starts no drag.
    /// </summary>
    public interface IDragSource
    {
        void StartDrag(DragInfo dragInfo);
    }
}
