/*
 * Abstract base for viewport data sources: each subclass must report its source type, while the
 * name is a freely settable string.
 */
using System;
using VideoClient.IPCameraManager;

namespace VideoClient.UserControls.Viewport
{
    public abstract class ViewportDataSource
    {
        private string name;

        public abstract DataSourceTypeEnum Type
        {
            get;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

    }
}
