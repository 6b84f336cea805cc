/*
 * Drives one camera connection through native Tutk IOTC/AV calls and turns what comes back into
 * frame-handler calls, status events and optional raw recording files. Open obtains a session ID,
 * connects by UID, checks the session and starts an AV client; the resulting sessionID and avIndex
 * are used by every later media, PTZ and voice-call method, so Open must succeed first. OpenVideo
 * and OpenAudio send start requests, allocate unmanaged buffers and start background threads that
 * poll frames into those buffers and hand them to the frame handler and, while isRecording is set,
 * to the record files. StartVoiceCall dials the device, takes two free IOTC channels, starts an AV
 * server on one for outgoing audio and runs a timer that exchanges keepalive messages on the other
 * under keepAliveSyncRoot. Each Close/Stop method stops the matching thread or timer before it
 * frees the buffers that thread or timer uses.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using VideoClient.Interop;
using VideoClient.IPCameraManager.CommandParameters;
using VideoClient.IPCameraManager.Enumeration;
using VideoClient.IPCameraManager.AVFrameHandler;
using System.IO;
using System.Timers;

namespace VideoClient.IPCameraManager.IPCameraChannel
{
    /// <summary>
    /// Tutk摄像头媒体通道实现类
    /// </summary>
    public class IPCameraChannelTutk : IIPCameraChannel
    {
        #region ctor

        /// <summary>
        /// Does nothing; the channel has no configuration until Initialize stores one.
        /// </summary>
        public IPCameraChannelTutk()
        {
        }

        #endregion

        #region IIPCameraChannel Members

        /// <summary>
        /// Returns the Tutk config stored by Initialize; it is null before Initialize and after
        /// Release.
        /// </summary>
        public IPCameraChannelConfig Config
        {
            get { return this.channelCfg; }
        }

        /// <summary>
        /// Reads DeviceID through channelCfg, so it throws NullReferenceException before Initialize
        /// or after Release.
        /// </summary>
        public string ID
        {
             get { return this.channelCfg.DeviceID; }
        }

        /// <summary>
        /// Raised synchronously from NotifyStatusChanged on whichever thread changes the status,
        /// after the status field has already been updated.
        /// </summary>
        public event Action<object, IPCameraChannelStatusEnum> StatusChanged;

        /// <summary>
        /// Starts as Closed and changes only through NotifyStatusChanged.
        /// </summary>
        public IPCameraChannelStatusEnum Status
        {
            get { return this.status; }
        }

        /// <summary>
        /// Raised through NotifyDataReceived with this channel as sender.
        /// </summary>
        public event Action<object, DataReceivedEventArgs> DataReceived;

        /// <summary>
        /// 初始化媒体通道
        /// </summary>
        /// <param name="channelCfg"></param>
        /// <returns></returns>
        public int Initialize(IPCameraChannelConfig channelCfg)
        {
            // The cast throws InvalidCastException unless the config is an
            // IPCameraChannelConfigTutk; that config supplies the UID, buffer sizes, timeouts and
            // keepalive interval read by the other methods.
            this.channelCfg = (IPCameraChannelConfigTutk)channelCfg;
            // Returns 0 on every call.
            return 0;
        }

        /// <summary>
        /// 释放媒体通道
        /// </summary>
        /// <returns></returns>
        public int Release()
        {
            // Only drops the config reference; every later call that reads channelCfg (ID, Open,
            // buffer allocation, the receive loops) throws until Initialize runs again.
            this.channelCfg = null;
            return 0;
        }

        /// <summary>
        /// 打开媒体通道
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public int Open(CommandParameter parameter)
        {
            logger.Info("开始打开媒体通道");

            // Opening is reported before any native call, so a listener sees Opening followed by
            // either Error or Opened.
            NotifyStatusChanged(IPCameraChannelStatusEnum.Opening);

            // The cast throws InvalidCastException for any other parameter type; Account and
            // Password from it are used in step 4.
            OpenChannelParameter param = (OpenChannelParameter)parameter;
           
            //Step1：调用InteropConstants.Tutk_IOTC_Get_SessionID 
            this.sessionID = InteropConstants.Tutk_IOTC_Get_SessionID();
            // A negative session ID is an error code, and it stays in the sessionID field; no
            // connection exists yet, so there is nothing to stop or close.
            if (this.sessionID < 0)
            {
                NotifyStatusChanged(IPCameraChannelStatusEnum.Error);
                logger.WarnFormat("打开媒体通道失败, InteropConstants.Tutk_IOTC_Get_SessionID失败, IOTCCode = {0}", sessionID);
                return 1;
            }

            //Step2：调用InteropConstants.Tutk_IOTC_Connect_ByUID_Parallel
            int iotcCode = InteropConstants.Tutk_IOTC_Connect_ByUID_Parallel(this.channelCfg.cszUID,this.sessionID);
            // From here on a session ID exists, so each failure path stops the connect attempt and
            // closes the session before reporting Error, in the same order Close uses.
            if (iotcCode < 0)
            {
                InteropConstants.Tutk_IOTC_Connect_Stop_BySID(this.sessionID);
                InteropConstants.Tutk_IOTC_Session_Close(this.sessionID);
                NotifyStatusChanged(IPCameraChannelStatusEnum.Error);
                logger.WarnFormat("打开媒体通道失败, InteropConstants.Tutk_IOTC_Connect_ByUID_Parallel失败, IOTCCode = {0}", iotcCode);
                return 1;
            }

            //Step3：调用InteropConstants.Tutk_IOTC_Session_Check
            InteropConstants.st_SInfo stSInfo;
            // Session_Check fills stSInfo with the remote endpoint; any non-zero result counts as
            // failure here, while the other steps only treat negative codes as failure.
            iotcCode = InteropConstants.Tutk_IOTC_Session_Check(this.sessionID, out stSInfo);
            if (iotcCode != 0)
            {
                InteropConstants.Tutk_IOTC_Connect_Stop_BySID(this.sessionID);
                InteropConstants.Tutk_IOTC_Session_Close(this.sessionID);
                NotifyStatusChanged(IPCameraChannelStatusEnum.Error);
                logger.WarnFormat("打开媒体通道失败, InteropConstants.Tutk_IOTC_Session_Check失败, IOTCCode = {0}", iotcCode);
                return 1;
            }
                           
            // RemoteIP arrives as raw bytes and is decoded with Encoding.Default for the log line
            // only.
            logger.InfoFormat("设备IP = {0}, Port = {1}, Mode = {2}", Encoding.Default.GetString(stSInfo.RemoteIP), stSInfo.RemotePort, stSInfo.Mode);

            //Step4：调用InteropConstants.Tutk_avClientStart
            uint outServType;
            // The AV client authenticates with the account and password from the open parameter
            // and waits up to the configured ConnectTimeout; the returned index is the avIndex
            // every IO control and frame read uses.
            this.avIndex = InteropConstants.Tutk_avClientStart( 
                this.sessionID,
                param.Account,
                param.Password,
                channelCfg.ConnectTimeout,
                out outServType,
                0);

            // A negative avIndex is an error code; the session is torn down the same way as in the
            // earlier steps.
            if (this.avIndex < 0)
            {
                InteropConstants.Tutk_IOTC_Connect_Stop_BySID(this.sessionID);
                InteropConstants.Tutk_IOTC_Session_Close(this.sessionID);
                NotifyStatusChanged(IPCameraChannelStatusEnum.Error);
                logger.WarnFormat("打开媒体通道失败, InteropConstants.Tutk_avClientStart失败, AVCode = {0}", avIndex);
                return 1;
            }

            // Opened is reported only after all four steps succeed; failures return the literal 1
            // rather than an AppConstants code.
            NotifyStatusChanged(IPCameraChannelStatusEnum.Opened);

            logger.Info("打开媒体通道完毕");

            return AppConstants.CODE_SUCCESS;
        }

        /// <summary>
        /// 关闭媒体通道
        /// </summary>
        /// <returns></returns>
        public int Close()
        {
            logger.Info("开始关闭媒体通道");

            // Closing is reported before anything is stopped, and Closed is reported at the end
            // even if the native stop calls throw.
            NotifyStatusChanged(IPCameraChannelStatusEnum.Closing);

            #region IO消息线程相关

            // The IO message thread is aborted and its reference dropped so a later Close skips
            // it.
            if (this.recvIOMsgThread != null)
            {
                try
                {
                    this.recvIOMsgThread.Abort();
                }
                catch (ThreadAbortException ex)
                {
                }
                this.recvIOMsgThread = null;
            }
            #endregion
            //调用Tutk_avClientStop,Tutk_IOTC_Connect_Stop_BySID, Tutk_IOTC_Session_Close
            try
            {
                // Teardown runs in reverse of Open: AV client first, then the connect, then the
                // session itself.
                InteropConstants.Tutk_avClientStop(avIndex);
                InteropConstants.Tutk_IOTC_Connect_Stop_BySID(sessionID);
                InteropConstants.Tutk_IOTC_Session_Close(sessionID);
            }
            catch (Exception ex)
            {
                // A native exception is logged and not rethrown, so the finally block still resets
                // the IDs and Close still reports Closed and returns success.
                logger.Error("关闭Tutk通道异常", ex);
            }
            finally
            {
                // Both IDs go back to -1, the same values the fields start with before Open.
                this.sessionID = -1;
                this.avIndex = -1;
                // The IO message buffer is freed only when allocated and then zeroed, so a second
                // Close does not free it twice.
                if (this.iOMsgPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(this.iOMsgPtr);
                    this.iOMsgPtr = IntPtr.Zero;
                }
            }

            NotifyStatusChanged(IPCameraChannelStatusEnum.Closed);

            logger.Info("关闭媒体通道完毕");

            return AppConstants.CODE_SUCCESS;
        }

        #endregion


        #region 视频

        #region Public

        /// <summary>
        /// 打开视频（参数1：视频清晰度）
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public int OpenVideo(CommandParameter param)
        {
            logger.Info("开始打开视频");

            // The cast throws InvalidCastException for any other parameter type; AVFrameHandler on
            // it may be null, in which case frames are received but not rendered.
            OpenVideoParameter videoParam = (OpenVideoParameter)param;

            //通知摄像头打开关闭音视频模块
            byte[] sndDataDelayBuf = new byte[2];
            // The delay request carries two zero bytes and is sent before the start request; if it
            // fails nothing is started and no buffers are allocated.
            int sndDataDelayCode = InteropConstants.Tutk_avSendIOCtrl(this.avIndex, (int)InteropConstants.AVIOCtrlType.IOTYPE_INNER_SND_DATA_DELAY, sndDataDelayBuf, 2);
            if (sndDataDelayCode != AppConstants.CODE_SUCCESS)
            {
                logger.WarnFormat("播放视频失败, InteropConstants.Tutk_avSendIOCtrl失败, AVIOCtrlType = {0} AVCode = {1}", InteropConstants.AVIOCtrlType.IOTYPE_INNER_SND_DATA_DELAY, sndDataDelayCode);
                return 1;
            }     
            
            byte[] ioctrlBuf = new byte[8];

            // The start request carries eight zero bytes; failure returns 1 before the handler is
            // initialized or any buffer is allocated.
            int avCode = InteropConstants.Tutk_avSendIOCtrl(this.avIndex, (int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_START, ioctrlBuf, 8);
            if (avCode != AppConstants.CODE_SUCCESS)
            {
                logger.WarnFormat("播放视频失败, InteropConstants.Tutk_avSendIOCtrl失败, AVIOCtrlType = {0} AVCode = {1}", InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_START,avCode);
                return 1;
            }

            // A handler that fails Initialize is still kept; the receive thread checks its Status
            // on every frame and skips rendering unless it is Opened.
            if (videoParam.AVFrameHandler != null)
            {
                this.avFrameHandler = videoParam.AVFrameHandler;
                avCode = this.avFrameHandler.Initialize();
                if (avCode != AppConstants.CODE_SUCCESS)
                {
                    logger.WarnFormat("打开视频渲染器失败, code = {0}", avCode);
                }
            }

            //分配视频数据缓冲区和帧头数据缓冲区
            this.videoPtr = Marshal.AllocHGlobal(this.channelCfg.VideoBufferSize);
            // The header buffer is sized to the marshalled FRAMEINFO_t; both buffers belong to
            // this channel until CloseVideo frees them.
            this.videoFrameInfoPtr = Marshal.AllocHGlobal(FrameInfoSize);

            //开始接收视频数据
            this.recvVideoThread = new Thread(ReceiveVideoStreamThreadProcess);
            // As a background thread it does not keep the process alive on exit.
            this.recvVideoThread.IsBackground = true;
            // avIndex is passed as the thread's start state, so the loop keeps using the index it
            // started with even after Close resets the field.
            this.recvVideoThread.Start(this.avIndex);
            
            logger.Info("打开视频成功");

            return AppConstants.CODE_SUCCESS;
        }

        /// <summary>
        /// 关闭视频
        /// </summary>
        /// <returns></returns>
        public int CloseVideo()
        {
            logger.Info("开始关闭视频");

            //中断视频数据线程
            if (this.recvVideoThread != null)
            {
                try
                {
                    // The thread is aborted, and waited for, before the handler is released and
                    // the buffers are freed below, because the thread uses all three.
                    this.recvVideoThread.Abort();
                    this.recvVideoThread.Join();
                }
                catch (ThreadAbortException ex)
                {
                }
                this.recvVideoThread = null;
            }

            //释放RTP流
            if (this.avFrameHandler != null)
            {
                // Release is called only on a handler that reached Opened; the reference is
                // dropped in either case so the receive path and a later OpenVideo start clean.
                if (this.avFrameHandler.Status == HandlerStatusEnum.Opened)
                {
                    this.avFrameHandler.Release();
                }
                this.avFrameHandler = null;
            }

            try
            {
                //清空本地Buffer消息
                int avCode = InteropConstants.Tutk_avClientCleanLocalBuf(this.avIndex);
                // A failed buffer clean is only logged; the stop request is still sent.
                if (avCode < 0)
                {
                    logger.WarnFormat("关闭视频失败, InteropConstants.Tutk_avClientCleanLocalBuf调用失败, AVCode = {0}", avCode);
                }

                byte[] ioctrlBuf = new byte[8];

                // The stop request mirrors the start request with eight zero bytes; a failure is
                // logged and CloseVideo still returns success.
                avCode = InteropConstants.Tutk_avSendIOCtrl(this.avIndex, (int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_STOP, ioctrlBuf, 8);
                if (avCode != AppConstants.CODE_SUCCESS)
                {
                    logger.WarnFormat("关闭视频失败, avSendIOCtrl失败, IOType = {0}, AVCode = {1}", InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_STOP, avCode);
                }   
            }
            catch (Exception ex)
            {
                logger.Error("发送关闭视频消息异常", ex);
            }
            finally
            {
                // The buffers are freed in finally so they are released even if a native call
                // throws, and zeroed so a repeated CloseVideo skips them.
                if (this.videoPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(this.videoPtr);
                    this.videoPtr = IntPtr.Zero;
                }

                if (this.videoFrameInfoPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(this.videoFrameInfoPtr);
                    this.videoFrameInfoPtr = IntPtr.Zero;
                }
            }

            logger.Info("关闭视频完毕");

            return AppConstants.CODE_SUCCESS;
        }

        /// <summary>
        /// 切换视频清晰度
        /// </summary>
        /// <param name="quality"></param>
        /// <returns></returns>
        public int SwitchVideoQuality(VideoQualityEnum quality)
        {
            // Builds an 8-byte payload: bytes 0 to 3 hold the channel (0) little-endian and byte 4
            // holds the quality's enum value; for a quality whose value is 2 the payload is 00 00
            // 00 00 02 00 00 00.
            byte[] data = new byte[8];
            uint channel = 0;
            data[0] = (byte)(channel);
            data[1] = (byte)(channel >> 8);
            data[2] = (byte)(channel >> 16);
            data[3] = (byte)(channel >> 24);
            data[4] = (byte)quality;

            // Sent on the avIndex from Open, so it needs an opened channel; failure returns 1.
            int code = InteropConstants.Tutk_avSendIOCtrl(this.avIndex, (int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_SETSTREAMCTRL_REQ, data, data.Length);
            if (code != AppConstants.CODE_SUCCESS)
            {
                logger.WarnFormat("切换清晰度失败, InteropConstants.Tutk_avSendIOCtrl失败, AVIOCtrlType = {0} AVCode = {1}", InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_SETSTREAMCTRL_REQ, code);
                return 1;
            }

            logger.Info("切换清晰度成功");

            return AppConstants.CODE_SUCCESS;
        }

        #endregion

        #region Private

        /// <summary>
        /// Runs on the video thread started by OpenVideo and loops until the session reports
        /// closed, timed out or invalid, or the thread is aborted.
        /// </summary>
        private void ReceiveVideoStreamThreadProcess(object state)
        {
            // The state is the boxed avIndex passed to Thread.Start.
            int index = (int)state;

            while (true)
            {
                try
                {
                    int outBufSize;
                    int outFrmSize;
                    int actualFrameSize;
                    int frameIndex;

                    // The native call writes the frame bytes into videoPtr (capacity
                    // VideoBufferSize) and the frame header into videoFrameInfoPtr; a positive
                    // return is the frame length and a negative one is an error code.
                    int avCode = InteropConstants.Tutk_avRecvFrameData2(index, 
                        this.videoPtr, this.channelCfg.VideoBufferSize,
                        out outBufSize, out outFrmSize, 
                        this.videoFrameInfoPtr, FrameInfoSize, 
                        out actualFrameSize, out frameIndex);

                    // No data yet: sleep 10 ms so the loop does not spin on the CPU while waiting.
                    if (avCode == InteropConstants.ENUM_AV_ER_CODE.AV_ER_DATA_NOREADY)
                    {
                        Thread.Sleep(10);
                        continue;
                    }
                    else if (avCode == InteropConstants.ENUM_AV_ER_CODE.AV_ER_LOSED_THIS_FRAME)
                    {
                        // A lost frame is dropped and the next read is tried at once.
                        continue;
                    }
                    else if (avCode == InteropConstants.ENUM_AV_ER_CODE.AV_ER_INCOMPLETE_FRAME)
                    {
                        // An incomplete frame is dropped the same way; its bytes are never
                        // recorded or rendered.
                        continue;
                    }
                    else if (avCode == InteropConstants.ENUM_AV_ER_CODE.AV_ER_SESSION_CLOSE_BY_REMOTE)
                    {
                        // The remote side closed the session, so the thread ends; no status change
                        // is raised from here.
                        return;
                    }
                    else if (avCode == InteropConstants.ENUM_AV_ER_CODE.AV_ER_REMOTE_TIMEOUT_DISCONNECT)
                    {
                        // A remote timeout ends the thread the same way.
                        return;
                    }
                    else if (avCode == InteropConstants.CODE_TUTK_IOTC_ER_INVALID_SID)
                    {
                        // An invalid session ID, as after Close has closed the session, also ends
                        // the thread.
                        return;
                    }
                    else if (avCode > 0)
                    {    
                        // Only a positive code reaches here, and it is the frame length in bytes;
                        // zero and any other negative code fall through and the loop polls again.
                        InteropConstants.FRAMEINFO_t frameInfo = (InteropConstants.FRAMEINFO_t)Marshal.PtrToStructure(this.videoFrameInfoPtr, typeof(InteropConstants.FRAMEINFO_t));

                        logger.DebugFormat("接收到视频数据, size = {0}, index = {1}", avCode, frameIndex);

                        //录像
                        if (this.isRecording)
                        {
                            // Exactly avCode bytes are copied out and appended to the video file,
                            // with no frame header, so the file is the frames back to back.
                            byte[] videoData = new byte[avCode];
                            Marshal.Copy(this.videoPtr, videoData, 0, avCode);
                            this.videoFs.Write(videoData, 0, avCode);
                        }

                        //渲染视频
                        if (this.avFrameHandler != null)
                        {
                            if (this.avFrameHandler.Status == HandlerStatusEnum.Opened)
                            {
                                // The handler receives the unmanaged pointers themselves; their
                                // contents stay valid only until the next receive overwrites them.
                                this.avFrameHandler.HandleVideoFrame(this.videoPtr, avCode, this.videoFrameInfoPtr);
                            }
                            else
                            {
                                logger.Debug("渲染视频失败, 初始化VideoRendere失败");
                            }
                        }
                    }
                }
                catch (ThreadAbortException ex)
                {
                }
                catch (Exception ex)
                {
                    // Other exceptions are logged and the loop continues, so one failing frame
                    // does not end the thread; a ThreadAbortException, though caught above, is
                    // raised again by the runtime at the end of its catch block, so Abort still
                    // ends the loop.
                    logger.Error("接收视频数据异常", ex);
                }
            }
        }

        #endregion

        #endregion

        #region 音频

        #region Public

        /// <summary>
        /// 打开音频
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public int OpenAudio(CommandParameter parameter)
        {
            logger.Info("开始打开音频");

            byte[] openAudioReqData = new byte[8];
            // The audio start request carries eight zero bytes; on failure nothing is allocated
            // and no thread is started.
            int avCode = InteropConstants.Tutk_avSendIOCtrl(this.avIndex, (int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_AUDIOSTART, openAudioReqData, 8);
            if (avCode != AppConstants.CODE_SUCCESS)
            {
                logger.WarnFormat("打开音频失败, InteropConstants.Tutk_avSendIOCtrl失败, AVIOCtrlType = {0} AVCode = {1}", 
                    InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_AUDIOSTART, avCode);
                return 1;
            }

            //分配音频数据缓冲区和帧头数据缓冲区
            this.audioPtr = Marshal.AllocHGlobal(this.channelCfg.AudioBufferSize);
            // Audio has its own header buffer, separate from the video one, because both receive
            // threads may run at once.
            this.audioFrameInfoPtr = Marshal.AllocHGlobal(FrameInfoSize); 

            //开始接收音频数据
            this.recvAudioThread = new Thread(ReceiveAudioStreamThreadProcess);
            // A background thread, like the video receiver, so it does not keep the process alive.
            this.recvAudioThread.IsBackground = true;
            // avIndex is passed as the start state, so the loop keeps the index it started with.
            this.recvAudioThread.Start(this.avIndex);

            logger.Info("打开音频成功");

            return AppConstants.CODE_SUCCESS;
        }

        /// <summary>
        /// 关闭音频
        /// </summary>
        /// <returns></returns>
        public int CloseAudio()
        {
            logger.Info("开始关闭音频");

            //中断音频数据线程
            if (this.recvAudioThread != null)
            {
                try
                {
                    // The thread is aborted, and waited for, before the buffers are freed in
                    // finally, because it reads into them.
                    this.recvAudioThread.Abort();
                    this.recvAudioThread.Join();
                }
                catch (ThreadAbortException ex)
                {
                }
                // Clearing the reference lets a later OpenAudio start a new thread.
                this.recvAudioThread = null;
            }            

            try
            {
                byte[] closeAudioReqData = new byte[8];
                // The stop request mirrors the start request; a failure is logged and CloseAudio
                // still returns success.
                int avCode = InteropConstants.Tutk_avSendIOCtrl(this.avIndex, (int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_AUDIOSTOP, closeAudioReqData, 8);
                if (avCode != AppConstants.CODE_SUCCESS)
                {
                    logger.WarnFormat("关闭音频失败, avSendIOCtrl失败, IOType = {0}, AVCode = {1}", InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_AUDIOSTOP, avCode);
                }   
            }
            catch (Exception ex)
            {
                logger.Error("发送关闭音频消息异常", ex);
            }
            finally
            {
                // Freed in finally and zeroed so a repeated CloseAudio skips them.
                if (this.audioPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(this.audioPtr);
                    this.audioPtr = IntPtr.Zero;
                }

                if (this.audioFrameInfoPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(this.audioFrameInfoPtr);
                    this.audioFrameInfoPtr = IntPtr.Zero;
                }
            }

            logger.Info("关闭音频完毕");

            return AppConstants.CODE_SUCCESS;
        }
      
        #endregion

        #region Private

        /// <summary>
        /// Runs on the audio thread started by OpenAudio and loops until the buffer check or a read
        /// reports a fatal code, or the thread is aborted.
        /// </summary>
        private void ReceiveAudioStreamThreadProcess(object state)
        {
            int index = (int)state;

            while (true)
            {
                try
                {
                    int outFrmInfoSize;

                    // The check returns how many audio frames are buffered; a negative value is an
                    // error and ends the thread.
                    int avCode = InteropConstants.Tutk_avCheckAudioBuf(index);
                    if (avCode < 0)
                    {
                        return;
                    }

                    if (avCode < 3) // 接收端Buffer里的音讯少于3个，先暂停让Buffer收一下counts>3再来读取
                    {
                        Thread.Sleep(10);
                        continue;
                    }
                        
                    // Reads one audio frame into audioPtr (capacity AudioBufferSize) and its
                    // header into audioFrameInfoPtr; a positive return is the frame length.
                    avCode = InteropConstants.Tutk_avRecvAudioData(index, 
                        this.audioPtr, this.channelCfg.AudioBufferSize, 
                        this.audioFrameInfoPtr, FrameInfoSize, 
                        out outFrmInfoSize);

                    // A lost frame is skipped and the loop polls again.
                    if (avCode == InteropConstants.ENUM_AV_ER_CODE.AV_ER_LOSED_THIS_FRAME)
                    {
                        continue;
                    }
                    else if (avCode == InteropConstants.ENUM_AV_ER_CODE.AV_ER_SESSION_CLOSE_BY_REMOTE)
                    {
                        // Remote close, remote timeout and an invalid session ID end the thread,
                        // as in the video loop.
                        return;
                    }
                    else if (avCode == InteropConstants.ENUM_AV_ER_CODE.AV_ER_REMOTE_TIMEOUT_DISCONNECT)
                    {
                        return;
                    }
                    else if (avCode == InteropConstants.CODE_TUTK_IOTC_ER_INVALID_SID)
                    {
                        return;
                    }
                    else if (avCode < 0)
                    {
                        // Any other negative code is skipped; a zero return does nothing and the
                        // loop polls again.
                        continue;
                    }
                    else if (avCode > 0)
                    {
                        //录像
                        if (this.isRecording)
                        {
                            // Appends exactly avCode bytes, without the header, to the audio file
                            // while recording.
                            byte[] audioData = new byte[avCode];
                            Marshal.Copy(this.audioPtr, audioData, 0, avCode);
                            this.audioFs.Write(audioData, 0, avCode);
                        }

                        if (this.avFrameHandler != null)
                        {
                            if (this.avFrameHandler.Status == HandlerStatusEnum.Opened)
                            {
                                // Unlike the video loop, nothing is logged when the handler is not
                                // Opened; the frame is just not passed on.
                                this.avFrameHandler.HandleAudioFrame(this.audioPtr, avCode, this.audioFrameInfoPtr);
                            }
                        }
                    }
                }
                catch (ThreadAbortException ex)
                {
                }
                catch (Exception ex)
                {
                    logger.Error("接收音频数据异常", ex);
                }
            }
        }

        #endregion        

        #endregion

        #region IO消息

        /// <summary>
        /// IO消息接收
        /// </summary>
        /// <param name="state"></param>
        private void ReceiveIOMessageThreadProcess(object state)
        {
            // Loops forever; each pass waits up to ReceiveTimeout inside ReceiveIOMessage, and
            // only a thread abort ends it.
            while (true)
            {
                ReceiveIOMessage();
            }
        }

        private void ReceiveIOMessage()
        {
            try
            {
                uint ioType;
                // Waits up to ReceiveTimeout for one IO control message into iOMsgPtr with
                // capacity RecvBufferSize; a non-negative return is the payload length and ioType
                // identifies the message.
                int avCode = InteropConstants.Tutk_avRecvIOCtrl(this.avIndex, out ioType, iOMsgPtr, this.channelCfg.RecvBufferSize,this.channelCfg.ReceiveTimeout);
                if (avCode >= 0)
                {
                    // The payload is copied out, then only the message type is logged.
                    byte[] data = new byte[avCode];

                    Marshal.Copy(iOMsgPtr, data, 0, avCode);

                    logger.InfoFormat("iotype = {0}", ioType);
                }
            }
            catch (Exception ex)
            {
                logger.Error("接收IO控制响应异常", ex);
            }
            finally
            {

            }
        }

        #region 保活数据

        private void ReceiveKeepAliveMessage()
        {
            try
            {
                // Reads from the keepalive IOTC channel into keepAliveDataPtr, waiting up to
                // ReceiveTimeout; it runs only from the timer tick, under the lock, after that
                // tick's send.
                int avCode = InteropConstants.Tutk_IOTC_Session_Read(this.sessionID,
                    this.keepAliveDataPtr, this.channelCfg.RecvBufferSize, this.channelCfg.ReceiveTimeout,
                    (byte)this.iotcChannelIDKeepAlive);

                // Zero bytes means nothing arrived in time; the tick ends without logging.
                if (avCode == 0)
                {
                    return;
                }
                else if (avCode >= 20)
                {
                    // A reply of at least 20 bytes is read as five little-endian 32-bit integers
                    // at offsets 0, 4, 8, 12 and 16; bytes past 20 are ignored. For example, bytes
                    // 07 00 00 00 at offset 0 give reqSessionID 7.
                    byte[] recvData = new byte[avCode];
                    Marshal.Copy(this.keepAliveDataPtr, recvData, 0, avCode);

                    int reqSessionID = CopyData(recvData, 0, 4);
                    int index = CopyData(recvData, 4, 4);
                    int devSessionID = CopyData(recvData, 8, 4);
                    int speakStatus = CopyData(recvData, 12, 4);               
                    int phoneID = CopyData(recvData, 16, 4);

                    // The reply is accepted only when both session IDs in it match and its phone
                    // ID equals the one this call dialed with; otherwise it is logged and dropped.
                    if (reqSessionID != devSessionID)
                    {
                        logger.WarnFormat("设备端通话状态不正确, reqSessionID = {0}, devSessionID = {1}", reqSessionID, devSessionID);
                    }
                    else if (this.voiceCallPhoneID != phoneID)
                    {
                        logger.WarnFormat("设备端通话状态不正确, this.phoneID = {0}, phoneID = {1}", this.voiceCallPhoneID, phoneID);
                    }
                    else
                    {
                        logger.DebugFormat("获取设备端通话状态成功, reqSessionID = {0}, index = {1}, devSessionID = {2}, speakStatus = {3}, phoneID = {4}",
                            reqSessionID, index, devSessionID, speakStatus, phoneID);

                        // Only UnStart is acted on, and only by logging; Waiting and Calling leave
                        // everything as is.
                        switch ((CallingStatusEnum)speakStatus)
                        {
                            case CallingStatusEnum.UnStart:
                                logger.Info("设备已挂断");
                                break;
                            case CallingStatusEnum.Waiting:
                                break;
                            case CallingStatusEnum.Calling:
                                break;
                        }
                    }
                }
                else
                {
                    // Replies of 1 to 19 bytes and negative error codes both land here and are
                    // logged as a failed read.
                    logger.WarnFormat("接收保活数据失败, IOTCCode = {0}", avCode);
                }
            }
            catch (Exception ex)
            {
                logger.Error("接收保活数据异常", ex);
            }
        }

        private void SendKeepAliveMessage()
        {
            try
            {
                // The 12-byte message holds session ID, package index and phone ID, each
                // little-endian, at offsets 0, 4 and 8.
                byte[] sndData = new byte[12];                

                Buffer.BlockCopy(UInt2ByteArrayLittle(this.voiceCallSessionID), 0, sndData, 0, 4);
                Buffer.BlockCopy(UInt2ByteArrayLittle(this.voiceCallPackageIndex), 0, sndData, 4, 4);
                Buffer.BlockCopy(UInt2ByteArrayLittle(this.voiceCallPhoneID), 0, sndData, 8, 4);

                // Written on the keepalive channel opened in StartVoiceCall.
                int iotcCode = InteropConstants.Tutk_IOTC_Session_Write(this.sessionID, sndData, 12,(byte)this.iotcChannelIDKeepAlive);
                // Zero and positive results are both logged as success; only negative codes are
                // treated as failure.
                if (iotcCode == 0)
                {
                    logger.Info("发送保活数据成功");
                }
                else if (iotcCode > 0)
                {
                    logger.Info("发送保活数据成功");
                }
                else
                {
                    logger.WarnFormat("发送保活数据失败, IOTCCode = {0}", iotcCode);
                }
            }
            catch (Exception ex)
            {
                logger.Error("发送保活数据异常", ex);
            }
        }

        #endregion        

        #endregion

        #region 录像

        /// <summary>
        /// Set by StartRecord and cleared by StopRecord on the caller's thread, and read on every
        /// frame by both receive threads.
        /// </summary>
        private bool isRecording = false;

        private FileStream videoFs;
        private FileStream audioFs;

        /// <summary>
        /// 开始录像
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public int StartRecord(CommandParameter parameter)
        {
            // A second start while recording returns success and keeps the files already open.
            if (this.isRecording)
            {
                logger.Info("已经在录像了");
                return AppConstants.CODE_SUCCESS;
            }

            // Each file is named by a new GUID with no extension and is created relative to the
            // process's current directory.
            string videoFn = Guid.NewGuid().ToString();
            // FileMode.Create overwrites an existing file of the same name.
            this.videoFs = new FileStream(videoFn, FileMode.Create);

            string audioFn = Guid.NewGuid().ToString();
            this.audioFs = new FileStream(audioFn, FileMode.Create);

            // The flag is set only after both files are open.
            this.isRecording = true;

            return AppConstants.CODE_SUCCESS;
        }

        /// <summary>
        /// 停止录像
        /// </summary>
        /// <returns></returns>
        public int StopRecord()
        {
            if (!this.isRecording)
            {
                return AppConstants.CODE_SUCCESS;
            }
            else
            {
                // The flag is cleared before the streams are closed.
                this.isRecording = false;

                if (this.videoFs != null)
                {
                    try
                    {
                        // Each stream is closed in its own try, so a failure on the video file
                        // still lets the audio file be closed; a stream that throws here keeps its
                        // field set.
                        this.videoFs.Flush();
                        this.videoFs.Close();
                        this.videoFs.Dispose();
                        this.videoFs = null;
                    }
                    catch (Exception ex)
                    {
                        logger.Error("停止录像异常", ex);
                    }
                }

                if (this.audioFs != null)
                {
                    try
                    {
                        this.audioFs.Flush();
                        this.audioFs.Close();
                        this.audioFs.Dispose();
                        this.audioFs = null;
                    }
                    catch (Exception ex)
                    {
                        logger.Error("停止录像异常", ex);
                    }
                }
            }

            return AppConstants.CODE_SUCCESS;
        }

        #endregion

        /// <summary>
        /// PTZ控制
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public int PTZControl(CommandParameter parameter)
        {
            // The cast throws InvalidCastException for any other parameter type.
            PTZControlParameter param = (PTZControlParameter)parameter;

            // -1 and null mean no request was built; both are checked before sending.
            int reqType = -1;
            byte[] reqData = null;

            if (param.Type == PTZTypeEnum.Pan)
            {
                // Pan sends the 8-byte payload from GetPanDirectionData, which is null for a
                // direction it does not map.
                reqData = GetPanDirectionData(param.Direction);
                reqType = (int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_PTZ_COMMAND;
            }
            else if (param.Type == PTZTypeEnum.Zoom)
            {
                // Zoom payload is three little-endian uints: the constant 2, then centre X, then
                // centre Y. For example, centre (320, 240) gives
                // 02 00 00 00 40 01 00 00 F0 00 00 00.
                reqData = new byte[12];
                Buffer.BlockCopy(UInt2ByteArrayLittle(2), 0, reqData, 0, 4);
                Buffer.BlockCopy(UInt2ByteArrayLittle(param.ZoomCenterX), 0, reqData, 4, 4);
                Buffer.BlockCopy(UInt2ByteArrayLittle(param.ZoomCenterY), 0, reqData, 8, 4);
                reqType = (int)InteropConstants.ENUM_AVIOCTRL_MI.IOTYPE_USER_IPCAM_IMI_MAGIC_ZOOM_REQ;
            }

            // Sends nothing when the type is neither Pan nor Zoom, or when the pan direction has
            // no mapping.
            if (reqType == -1 || reqData == null)
            {
                logger.WarnFormat("PTZControl失败, PTZType = {0}", param.Type);
                return AppConstants.CODE_INVALIDE_PARAMETER;
            }

            // The length comes from the array: 8 bytes for pan and 12 for zoom.
            int avCode = InteropConstants.Tutk_avSendIOCtrl(this.avIndex, reqType, reqData, reqData.Length);
            if (avCode != AppConstants.CODE_SUCCESS)
            {
                logger.WarnFormat("PTZControl失败, InteropConstants.Tutk_avSendIOCtrl失败, AVIOCtrlType = {0} AVCode = {1}", reqType, avCode);
                // A send failure returns 1, kept apart from CODE_INVALIDE_PARAMETER used for a
                // request that could not be built.
                return 1;
            }

            logger.Info("PTZControl成功");

            return AppConstants.CODE_SUCCESS;
        }

        #region 对讲

        #region Public

        /// <summary>
        /// 开启对讲
        /// </summary>
        /// <returns></returns>
        public int StartVoiceCall()
        {
            logger.Info("开始呼叫小白");

            //生成会话ID
            this.voiceCallSessionID = IPCameraUtils.GetVoiceCallSessionID();

            //通话包头自增值,从0开始
            uint index = 0;

            //使用手机设备ID来呼叫
            this.voiceCallPhoneID = IPCameraUtils.GetVoiceCallPhoneID();

            //第一步：呼叫，获取对方的devFlag和PhoneID
            byte[] avReqData = new byte[20];

            // The 20-byte dial request holds session ID, index 0 and phone ID at offsets 0, 4 and
            // 8; bytes 12 to 19 stay zero.
            Buffer.BlockCopy(UInt2ByteArrayLittle(this.voiceCallSessionID), 0, avReqData, 0, 4);
            Buffer.BlockCopy(UInt2ByteArrayLittle(index), 0, avReqData, 4, 4);
            Buffer.BlockCopy(UInt2ByteArrayLittle(this.voiceCallPhoneID), 0, avReqData, 8, 4);

            // Sent on the avIndex from Open; failure returns 1 before any channel is taken.
            int avCode = InteropConstants.Tutk_avSendIOCtrl(this.avIndex, (int)InteropConstants.ENUM_AVIOCTRL_MI.IOTYPE_USER_IPCAM_IMI_A2D_VOICECALL_DIAL_UP,
                 avReqData, avReqData.Length);
            if (avCode != AppConstants.CODE_SUCCESS)
            {
                logger.WarnFormat("启动语音通话失败, AVCode = {0}", avCode);
                return 1;
            }

            //设置发送音频数据通道
            this.iotcChannelIDSendingAudioData = (uint)InteropConstants.Tutk_IOTC_Session_Get_Free_Channel(this.sessionID);

            // The uint field is cast back to int, which keeps the bits, so a negative error code
            // survives the round trip; for example -1 is stored as 0xFFFFFFFF and reads back as
            // -1.
            int iotcCode = (int)iotcChannelIDSendingAudioData;
            if (iotcCode < 0)
            {
                logger.WarnFormat("启动语音通话失败, IOTCCode = {0}", iotcCode);
                return 1;
            }

            //保活通道
            this.iotcChannelIDKeepAlive = (uint)InteropConstants.Tutk_IOTC_Session_Get_Free_Channel(this.sessionID);

            // The keepalive channel is checked the same way as the audio channel.
            iotcCode = (int)this.iotcChannelIDKeepAlive;
            if (iotcCode < 0)
            {
                logger.WarnFormat("启动语音通话失败, IOTCCode = {0}", iotcCode);
                return 1;
            }
                       
            //第二步：调用Tutk_avSendIOCtrl
            avReqData = new byte[8];
            // The speaker-start payload tells the device both channels: audio channel in bytes 0
            // to 3 and keepalive channel in bytes 4 to 7.
            Buffer.BlockCopy(UInt2ByteArrayLittle(this.iotcChannelIDSendingAudioData), 0, avReqData, 0, 4);
            Buffer.BlockCopy(UInt2ByteArrayLittle(this.iotcChannelIDKeepAlive), 0, avReqData, 4, 4);

            // Failure returns 1 and the AV server is not started.
            avCode = InteropConstants.Tutk_avSendIOCtrl(avIndex, (int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_SPEAKERSTART, avReqData, 8);
            if (avCode != AppConstants.CODE_SUCCESS)
            {
                logger.WarnFormat("启动语音通话失败, AVCode = {0}", avCode);
                return 1;
            }

            //第三步：建立AV通道，服务待命 Wait for IPCamera's IOCTRL_SOUND_REQUEST
            this.avChannelIDSendingAudioData = (uint)InteropConstants.Tutk_avServStart(
                this.sessionID,                
                String.Empty, String.Empty,
                100, 0, 
                (byte)this.iotcChannelIDSendingAudioData);

            // The AV server index is checked as a signed value like the channel IDs; on success it
            // is the index SendAudioData sends on and StopVoiceCall stops.
            if ((int)this.avChannelIDSendingAudioData < 0)
            {
                logger.WarnFormat("启动语音通话失败, AVCode = {0}", avCode);
                return 1;
            }

            //第四步：监听close command so that can clean memory when close IPCamera
            avCode = InteropConstants.Tutk_IOTC_Session_Channel_ON(this.sessionID, (byte)iotcChannelIDKeepAlive);
            // Turns the keepalive channel on for the session, so the timer's reads and writes on
            // it can run.
            if (avCode != AppConstants.CODE_SUCCESS)
            {
                logger.WarnFormat("启动语音通话失败, AVCode = {0}", avCode);
                return 1;
            }

            // The buffer is what the tick checks: while it is non-zero the tick sends and reads,
            // and StopVoiceCall zeroes it under the lock.
            this.keepAliveDataPtr = Marshal.AllocHGlobal(this.channelCfg.RecvBufferSize);

            //发送保活数据
            this.voiceCallKeepAliveTimer = new System.Timers.Timer();
            // System.Timers raises Elapsed on a thread-pool thread, so ticks run apart from the
            // caller and are serialized with StopVoiceCall only through keepAliveSyncRoot.
            this.voiceCallKeepAliveTimer.Elapsed += new ElapsedEventHandler(VoiceCallKeepAliveTimer_Elapsed);
            // Interval is in milliseconds and the timer repeats until stopped.
            this.voiceCallKeepAliveTimer.Interval = this.channelCfg.KeepAliveInterval;
            this.voiceCallKeepAliveTimer.Start();

            logger.Info("呼叫小白成功");

            return AppConstants.CODE_SUCCESS;
        }

        /// <summary>
        /// 停止对讲
        /// </summary>
        /// <returns></returns>
        public int StopVoiceCall()
        {
            logger.Info("开始关闭和小白的通话");

            //停止发送保活数据
            if (this.voiceCallKeepAliveTimer != null)
            {
                // The handler is removed and the timer stopped and disposed before the channel is
                // turned off, so no new tick starts after this point.
                this.voiceCallKeepAliveTimer.Elapsed -= new ElapsedEventHandler(VoiceCallKeepAliveTimer_Elapsed);
                this.voiceCallKeepAliveTimer.Stop();
                this.voiceCallKeepAliveTimer.Dispose();
                this.voiceCallKeepAliveTimer = null;
            }

            //关闭保活通道
            int iotcCode = InteropConstants.Tutk_IOTC_Session_Channel_OFF(this.sessionID, (byte)iotcChannelIDKeepAlive);
            // A failure to turn the channel off is only logged; the rest of the hang-up still
            // runs.
            if (iotcCode != AppConstants.CODE_SUCCESS)
            {
                logger.WarnFormat("关闭语音通话失败, IOTCCode = {0}", iotcCode);
            }

            #region 通知小白，UI停止发送音频数据(SPEECH_RESTART)

            // Only bytes 0 to 3 are filled, with the audio channel ID; bytes 4 to 7 stay zero.
            byte[] avReqData = new byte[8];
            Buffer.BlockCopy(UInt2ByteArrayLittle(this.iotcChannelIDSendingAudioData), 0, avReqData, 0, 4);
            
            int avCode = InteropConstants.Tutk_avSendIOCtrl(this.avIndex, (int)InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_SPEAKERSTOP,
                avReqData, 8);
            if (avCode != AppConstants.CODE_SUCCESS)
            {
                logger.WarnFormat("关闭语音通话失败, InteropConstants.Tutk_avSendIOCtrl失败, AVIOCtrlType = {0} AVCode = {1}", InteropConstants.ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_SPEAKERSTOP, avCode);                
            }  

            #endregion

            //关闭 AV 通道
            InteropConstants.Tutk_avServStop((int)avChannelIDSendingAudioData);
            
            //使用手机设备ID来响应小白的IOCtrl_BUDDY_HANGUP
            avReqData = new byte[8];
            // The hang-up payload holds session ID at offset 0 and phone ID at offset 4.
            Buffer.BlockCopy(UInt2ByteArrayLittle(this.voiceCallSessionID), 0, avReqData, 0, 4);
            Buffer.BlockCopy(UInt2ByteArrayLittle(this.voiceCallPhoneID), 0, avReqData, 4, 4);

            avCode = InteropConstants.Tutk_avSendIOCtrl(this.avIndex, (int)InteropConstants.ENUM_AVIOCTRL_MI.IOTYPE_USER_IPCAM_IMI_A2D_VOICECALL_HUNG_UP, avReqData, 8);
            if (avCode != AppConstants.CODE_SUCCESS)
            {
                logger.WarnFormat("关闭语音通话失败, InteropConstants.Tutk_avSendIOCtrl失败, AVIOCtrlType = {0} AVCode = {1}", InteropConstants.ENUM_AVIOCTRL_MI.IOTYPE_USER_IPCAM_IMI_A2D_VOICECALL_HUNG_UP, avCode);                
            }

            // Resets the AV server index after the server has been stopped.
            this.avChannelIDSendingAudioData = 0;
            
            //清除保活数据内存, after a tick still running has finished with it
            lock (this.keepAliveSyncRoot)
            {
                Marshal.FreeHGlobal(this.keepAliveDataPtr);
                this.keepAliveDataPtr = IntPtr.Zero;
            }

            logger.Info("关闭和小白的通话成功");

            // Returns success even when the earlier native calls failed; those failures are only
            // logged.
            return AppConstants.CODE_SUCCESS;
        }

        /// <summary>
        /// 发送音频数据
        /// </summary>
        /// <param name="audioData"></param>
        /// <returns></returns>
        public int SendAudioData(byte[] audioData)
        {
            // Whole seconds from 1970-1-1 to the current local time; the uint cast drops the
            // fraction, so 1.9 seconds becomes 1.
            uint timestamp = (uint)(DateTime.Now.Subtract(DateTime.Parse("1970-1-1")).TotalMilliseconds / 1000);
        
            // The 16-byte header is filled by byte position: bytes 0 to 1 hold 138 little-endian,
            // byte 2 holds 2, bytes 6 to 9 hold the frame number, bytes 12 to 15 hold the
            // timestamp, and the rest stay zero.
            byte[] frameInfo = new byte[16];

            Buffer.BlockCopy(UShort2ByteArrayLittle(138), 0, frameInfo, 0, 2);
            frameInfo[2] = 2;
            frameInfo[3] = 0;
            frameInfo[4] = 0;

            // Post-increment: the first frame carries 0, the next 1, and the uint wraps to 0 after
            // 4294967295; the counter is not reset between calls.
            Buffer.BlockCopy(UInt2ByteArrayLittle(audioFrameNumber++), 0, frameInfo, 6, 4);

            Buffer.BlockCopy(UInt2ByteArrayLittle(timestamp), 0, frameInfo, 12, 4);

            // Sent on the AV server index from StartVoiceCall, so it works only between
            // StartVoiceCall and StopVoiceCall; a null audioData throws at the Length read.
            int avCode = InteropConstants.Tutk_avSendAudioData((int)this.avChannelIDSendingAudioData, audioData, audioData.Length, frameInfo, 16);
            if (avCode != AppConstants.CODE_SUCCESS)
            {
                logger.WarnFormat("发送音频数据失败, AVCode = {0}", avCode);                
                return 1;
            }

            return AppConstants.CODE_SUCCESS;
        }

        #endregion

        #region 由.134移植

        /// <summary>
        /// Builds the 8-byte pan payload, setting only bytes 0 and 1; each Long variant uses the
        /// same byte 0 as its short form and sets byte 1 to 1. An unmapped direction returns null,
        /// which PTZControl turns into CODE_INVALIDE_PARAMETER.
        /// </summary>
        private static byte[] GetPanDirectionData(PanDirectionEnum direction)
        {
            byte[] data = new byte[8];
            switch (direction)
            {
                case PanDirectionEnum.Down:
                    data[0] = 2;
                    data[1] = 0;
                    break;
                case PanDirectionEnum.Left:
                    data[0] = 3;
                    data[1] = 0;
                    break;
                case PanDirectionEnum.LongDown:
                    data[0] = 2;
                    data[1] = 1;
                    break;
                case PanDirectionEnum.LongLeft:
                    data[0] = 3;
                    data[1] = 1;
                    break;
                case PanDirectionEnum.LongRight:
                    data[0] = 6;
                    data[1] = 1;
                    break;
                case PanDirectionEnum.LongUp:
                    data[0] = 1;
                    data[1] = 1;
                    break;
                case PanDirectionEnum.Right:
                    data[0] = 6;
                    data[1] = 0;
                    break;
                case PanDirectionEnum.Up:
                    data[0] = 1;
                    data[1] = 0;
                    break;
                default:
                    return null;
            }

            return data;
        }

        /// <summary>
        /// 字节数组转整数,小端
        /// </summary>
        /// <param name="data">字节数组</param>
        /// <returns></returns>
        private static int ByteArray2IntLittle(byte[] data)
        {
            // Only lengths 1, 2 and 4 are decoded and any other length returns 0; for example
            // {0x01, 0x02} gives 0x0201 = 513.
            if (data.Length == 1)
            {
                return 0xFF & data[0];
            }
            else if (data.Length == 2)
            {

                int byte0 = (0xFF & data[0]);
                int byte1 = (0xFF & data[1]) << 8;
                return byte0 | byte1;
            }
            else if (data.Length == 4)
            {
                int byte0 = (0xFF & data[0]);
                int byte1 = (0xFF & data[1]) << 8;
                int byte2 = (0xFF & data[2]) << 16;
                int byte3 = (0xFF & data[3]) << 24;
                // For 4 bytes the top byte lands in the sign bit, so {FF, FF, FF, FF} gives -1.
                return (byte0 | byte1 | byte2 | byte3);
            }
            return 0;
        }

        /// <summary>
        /// 32位整数转字节数组,小端
        /// </summary>
        /// <param name="data">字节数组</param>
        /// <returns></returns>
        private static byte[] UInt2ByteArrayLittle(uint data)
        {
            // Least significant byte first; for example 0x12345678 becomes 78 56 34 12.
            byte[] b = new byte[4];
            b[0] = (byte)(data);
            b[1] = (byte)(data >> 8);
            b[2] = (byte)(data >> 16);
            b[3] = (byte)(data >> 24);
            return b;
        }

        /// <summary>
        /// 16位整数转字节数组,小端
        /// </summary>
        /// <param name="data">字节数组</param>
        /// <returns></returns>
        private static byte[] UShort2ByteArrayLittle(ushort data)
        {
            // Least significant byte first; for example 0x1234 becomes 34 12.
            byte[] b = new byte[2];
            b[0] = (byte)(data);
            b[1] = (byte)(data >> 8);
            return b;
        }

        /// <summary>
        /// 在已知的buffer中，根据起始位置和拷贝长度拷贝出4字节数据
        /// </summary>
        /// <param name="source"></param>
        /// <param name="startIndex"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private static int CopyData(byte[] source, int startIndex, int count)
        {
            // Copies count bytes from startIndex and decodes them; BlockCopy throws
            // ArgumentException if the range runs past the source, which the keepalive reader
            // avoids by requiring at least 20 bytes before reading offsets up to 16.
            byte[] dest = new byte[count];
            Buffer.BlockCopy(source, startIndex, dest, 0, count);
            return ByteArray2IntLittle(dest);
        }

        /// <summary>
        /// 挂断定时器超时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VoiceCallKeepAliveTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The send comes before the read, so the read waits, up to ReceiveTimeout, for the
            // reply to this tick's message. StopVoiceCall frees the buffer under the same lock.
            lock (this.keepAliveSyncRoot)
            {
                // A zero pointer means StopVoiceCall has already freed the buffer, so a tick that
                // was queued before the timer stopped does nothing.
                if (this.keepAliveDataPtr == IntPtr.Zero)
                {
                    return;
                }

                SendKeepAliveMessage();

                // Records the time of each tick's send, before the read.
                lastCallingStatusUpdateTime = DateTime.Now;

                ReceiveKeepAliveMessage();
            }
        }

        #endregion

        #endregion

        #region Private

        /// <summary>
        /// Stores the new status first, so a handler reading Status sees it; handlers run
        /// synchronously, and an exception from one propagates into the calling method, such as
        /// Open or Close.
        /// </summary>
        private void NotifyStatusChanged(IPCameraChannelStatusEnum status)
        {
            this.status = status;

            if (null != StatusChanged)
            {
                StatusChanged(this, status);
            }
        }

        /// <summary>
        /// Raises DataReceived synchronously on the calling thread when a handler is attached.
        /// </summary>
        private void NotifyDataReceived(DataReceivedEventArgs arg)
        {
            if (null != this.DataReceived)
            {
                DataReceived(this, arg);
            }
        }

        /// <summary>
        /// The initial Closed matches a channel that has not been opened.
        /// </summary>
        private IPCameraChannelStatusEnum status = IPCameraChannelStatusEnum.Closed;

        //摄像头配置
        private IPCameraChannelConfigTutk channelCfg;

        //SessionID
        private int sessionID = -1;
        //AvIndex
        private int avIndex = -1;

        //用于接收IO控制消息的线程
        private Thread recvIOMsgThread = null;
        //IO控制消息指针
        private IntPtr iOMsgPtr = IntPtr.Zero;

        //用于接收视频数据的线程
        private Thread recvVideoThread = null;
        //视频解码器
        private IAVFrameHandler avFrameHandler = null;
        //视频数据指针
        private IntPtr videoPtr = IntPtr.Zero;

        //用于接收音频数据的线程
        private Thread recvAudioThread = null;
        //音频数据指针
        private IntPtr audioPtr = IntPtr.Zero;
        //音频数据帧信息
        private IntPtr audioFrameInfoPtr = IntPtr.Zero;
        //视频数据帧信息
        private IntPtr videoFrameInfoPtr = IntPtr.Zero;

        #region 对讲参数

        /// <summary>
        /// 移动设备的设备ID，用于设备跟设备之间认证
        /// </summary>
        private uint voiceCallPhoneID = 0;

        /// <summary>
        /// 会话ID
        /// </summary>
        private uint voiceCallSessionID = 0;

        /// <summary>
        /// 通话包头索引(或称数据包头索引)
        /// </summary>
        private uint voiceCallPackageIndex = 0;

        //通话过程中发送音频数据的通道
        private uint iotcChannelIDSendingAudioData = 0;
        /// <summary>
        /// The AV server index from Tutk_avServStart, stored as uint and compared as int;
        /// StopVoiceCall resets it to 0.
        /// </summary>
        private uint avChannelIDSendingAudioData = 0;

        /// <summary>
        /// 和服务器保活的IOTC通道
        /// </summary>
        private uint iotcChannelIDKeepAlive = 0;

        /// <summary>
        /// 保活数据指针
        /// </summary>
        private IntPtr keepAliveDataPtr = IntPtr.Zero;

        /// <summary>
        /// Serializes keepalive ticks with StopVoiceCall freeing keepAliveDataPtr, so the buffer is
        /// never freed during a tick.
        /// </summary>
        private readonly object keepAliveSyncRoot = new object();
        /// <summary>
        /// 保活定时器
        /// 负责发送和接收设备状态的定时, 在START_VOICE_CALL后启动，在STOP_VOICE_CALL时候关闭
        /// </summary>
        private System.Timers.Timer voiceCallKeepAliveTimer = null;

        /// <summary>
        /// 发送音频帧序号
        /// </summary>
        private uint audioFrameNumber = 0;

        #endregion

        #region 常量定义

        /// <summary>
        /// Computed once from the marshalled FRAMEINFO_t size; it sizes both header buffers and is
        /// passed as their capacity to the receive calls.
        /// </summary>
        private static int FrameInfoSize = Marshal.SizeOf(typeof(InteropConstants.FRAMEINFO_t));

        #endregion
        /// <summary>
        /// Set on each keepalive tick after the send.
        /// </summary>
        private DateTime lastCallingStatusUpdateTime;

        /// <summary>
        /// One static logger shared by every channel instance.
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger("IPCameraChannelTutk");

        #endregion
    }
}
