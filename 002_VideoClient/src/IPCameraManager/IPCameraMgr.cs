/*
 * Manages live camera connections keyed by device ID and routes each camera command to the
 * matching connection. Initialize sets up the native IOTC and AV libraries, or InitializePlayer
 * sets up the player library. After that, OpenIPCameraChannel builds a channel, initializes and
 * opens it, hooks its events and stores it. Video, audio, recording, quality, PTZ and voice
 * methods look the channel up and delegate to it, returning CODE_CHANNEL_NOT_OPENED when the ID is
 * absent. Data each channel receives is passed on through MediaDataReceived, and Release closes
 * every channel before shutting the native libraries down.
 */
using System;
using System.Collections.Generic;

using log4net;

using VideoClient.IPCameraManager.IPCameraChannel;
using VideoClient.IPCameraManager.CommandParameters;
using VideoClient.Interop;
using VideoClient.IPCameraManager.Enumeration;

namespace VideoClient.IPCameraManager
{
    /// <summary>
    /// Holds at most one channel per device ID. Initialize or InitializePlayer must succeed before
    /// any other method is called, because the channel map and voice list are only created there.
    /// </summary>
    public class IPCameraMgr
    {
        /// <summary>
        /// Passed to Tutk_avInitialize in Initialize; the channel map itself has no size limit.
        /// </summary>
        private const int MAX_CHANNEL_NUMBER = 8;
        private const int UDP_PORT = 0;

        /// <summary>
        /// Raised synchronously with the originating channel for each data event from a stored
        /// channel, so handlers run on whatever thread the channel raises DataReceived from.
        /// </summary>
        public event Action<IIPCameraChannel, DataReceivedEventArgs> MediaDataReceived;

        private static readonly ILog logger = LogManager.GetLogger("IPCameraMgr");


        /// <summary>
        /// Only channels whose Initialize and Open both returned 0 are stored; entries leave
        /// through CloseIPCameraChannel or Release.
        /// </summary>
        Dictionary<string, IIPCameraChannel> cameraChannelMap;

        /// <summary>
        /// 需要说话的设备的DeviceId list
        /// </summary>
        List<String> voiceList;

        /// <summary>
        /// 在程序打开的时候调用一次，保证所有IPCamera都能连接上
        /// </summary>
        public int Initialize(Dictionary<string, object> setting)
        {
            // A nonzero IOTC result counts as failure; on any failure both initializers return 1
            // and create neither collection.
            int iotcCode = InteropConstants.Tutk_IOTC_Initialize2(UDP_PORT);
            if (iotcCode != 0)
            {
                logger.WarnFormat("IPCameraMgr初始化失败, InteropConstants.Tutk_IOTC_Initialize2失败, IOTCCode = {0}", iotcCode);
                return 1;
            }

            // Unlike the IOTC check, only a negative AV result counts as failure; zero or positive
            // values pass.
            int avCode = InteropConstants.Tutk_avInitialize(MAX_CHANNEL_NUMBER);
            if (avCode < 0)
            {
                logger.WarnFormat("IPCameraMgr初始化失败, InteropConstants.Tutk_IOTC_Initialize2失败, AVCode = {0}", avCode);
                return 1;
            }

            // Each successful initialization replaces both collections with empty ones.
            cameraChannelMap = new Dictionary<string, IIPCameraChannel>();
            voiceList = new List<string>();
            logger.InfoFormat("IPCameraMgr初始化成功");
            return 0;
        }

        public int InitializePlayer(Dictionary<string, Object> setting)
        {
            // Initializes only the player library, not IOTC or AV, but creates the same
            // collections so the channel methods work after either initializer.
            int iotcCode = InteropConstants.VideoPlayerTutk_Init(InteropConstants.PlayerOSInitType.OS_Windows7);
            if (iotcCode != 0)
            {
                logger.WarnFormat("初始化失败, InteropConstants.VideoPlayerTutk_Init失败, IOTCCode = {0}", iotcCode);
                return 1;
            }

            cameraChannelMap = new Dictionary<string, IIPCameraChannel>();
            voiceList = new List<string>();
            logger.InfoFormat("IPCameraMgr初始化成功");
            return 0;
        }

