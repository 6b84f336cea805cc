using System;

namespace VideoClient.UserControls.Viewport
{
    public class VideoDataSource : ViewportDataSource 
    {
        public string DeviceID { get; set; }
        public override ViewportHelper.DataSourceTypeEnum Type
        {
            get
            {
                return DataSourceTypeEnum.Video;
            }
        }
       
    }

    public class ButtonDataSource : ViewportDataSource 
    {
        
        public override ViewportHelper.DataSourceTypeEnum Type
        {
            get
            {
                return DataSourceTypeEnum.Button;
            }
        }
    }
}
