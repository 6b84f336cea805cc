using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using VideoClient.Interop;
using VideoClient.IPCameraManager;
using VideoClient.IPCameraManager.AVFrameHandler;
using VideoClient.IPCameraManager.CommandParameters;
using VideoClient.IPCameraManager.Enumeration;
using VideoClient.IPCameraManager.IPCameraChannel;
using Xunit;

namespace VideoClient.Tests
{
    /// <summary>
    /// The raw camera path as AppContext drives it: IPCameraMgr and IPCameraChannelTutk over the
    /// SDK stand-in (stubs/tutk), which knows the cameras written to tutk_cameras.txt.
    /// </summary>
    public class CameraTests : IDisposable
    {
        [DllImport("IOTCAPIs.dll", EntryPoint = "tutk_stub_last_ioctrl")]
        private static extern int LastIOCtrl(string uid, out int type, byte[] buf, int max);

        private readonly IPCameraMgr mgr = new IPCameraMgr();

        public CameraTests()
        {
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tutk_cameras.txt"),
                "UID-1 admin pw1\nUID-2 admin pw2\nUID-3 admin pw3\nUID-4 admin pw4\nUID-5 admin pw5\n");
            Assert.Equal(0, mgr.Initialize(null));
        }

        public void Dispose()
        {
            mgr.Release();
        }

        // As AppContext.OpenIPCameraChannelIfClosed builds it; device "dev-N" is camera "UID-N".
        private static IPCameraChannelConfigTutk Config(int n, string password = null)
        {
            return new IPCameraChannelConfigTutk("dev-" + n)
            {
                AudioBufferSize = 1024, VideoBufferSize = 500 * 1024, ConnectTimeout = 20000,
                RecvBufferSize = 2048, ReceiveTimeout = 3000, KeepAliveInterval = 1000,
                cszUID = "UID-" + n, Account = "admin", Password = password ?? "pw" + n
            };
        }

        private static byte[] LastMessage(int n, out int type)
        {
            var buf = new byte[256];
            int size = LastIOCtrl("UID-" + n, out type, buf, buf.Length);
            return buf.Take(size).ToArray();
        }

        private class FrameHandler : IAVFrameHandler
        {
            public readonly List<int> Video = new List<int>();
            public readonly List<int> Audio = new List<int>();

            public HandlerStatusEnum Status { get; private set; }
            public int Initialize() { Status = HandlerStatusEnum.Opened; return 0; }
            public int Release() { Status = HandlerStatusEnum.Closed; return 0; }

            public int HandleVideoFrame(IntPtr mediaData, int dataLength, IntPtr frameInfo)
            {
                lock (Video) Video.Add(Marshal.ReadInt32(mediaData));
                return 0;
            }

            public int HandleAudioFrame(IntPtr audioData, int dataLength, IntPtr frameInfo)
            {
                lock (Audio) Audio.Add(Marshal.ReadInt32(audioData));
                return 0;
            }
        }

        private FrameHandler OpenVideo(int n)
        {
            Assert.Equal(0, mgr.OpenIPCameraChannel(Config(n)));
            Assert.Equal(IPCameraChannelStatusEnum.Opened, mgr.TestChannelStatus("dev-" + n));
            var handler = new FrameHandler();
            Assert.Equal(0, mgr.OpenVideo(new OpenVideoParameter { DeviceID = "dev-" + n, AVFrameHandler = handler }));
            return handler;
        }