        public int Release()
        {
            logger.Info("开始释放IPCameraMgr占用的资源");
            // Channels are closed and released first, while the native libraries are still
            // initialized.
            foreach (IIPCameraChannel mediaChannel in cameraChannelMap.Values)
            {
                ReleaseIPCameraChannel(mediaChannel);
            }
            cameraChannelMap.Clear();

            // Deinitialization errors are logged and swallowed, so Release reports 0 in every
            // case.
            try
            {
                InteropConstants.Tutk_IOTC_DeInitialize();
                int avCode = InteropConstants.Tutk_avDeInitialize();
                if (avCode != 0)
                {
                    logger.WarnFormat("InteropConstants.Tutk_avDeInitialize调用失败, AVCode = {0}", avCode);
                }
            }
            catch (Exception e)
            {
                logger.Error("释放Tutk异常", e);
            }

            logger.Info("IPCameraMgr释放完毕");
            return 0;
        }

        public IPCameraChannelStatusEnum TestChannelStatus(string deviceID)
        {
            IIPCameraChannel mediaChannel;
            if (!cameraChannelMap.TryGetValue(deviceID, out mediaChannel))
            {
                // An ID with no stored channel is reported as Closed rather than as an error.
                return IPCameraChannelStatusEnum.Closed;
            }

            return mediaChannel.Status;
        }

        /// <summary>
        /// 根据不同的IPCamera的类型，创建不同的IPCameraChannel
        /// </summary>
        /// <param name="channelCfg"></param>
        /// <returns></returns>
        public int OpenIPCameraChannel(IPCameraChannelConfig channelCfg)
        {
            IIPCameraChannel mediaChannel;

            // An existing channel for the ID is kept as it is and 0 is returned; the new config,
            // including its account and password, is not applied.
            if (!cameraChannelMap.TryGetValue(channelCfg.DeviceID, out mediaChannel))
            {
                // Throws NotSupportedException for any type other than Tutk, and the exception is
                // not caught here.
                mediaChannel = CreateIPCameraChannel(channelCfg);

                // A nonzero Initialize result is returned directly and nothing is stored.
                int ret = mediaChannel.Initialize(channelCfg);
                if (ret != 0)
                {
                    return ret;
                }

                // The account and password come from the Tutk-specific config type.
                IPCameraChannelConfigTutk channelCfgTutk = channelCfg as IPCameraChannelConfigTutk;
                OpenChannelParameter param = new OpenChannelParameter
                {
                    DeviceID = channelCfg.DeviceID,
                    Account = channelCfgTutk.Account,
                    Password = channelCfgTutk.Password
                };

                ret = mediaChannel.Open(param);
                if (ret != 0)
                {
                    // Open has already closed the session it got; the channel is not stored.
                    mediaChannel.Release();
                    return ret;
                }

                // Handlers are attached only after Open succeeds, so a channel that failed never
                // feeds events into the manager.
                mediaChannel.StatusChanged += MediaChannel_StatusChanged;
                mediaChannel.DataReceived += MediaChannel_DataReceived;

                // Storing the channel last means the map never holds one that failed to initialize
                // or open.
                cameraChannelMap[channelCfg.DeviceID] = mediaChannel;
            }

            return 0;
        }

        public int CloseIPCameraChannel(string deviceID)
        {
            IIPCameraChannel mediaChannel;
            if (cameraChannelMap.TryGetValue(deviceID, out mediaChannel))
            {
                // The ID is also dropped from the voice list, so a later StartVoiceCall on a
                // reopened channel isn't skipped as already talking.
                ReleaseIPCameraChannel(mediaChannel);
                cameraChannelMap.Remove(deviceID);
                voiceList.Remove(deviceID);
                return 0;
            }
            else
            {
                logger.WarnFormat("关闭MediaChannel失败, 不存在MediaChannel, deviceID = {0}", deviceID);
                return AppConstants.CODE_CHANNEL_NOT_OPENED;
            }
        }

