using System.Collections.Generic;

namespace VideoClient.UserControls
{
    /// <summary>
    /// 设定信息, saved to Seting.data when the program closes and loaded when the real-time
    /// screen starts.
    /// </summary>
    public class SetingModel
    {
        /// <summary>
        /// 布局模式 (LayoutModeEnum as an int)
        /// </summary>
        public int LayoutMode { get; set; }

        /// <summary>
        /// 视频框信息
        /// </summary>
        public List<ViewportInfo> ViewportListInfo { get; set; }

        public SetingModel()
        {
            ViewportListInfo = new List<ViewportInfo>();
        }
    }

    /// <summary>
    /// 视频框信息
    /// </summary>
    public class ViewportInfo
    {
        public string ViewportName { get; set; }

        public bool IsVisible { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// 视频框中打开的设备, null when it shows none.
        /// </summary>
        public string DeviceID { get; set; }
    }
}
