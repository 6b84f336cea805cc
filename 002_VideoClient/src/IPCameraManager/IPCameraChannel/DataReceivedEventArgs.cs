using System;

namespace VideoClient.IPCameraManager.IPCameraChannel
{
    /// <summary>
    /// Carries one received media chunk, both as a managed array and as native pointers that can go
    /// straight to unmanaged code.
    /// </summary>
    public class DataReceivedEventArgs
    {
        /// <summary>
        /// 媒体类型
        /// </summary>
        public MediaTypeEnum MediaType { get; set; }

        /// <summary>
        /// 媒体数据
        /// </summary>
        public byte[] MediaData { get; set; }

        /// <summary>
        /// 媒体数据的指针，可直接传递到C++接口
        /// </summary>
        public IntPtr MediaDataPtr { get; set; }

        /// <summary>
        /// 帧信息的结构体指针，可直接传递到C++接口
        /// </summary>
        public IntPtr FrameInfo { get; set; }
    }
}
