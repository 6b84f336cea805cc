using System;

namespace VideoClient.IPCameraManager.IPCameraChannel
{
    /// <summary>
    /// IP Camera的连接参数设置基类
    /// </summary>
    public abstract class IPCameraChannelConfig
    {                        
        /// <summary>
        /// No defaults are set, so every size and timeout starts at 0. The receive buffer note
        /// gives 1024 + 24 + 112 = 1160 bytes, within a 1500-byte MTU.
        /// </summary>
        public int VideoBufferSize { get; set; }              
        public int AudioBufferSize { get; set; }              

        /// <summary>
        /// 设备登入超时时间
        /// 量纲是 Seconds
        /// </summary>
        public uint ConnectTimeout { get; set; }

        /// <summary>
        /// 接收缓冲区大小
        /// MTU 1500  1024 + p2pheader(24) + header(112)
        /// </summary>
        public int RecvBufferSize { get; set; }
        
        /// <summary>
        /// 设备登入超时时间,缓冲区满时超时时间
        /// 量纲是 Seconds
        /// </summary>
        public uint ReceiveTimeout { get; set; }
                
        /// <summary>
        /// 心跳间隔
        /// 量纲是 Seconds
        /// </summary>
        public int KeepAliveInterval { get; set; }

        /// <summary>
        /// Only derived types can set this, through the protected setter.
        /// </summary>
        public abstract string DeviceID { get; protected set; }
        public abstract IPCameraChannelTypeEnum Type { get; }

        protected IPCameraChannelConfig()
        {
        }
    }
}