        [Fact]
        public void VideoFramesReachTheHandlerUntilClosed()
        {
            var handler = OpenVideo(1);
            int type;
            LastMessage(1, out type);
            Assert.Equal((int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_START, type);

            Assert.True(SpinWait.SpinUntil(() => { lock (handler.Video) return handler.Video.Count >= 3; }, 5000));
            lock (handler.Video) Assert.Equal(new[] { 0, 1, 2 }, handler.Video.Take(3));

            Assert.Equal(0, mgr.CloseVideo("dev-1"));
            LastMessage(1, out type);
            Assert.Equal((int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_STOP, type);
            Assert.Equal(HandlerStatusEnum.Closed, handler.Status);
            Assert.Equal(0, mgr.CloseIPCameraChannel("dev-1"));
            Assert.Equal(IPCameraChannelStatusEnum.Closed, mgr.TestChannelStatus("dev-1"));
        }

        [Fact]
        public void AudioOpensAndCloses()
        {
            var handler = OpenVideo(2);
            Assert.Equal(0, mgr.OpenAudio(new OpenAudioParameter { DeviceID = "dev-2" }));
            int type;
            LastMessage(2, out type);
            Assert.Equal((int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_AUDIOSTART, type);
            Assert.True(SpinWait.SpinUntil(() => { lock (handler.Audio) return handler.Audio.Count >= 3; }, 5000));

            Assert.Equal(0, mgr.CloseAudio("dev-2"));
            LastMessage(2, out type);
            Assert.Equal((int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_AUDIOSTOP, type);
            mgr.CloseVideo("dev-2");
        }

        [Fact]
        public void PtzAndQualitySendTheirControlMessages()
        {
            OpenVideo(3);
            int type;
            var pan = new PTZControlParameter { DeviceID = "dev-3", Type = PTZTypeEnum.Pan, Direction = PanDirectionEnum.LongRight };
            Assert.Equal(0, mgr.PTZControl(pan));
            Assert.Equal(new byte[] { 6, 1, 0, 0, 0, 0, 0, 0 }, LastMessage(3, out type));
            Assert.Equal((int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_PTZ_COMMAND, type);

            var zoom = new PTZControlParameter { DeviceID = "dev-3", Type = PTZTypeEnum.Zoom, ZoomCenterX = 320, ZoomCenterY = 240 };
            Assert.Equal(0, mgr.PTZControl(zoom));
            Assert.Equal(new byte[] { 2, 0, 0, 0, 0x40, 1, 0, 0, 0xF0, 0, 0, 0 }, LastMessage(3, out type));
            Assert.Equal((int)InteropConstants.ENUM_AVIOCTRL_MI.IOTYPE_USER_IPCAM_IMI_MAGIC_ZOOM_REQ, type);

            Assert.Equal(0, mgr.SwitchVideoQuality("dev-3", VideoQualityEnum.HD));
            Assert.Equal(new byte[] { 0, 0, 0, 0, (byte)VideoQualityEnum.HD, 0, 0, 0 }, LastMessage(3, out type));
            Assert.Equal((int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_SETSTREAMCTRL_REQ, type);

            // A PTZ type or pan direction the channel does not handle sends nothing.
            Assert.Equal(7, mgr.PTZControl(new PTZControlParameter { DeviceID = "dev-3", Type = (PTZTypeEnum)9 }));
            Assert.Equal(7, mgr.PTZControl(new PTZControlParameter { DeviceID = "dev-3", Direction = (PanDirectionEnum)9 }));
            LastMessage(3, out type);
            Assert.Equal((int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_SETSTREAMCTRL_REQ, type);
            mgr.CloseVideo("dev-3");
        }

        [Fact]
        public void VoiceCallStartsAndStops()
        {
            Assert.Equal(0, mgr.OpenIPCameraChannel(Config(4)));
            Assert.Equal(0, mgr.StartVoiceCall("dev-4"));
            int type;
            byte[] speaker = LastMessage(4, out type);
            Assert.Equal((int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_SPEAKERSTART, type);
            Assert.Equal(8, speaker.Length);

            Assert.Equal(0, mgr.StopVoiceCall("dev-4"));
            LastMessage(4, out type);
            Assert.Equal((int)InteropConstants.ENUM_AVIOCTRL_MI.IOTYPE_USER_IPCAM_IMI_A2D_VOICECALL_HUNG_UP, type);

            // A call still going when its channel closes does not stop the reopened channel calling.
            Assert.Equal(0, mgr.StartVoiceCall("dev-4"));
            Assert.Equal(0, mgr.CloseIPCameraChannel("dev-4"));
            Assert.Equal(0, mgr.OpenIPCameraChannel(Config(4)));
            Assert.Equal(0, mgr.SwitchVideoQuality("dev-4", VideoQualityEnum.HD));
            Assert.Equal(0, mgr.StartVoiceCall("dev-4"));
            LastMessage(4, out type);
            Assert.Equal((int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_SPEAKERSTART, type);
            Assert.Equal(0, mgr.StopVoiceCall("dev-4"));
        }

        [Fact]
        public void WrongPasswordLeavesTheChannelInError()
        {
            var channel = new IPCameraChannelTutk();
            channel.Initialize(Config(5, "wrong"));
            Assert.Equal(1, channel.Open(new OpenChannelParameter { DeviceID = "dev-5", Account = "admin", Password = "wrong" }));
            Assert.Equal(IPCameraChannelStatusEnum.Error, channel.Status);

            Assert.Equal(1, mgr.OpenIPCameraChannel(Config(5, "wrong")));
            Assert.Equal(IPCameraChannelStatusEnum.Closed, mgr.TestChannelStatus("dev-5"));

            // A failed open gives its session back: the stand-in has 32.
            for (int i = 0; i < 40; i++)
            {
                Assert.Equal(1, mgr.OpenIPCameraChannel(Config(5, "wrong")));
            }
            Assert.Equal(0, mgr.OpenIPCameraChannel(Config(5)));
            Assert.Equal(0, mgr.CloseIPCameraChannel("dev-5"));
        }

        [Fact]
        public void UnknownDevicesAreRefused()
        {
            var unknownUid = Config(1);
            unknownUid.cszUID = "UID-9";
            Assert.Equal(1, mgr.OpenIPCameraChannel(unknownUid));

            Assert.Equal(4, mgr.OpenVideo(new OpenVideoParameter { DeviceID = "dev-9" }));
            Assert.Equal(4, mgr.OpenAudio(new OpenAudioParameter { DeviceID = "dev-9" }));
            Assert.Equal(4, mgr.PTZControl(new PTZControlParameter { DeviceID = "dev-9" }));
            Assert.Equal(4, mgr.SwitchVideoQuality("dev-9", VideoQualityEnum.Smooth));
            Assert.Equal(4, mgr.StartVoiceCall("dev-9"));
            Assert.Equal(4, mgr.CloseIPCameraChannel("dev-9"));
        }
    }
}
