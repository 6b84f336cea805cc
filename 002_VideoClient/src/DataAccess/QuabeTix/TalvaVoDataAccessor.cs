using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;
using VideoClient.DataAccess.QuabeTix.DataModel;
using VideoClient.Utils;
using VideoClient.ViewModels;
using VideoClient.ViewModels.Enumeration;

namespace VideoClient.DataAccess.QuabeTix
{
    /// <summary>
    /// 视频服务数据访问：JSON over HTTP at the address of the app.config setting "TalvaVoService".
    /// Every reply is a TalvaVoResponse; the token goes in the "token" header of each call.
    /// </summary>
    public class TalvaVoDataAccessor : IDataAccessor
    {
        private static ILog logger = LogManager.GetLogger("TalvaVoDataAccessor");

        /// <summary>
        /// sysstatus of a device that can be connected
        /// </summary>
        private const string DEVICE_ONLINE = "online";

        private string serviceUrl;
        private string token;
        private int receiveTimeout;

        public int Initialize(string token, int receiveTimeout)
        {
            serviceUrl = ConfigurationManager.AppSettings["TalvaVoService"];
            if (string.IsNullOrEmpty(serviceUrl))
            {
                logger.Error("初始化数据访问器失败, app.config中没有TalvaVoService");
                return 1;
            }
            this.token = token;
            this.receiveTimeout = receiveTimeout;
            return 0;
        }

        public void Release()
        {
            token = null;
        }

        public List<IPCameraViewModel> GetAllDevices()
        {
            List<Device> devices = Request<List<Device>>("devices", null);
            if (devices == null)
            {
                return null;
            }
            return devices.Select(d => new IPCameraViewModel
            {
                ID = d.ID,
                Name = d.Name,
                cszUID = d.P2PID,
                PinCodeStatus = d.IsSetPincode != 0 ? PinCodeStatusEnum.Use : PinCodeStatusEnum.NotUse
            }).ToList();
        }

        public List<IPCameraViewModel> GetAllDevicesEx()
        {
            List<IPCameraViewModel> devices = GetAllDevices();
            if (devices == null)
            {
                return null;
            }
            // Devices with a PIN get no password here; it is asked for with the PIN when opened.
            foreach (var device in devices)
            {
                ConnectionPassword password = GetConnectionPassword(device.ID, null);
                if (password != null && password.Ret != PasswordRequestStatus.Faild)
                {
                    device.Password = password.Password;
                    device.cszUID = password.P2PID;
                }
            }
            return devices;
        }

        public ConnectionPassword GetConnectionPassword(string deviceId, string pin)
        {
            string url = serviceUrl + "password?did=" + Uri.EscapeDataString(deviceId);
            if (pin != null)
            {
                url += "&pincode=" + Uri.EscapeDataString(pin);
            }
            // Read as PasswordInfo whatever the status, so a wrong PIN comes back as Ret Faild.
            PasswordInfo info;
            if (!HttpHelper.TryRequest(url, out info, token, receiveTimeout))
            {
                return null;
            }
            return info.Result;
        }

        public string GetCurrentIP()
        {
            return Request<string>("ip", null);
        }

        /// <summary>
        /// Uploads the file log4net's first FileAppender writes.
        /// </summary>
        public string UpLoadLog()
        {
            FileAppender appender = LogManager.GetRepository().GetAppenders().OfType<FileAppender>().FirstOrDefault();
            if (appender == null)
            {
                logger.Warn("上传日志失败, 没有日志文件");
                return null;
            }
            byte[] content;
            try
            {
                using (FileStream stream = new FileStream(appender.File, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (MemoryStream memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    content = memory.ToArray();
                }
            }
            catch (Exception ex)
            {
                logger.WarnFormat("上传日志失败, 读取{0}异常:{1}", appender.File, ex.Message);
                return null;
            }
            UrlInfo url = Request<UrlInfo>("log?name=" + Uri.EscapeDataString(Path.GetFileName(appender.File)), content);
            return url == null ? null : url.Url;
        }

        public bool IsDeviceOnLine(string deviceId)
        {
            StatusInfo status = Request<StatusInfo>("online?did=" + Uri.EscapeDataString(deviceId), null);
            return status != null && status.Status == DEVICE_ONLINE;
        }

        public bool DeviceAwaken(string deviceId)
        {
            StatusInfo status = Request<StatusInfo>("awaken?did=" + Uri.EscapeDataString(deviceId), new byte[0]);
            return status != null && status.Status == DEVICE_ONLINE;
        }

        public bool RefreshToken()
        {
            UserTokenInfo tokenInfo = Request<UserTokenInfo>("token", new byte[0]);
            if (tokenInfo == null || string.IsNullOrEmpty(tokenInfo.Token))
            {
                return false;
            }
            token = tokenInfo.Token;
            return true;
        }

        /// <summary>
        /// GET path (POST when body is not null) and return the result of a succeeded reply, else
        /// null.
        /// </summary>
        private T Request<T>(string path, byte[] body) where T : class
        {
            TalvaVoResponse<T> response;
            if (!HttpHelper.TryRequest(serviceUrl + path, out response, token, receiveTimeout, body))
            {
                return null;
            }
            if (response.Status != ResponseStatus.SUCCESS)
            {
                logger.WarnFormat("请求{0}失败, code = {1}, message = {2}", path, response.Code, response.Message);
                return null;
            }
            return response.Result;
        }
    }
}