        public int OpenVideo(CommandParameter parameter)
        {
            IIPCameraChannel mediaChannel;

            if (!cameraChannelMap.TryGetValue(parameter.DeviceID, out mediaChannel))
            {
                logger.WarnFormat("打开视频失败, 不存在MediaChannel, deviceID = {0}", parameter.DeviceID);
                return AppConstants.CODE_CHANNEL_NOT_OPENED;
            }

            // Any nonzero code from the channel is passed back unchanged.
            int ret = mediaChannel.OpenVideo(parameter);
            if (ret != 0)
            {
                return ret;
            }

            return 0;
        }

        public int CloseVideo(string deviceID)
        {
            IIPCameraChannel mediaChannel;

            if (cameraChannelMap.TryGetValue(deviceID, out mediaChannel))
            {
                mediaChannel.CloseVideo();
            }
            else
            {
                logger.WarnFormat("关闭视频失败, 没找到MediaChannel, deviceID = {0}", deviceID);
                return AppConstants.CODE_CHANNEL_NOT_OPENED;
            }
            return 0;
        }
        public int OpenAudio(CommandParameter parameter)
        {
            IIPCameraChannel mediaChannel;

            if (!cameraChannelMap.TryGetValue(parameter.DeviceID, out mediaChannel))
            {
                logger.WarnFormat("打开音频失败, 不存在MediaChannel, deviceID = {0}", parameter.DeviceID);
                return AppConstants.CODE_CHANNEL_NOT_OPENED;
            }

            // OpenAudio, StartRecord, SwitchVideoQuality and PTZControl each return the channel's
            // own code as it is.
            return mediaChannel.OpenAudio(parameter);
        }

        public int CloseAudio(string deviceID)
        {
            IIPCameraChannel mediaChannel;

            if (cameraChannelMap.TryGetValue(deviceID, out mediaChannel))
            {
                mediaChannel.CloseAudio();
            }
            else
            {
                logger.WarnFormat("关闭音频失败, 不存在MediaChannel, deviceID = {0}", deviceID);
                return AppConstants.CODE_CHANNEL_NOT_OPENED;
            }

            return 0;
        }

        public int StartRecord(CommandParameter parameter)
        {
            IIPCameraChannel mediaChannel;

            if (!cameraChannelMap.TryGetValue(parameter.DeviceID, out mediaChannel))
            {
                logger.WarnFormat("录像失败, 不存在MediaChannel, deviceID = {0}", parameter.DeviceID);
                return AppConstants.CODE_CHANNEL_NOT_OPENED;
            }

            return mediaChannel.StartRecord(parameter);
        }

        public int StopRecord(string did)
        {
            IIPCameraChannel mediaChannel;
            // A missing channel returns CODE_CHANNEL_NOT_OPENED here without the warning that the
            // other commands log.
            if (cameraChannelMap.TryGetValue(did, out mediaChannel))
            {
                mediaChannel.StopRecord();
                return 0;
            }
            return AppConstants.CODE_CHANNEL_NOT_OPENED;
        }

        public int SwitchVideoQuality(string did, VideoQualityEnum quality)
        {
            IIPCameraChannel mediaChannel;
            if (!cameraChannelMap.TryGetValue(did, out mediaChannel))
            {
                logger.WarnFormat("切换清晰度失败, 不存在MediaChannel, did = {0}", did);
                return AppConstants.CODE_CHANNEL_NOT_OPENED;
            }

            return mediaChannel.SwitchVideoQuality(quality);
        }

        public int PTZControl(CommandParameter parameter)
        {
            IIPCameraChannel mediaChannel;

            if (!cameraChannelMap.TryGetValue(parameter.DeviceID, out mediaChannel))
            {
                logger.WarnFormat("PTZControl失败, 不存在MediaChannel, deviceID = {0}", parameter.DeviceID);
                return AppConstants.CODE_CHANNEL_NOT_OPENED;
            }

            return mediaChannel.PTZControl(parameter);
        }

