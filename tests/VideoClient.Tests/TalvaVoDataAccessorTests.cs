using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using VideoClient.DataAccess.QuabeTix;
using VideoClient.DataAccess.QuabeTix.DataModel;
using VideoClient.Utils;
using VideoClient.ViewModels.Enumeration;
using VideoServiceStub;
using Xunit;

namespace VideoClient.Tests
{
    /// <summary>
    /// TalvaVoDataAccessor against the VideoService stand-in (stubs/VideoService) started at the
    /// address of the TalvaVoService setting, with the sample cameras.json: dev-1 online, dev-2 with
    /// PIN 1234, dev-3 asleep; token-1 is valid.
    /// </summary>
    public class TalvaVoDataAccessorTests : IDisposable
    {
        private static readonly string ServiceUrl = ConfigurationManager.AppSettings["TalvaVoService"];
        private readonly VideoService service = new VideoService(new Uri(ServiceUrl).Port,
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cameras.json"));

        public TalvaVoDataAccessorTests()
        {
            service.Start();
        }

        public void Dispose()
        {
            service.Stop();
        }

        private static TalvaVoDataAccessor Accessor(string token = "token-1")
        {
            var accessor = new TalvaVoDataAccessor();
            Assert.Equal(0, accessor.Initialize(token, 3000));
            return accessor;
        }

        [Fact]
        public void DeviceListBecomesViewModels()
        {
            var devices = Accessor().GetAllDevices();
            Assert.Equal(new[] { "dev-1", "dev-2", "dev-3" }, devices.Select(d => d.ID));
            Assert.Equal("Front door", devices[0].Name);
            Assert.Equal("UID-1", devices[0].cszUID);
            Assert.Equal(PinCodeStatusEnum.NotUse, devices[0].PinCodeStatus);
            Assert.Equal(PinCodeStatusEnum.Use, devices[1].PinCodeStatus);

            // GetAllDevicesEx also fills the password of the devices without PIN.
            var devicesEx = Accessor().GetAllDevicesEx();
            Assert.Equal("pw1", devicesEx[0].Password);
            Assert.Null(devicesEx[1].Password);
        }

        [Fact]
        public void PasswordFollowsThePinRule()
        {
            var accessor = Accessor();
            var password = accessor.GetConnectionPassword("dev-1", null);
            Assert.Equal(PasswordRequestStatus.Success, password.Ret);
            Assert.Equal("pw1", password.Password);
            Assert.Equal("UID-1", password.P2PID);

            Assert.Equal("pw2", accessor.GetConnectionPassword("dev-2", "1234").Password);
            Assert.Equal(PasswordRequestStatus.Faild, accessor.GetConnectionPassword("dev-2", "9999").Ret);
            Assert.Equal(PasswordRequestStatus.Faild, accessor.GetConnectionPassword("dev-2", null).Ret);
        }

        [Fact]
        public void SleepingDeviceIsOfflineUntilWoken()
        {
            var accessor = Accessor();
            Assert.True(accessor.IsDeviceOnLine("dev-1"));
            Assert.False(accessor.IsDeviceOnLine("dev-3"));
            Assert.True(accessor.DeviceAwaken("dev-3"));
            Assert.True(accessor.IsDeviceOnLine("dev-3"));
        }

        [Fact]
        public void RefreshedTokenWorksAndTheOldOneIsRefused()
        {
            var accessor = Accessor();
            Assert.True(accessor.RefreshToken());
            Assert.NotNull(accessor.GetAllDevices());
            Assert.Null(Accessor("token-1").GetAllDevices());
        }

        [Fact]
        public void UpLoadLogSendsTheLogFile()
        {
            string logFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            var appender = new FileAppender { File = logFile, Layout = new PatternLayout("%message%newline") };
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);
            string url;
            try
            {
                LogManager.GetLogger("test").Info("log line to upload");
                url = Accessor().UpLoadLog();
            }
            finally
            {
                LogManager.ResetConfiguration();
                File.Delete(logFile);
            }
            using (var client = new WebClient())
            {
                client.Headers["token"] = "token-1";
                Assert.Equal("log line to upload" + Environment.NewLine, client.DownloadString(url));
            }
        }

        [Fact]
        public void CurrentIPIsTheCallers()
        {
            Assert.Equal("127.0.0.1", Accessor().GetCurrentIP());
        }

        [Fact]
        public void UpdateCheckReadsTheVersion()
        {
            TalvaVoResponse<GetVersionInfo> response;
            Assert.True(HttpHelper.TryRequest(ServiceUrl + "update", out response));
            Assert.Equal("1.0.0.0", response.Result.Version);
        }

        [Fact]
        public void BadTokenIsRefused()
        {
            var accessor = Accessor("bad-token");
            Assert.Null(accessor.GetAllDevices());
            Assert.Null(accessor.GetConnectionPassword("dev-1", null));
            Assert.False(accessor.IsDeviceOnLine("dev-1"));
            Assert.False(accessor.RefreshToken());
        }

        [Fact]
        public void ServiceDownGivesNullAndFalse()
        {
            service.Stop();
            var accessor = Accessor();
            Assert.Null(accessor.GetAllDevices());
            Assert.Null(accessor.GetConnectionPassword("dev-1", null));
            Assert.False(accessor.IsDeviceOnLine("dev-1"));
            Assert.False(accessor.DeviceAwaken("dev-3"));
            Assert.False(accessor.RefreshToken());
            Assert.Null(accessor.GetCurrentIP());
            TalvaVoResponse<GetVersionInfo> response;
            Assert.False(HttpHelper.TryRequest(ServiceUrl + "update", out response));
        }
    }
}
