/*
 * Viewport data sources that identify themselves through the overridden Type property: the video
 * source also carries a DeviceID, and the button source adds no data.
 */
using System;

namespace VideoClient.UserControls.Viewport
{
    public class VideoDataSource : ViewportDataSource 
    {
        public string DeviceID { get; set; }
        public override DataSourceTypeEnum Type
        {
            get
            {
                return DataSourceTypeEnum.Video;
            }
        }
       
    }

    public class ButtonDataSource : ViewportDataSource 
    {
        
        public override DataSourceTypeEnum Type
        {
            get
            {
                return DataSourceTypeEnum.Button;
            }
        }
    }
}
