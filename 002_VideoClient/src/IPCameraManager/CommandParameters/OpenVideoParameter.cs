using System;
using VideoClient.IPCameraManager.AVFrameHandler;

namespace VideoClient.IPCameraManager.CommandParameters
{
    /// <summary>
    /// 打开视频参数
    /// </summary>
    public class OpenVideoParameter : CommandParameter
    {
        /// <summary>
        /// 码流句柄
        /// </summary>
        public IAVFrameHandler AVFrameHandler { get; set; }

        /// <summary>
        /// 设备帐号
        /// </summary>
        public String Account { get; set; }

        /// <summary>
        /// 设备密码
        /// </summary>
        public String Password { get; set; }

        /// <summary>
        /// 构造
        /// </summary>
        public OpenVideoParameter()
            : base()
        {
        }
    }
}