        public int StartVoiceCall(string deviceID)
        {
            // A repeat call for an ID already talking returns 0 without calling the channel again.
            if (voiceList.Contains(deviceID)) return 0;
            IIPCameraChannel mediaChannel;

            if (!cameraChannelMap.TryGetValue(deviceID, out mediaChannel))
            {
                logger.WarnFormat("PTZControl失败, 不存在MediaChannel, deviceID = {0}", deviceID);
                return AppConstants.CODE_CHANNEL_NOT_OPENED;
            }
            int avCode = mediaChannel.StartVoiceCall();
            if (avCode!=0) return avCode;
            // The ID is added only after the channel reports 0, so a failed start can be retried.
            voiceList.Add(deviceID);
            return 0;
        }

        public int StopVoiceCall(string deviceID)
        {
            IIPCameraChannel mediaChannel;

            if (!cameraChannelMap.TryGetValue(deviceID, out mediaChannel))
            {
                logger.WarnFormat("StopCalling失败, 不存在MediaChannel, deviceID = {0}", deviceID);
                return AppConstants.CODE_CHANNEL_NOT_OPENED;
            }

            // The ID is removed from the voice list whatever the channel's stop call does, so the
            // next StartVoiceCall reaches the channel again.
            mediaChannel.StopVoiceCall();
            voiceList.Remove(deviceID);
            return 0;
        }

        private IIPCameraChannel CreateIPCameraChannel(IPCameraChannelConfig channelCfg)
        {
            // Tutk is the only type handled; any other value throws.
            switch (channelCfg.Type)
            {
                case IPCameraChannelTypeEnum.Tutk:
                    return new IPCameraChannelTutk();
                default:
                    throw new NotSupportedException();
            }
        }

        private void ReleaseIPCameraChannel(IIPCameraChannel mediaChannel)
        {
            // Handlers are detached before Close, so no status or data events reach the manager
            // while the channel shuts down. Close then Release is the teardown order for every
            // stored channel.
            mediaChannel.StatusChanged -= MediaChannel_StatusChanged;
            mediaChannel.DataReceived -= MediaChannel_DataReceived;
            mediaChannel.Close();
            mediaChannel.Release();
        }

        private byte[] WrapAudioData(byte[] buf)
        {
            int frameLen = buf.Length;
            const int exlen = 4;

            int bufferLen = frameLen + exlen;

            byte[] buffer = new byte[bufferLen];
            Buffer.BlockCopy(buf, 0, buffer, 0, frameLen);

            byte[] lenLow = new byte[] { (byte)(frameLen & 0xff) };
            byte[] lenHigh = new byte[] { (byte)(frameLen >> 8 & 0xff) };

            Buffer.BlockCopy(lenHigh, 0, buffer, frameLen, 1);
            Buffer.BlockCopy(lenLow, 0, buffer, frameLen + 1, 1);

            int crc = 0;
            for (int i = 0; i < frameLen; i++)
            {
                crc += buf[i];
            }
            byte[] chkcrc = new byte[] { (byte)(crc & 0xff) };
            Buffer.BlockCopy(chkcrc, 0, buffer, frameLen + 2, 1);

            byte[] chkend = new byte[] { 0xac };
            Buffer.BlockCopy(chkend, 0, buffer, frameLen + 3, 1);

            return buffer;
        }


        private void MediaChannel_StatusChanged(object sender, IPCameraChannelStatusEnum status)
        {
        }

        private void MediaChannel_DataReceived(object sender, DataReceivedEventArgs args)
        {

            // Checking for subscribers avoids invoking a null delegate when nothing is listening;
            // the sender is passed on as the channel that raised the data.
            if (MediaDataReceived!=null)
            {
                 MediaDataReceived(sender as IIPCameraChannel, args);
            }
        }

    }
}
