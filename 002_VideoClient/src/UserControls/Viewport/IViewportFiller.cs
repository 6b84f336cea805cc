using System;
using VideoClient.ViewModels;

namespace VideoClient.UserControls.Viewport
{
    /// <summary>
    /// The content of a viewport for its data source; ViewportUserControl docks it in its filler
    /// panel and passes its events up.
    /// </summary>
    public interface IViewportFiller
    {
        event Action<object> MouseLeftClick;
        event Action<object> MouseLeftDoubleClick;
        event Action<object> MouseMove;
        event Action<object> ButtonCloseClick;

        /// <summary>
        /// Raised once the content shows, so the loading animation can go.
        /// </summary>
        event Action<object> Loaded;
        event Action<IPCameraViewModel> DropAction;

        int Open(ViewportDataSource dataSource);
        int Close();
        int Destroy();
        void SetVisibility(bool value);
    }
}
