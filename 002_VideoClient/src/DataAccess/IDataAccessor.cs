using System.Collections.Generic;
using VideoClient.DataAccess.QuabeTix.DataModel;
using VideoClient.ViewModels;

namespace VideoClient.DataAccess
{
    /// <summary>
    /// 数据访问接口：视频服务的设备、密码、状态、令牌和日志
    /// </summary>
    public interface IDataAccessor
    {
        /// <summary>
        /// 初始化, 0 = success. The token is sent with every call; receiveTimeout is in ms.
        /// </summary>
        int Initialize(string token, int receiveTimeout);

        void Release();

        /// <summary>
        /// 获取所有设备, null on failure
        /// </summary>
        List<IPCameraViewModel> GetAllDevices();

        /// <summary>
        /// 获取所有设备及其连接密码, null on failure
        /// </summary>
        List<IPCameraViewModel> GetAllDevicesEx();

        /// <summary>
        /// 获取设备连接密码, pin is null for a device without PIN. Null when the service cannot be
        /// reached; Ret is Faild when the device is unknown or the PIN is wrong.
        /// </summary>
        ConnectionPassword GetConnectionPassword(string deviceId, string pin);

        /// <summary>
        /// 客户端的IP地址, as the service sees it
        /// </summary>
        string GetCurrentIP();

        /// <summary>
        /// 上传日志文件, returns its address on the service or null
        /// </summary>
        string UpLoadLog();

        bool IsDeviceOnLine(string deviceId);

        /// <summary>
        /// 唤醒休眠的设备
        /// </summary>
        bool DeviceAwaken(string deviceId);

        /// <summary>
        /// 刷新令牌, the new token replaces the one sent
        /// </summary>
        bool RefreshToken();
    }
}
