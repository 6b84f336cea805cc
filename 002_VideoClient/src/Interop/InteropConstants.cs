using System;
using System.Runtime.InteropServices;
using System.Security;

namespace VideoClient.Interop
{
    /// <summary>
    /// Declarations for four native libraries, all cdecl: IOTCAPIs.dll, AVAPIs.dll,
    /// imivideoplayerlib.dll and imivideoplayertutk.dll. A library loads on the first call into it,
    /// so a missing DLL or entry point raises DllNotFoundException or EntryPointNotFoundException
    /// at that call, not when the class is first used. String parameters marshal as ANSI, the
    /// DllImport default.
    /// </summary>
    public class InteropConstants
    {
        #region Constant

        // 错误码
        public const Int32 CODE_TUTK_IOTC_ER_NoERROR = 0;
        /// <summary>
        /// IOTC codes are negative and 0 means success.
        /// </summary>
        public const Int32 CODE_TUTK_IOTC_ER_SERVER_NOT_RESPONSE = -1;
        public const Int32 CODE_TUTK_IOTC_ER_FAIL_RESOLVE_HOSTNAME = -2;
        public const Int32 CODE_TUTK_IOTC_ER_ALREADY_INITIALIZED = -3;
        public const Int32 CODE_TUTK_IOTC_ER_FAIL_CREATE_MUTEX = -4;
        public const Int32 CODE_TUTK_IOTC_ER_FAIL_CREATE_THREAD = -5;
        public const Int32 CODE_TUTK_IOTC_ER_FAIL_CREATE_SOCKET = -6;
        public const Int32 CODE_TUTK_IOTC_ER_FAIL_SOCKET_OPT = -7;
        public const Int32 CODE_TUTK_IOTC_ER_FAIL_SOCKET_BIND = -8;
        public const Int32 CODE_TUTK_IOTC_ER_UNLICENSE = -10;
        public const Int32 CODE_TUTK_IOTC_ER_LOGIN_ALREADY_CALLED = -11;
        public const Int32 CODE_TUTK_IOTC_ER_NOT_INITIALIZED = -12;
        public const Int32 CODE_TUTK_IOTC_ER_TIMEOUT = -13;
        public const Int32 CODE_TUTK_IOTC_ER_INVALID_SID = -14;
        public const Int32 CODE_TUTK_IOTC_ER_UNKNOWN_DEVICE = -15;
        public const Int32 CODE_TUTK_IOTC_ER_FAIL_GET_LOCAL_IP = -16;
        public const Int32 CODE_TUTK_IOTC_ER_LISTEN_ALREADY_CALLED = -17;
        public const Int32 CODE_TUTK_IOTC_ER_EXCEED_MAX_SESSION = -18;
        public const Int32 CODE_TUTK_IOTC_ER_CAN_NOT_FIND_DEVICE = -19;
        public const Int32 CODE_TUTK_IOTC_ER_CONNECT_IS_CALLING = -20;
        public const Int32 CODE_TUTK_IOTC_ER_SESSION_CLOSE_BY_REMOTE = -22;
        //IOTC Constants END

        //AV Constants

        // AV错误码
        public const Int32 CODE_TUTK_AV_ER_NoERROR = 0;
        /// <summary>
        /// AV codes sit in the -20000 range, apart from the IOTC codes. They are not in numeric
        /// order: -20013 follows -20014.
        /// </summary>
        public const Int32 CODE_TUTK_AV_ER_DATA_NOREADY = -20012;
        public const Int32 CODE_TUTK_AV_ER_LOSED_THIS_FRAME = -20014;
        public const Int32 CODE_TUTK_AV_ER_INCOMPLETE_FRAME = -20013;
        public const Int32 CODE_TUTK_AV_ER_SESSION_CLOSE_BY_REMOTE = -20015;
        public const Int32 CODE_TUTK_AV_ER_REMOTE_TIMEOUT_DISCONNECT = -20016;

        /// <summary>
        /// The AV codes above under the names the receive loops compare with an int.
        /// </summary>
        public static class ENUM_AV_ER_CODE
        {
            public const Int32 AV_ER_DATA_NOREADY = CODE_TUTK_AV_ER_DATA_NOREADY;
            public const Int32 AV_ER_LOSED_THIS_FRAME = CODE_TUTK_AV_ER_LOSED_THIS_FRAME;
            public const Int32 AV_ER_INCOMPLETE_FRAME = CODE_TUTK_AV_ER_INCOMPLETE_FRAME;
            public const Int32 AV_ER_SESSION_CLOSE_BY_REMOTE = CODE_TUTK_AV_ER_SESSION_CLOSE_BY_REMOTE;
            public const Int32 AV_ER_REMOTE_TIMEOUT_DISCONNECT = CODE_TUTK_AV_ER_REMOTE_TIMEOUT_DISCONNECT;
        }
        //AV Constants END

        //imievideoPlayer Constants

        // imievideoPlayer错误码
        public const Int32 CODE_imi_retcode_ok = 0;
        /// <summary>
        /// Player codes are positive and 0 means success. 6001 to 6004 cover per-frame stream
        /// failures, and GetVideoPlayerErrorMessage turns each code into text.
        /// </summary>
        public const Int32 CODE_imi_retcode_format = 1;
        public const Int32 CODE_imi_retcode_unknown = 2;
        public const Int32 CODE_imi_retcode_connect_error = 3;
        public const Int32 CODE_imi_retcode_timeout = 4;
        public const Int32 CODE_imi_retcode_permission = 5;
        public const Int32 CODE_imi_retcode_capability = 6;
        public const Int32 CODE_imi_retcode_resource = 7;
        public const Int32 CODE_imi_retcode_para = 8;
        public const Int32 CODE_imi_retcode_status = 9;
        public const Int32 CODE_imi_retcode_notimpl = 10;
        public const Int32 CODE_imi_retcode_uninstall = 11;
        public const Int32 CODE_imi_retcode_stop = 12;
        public const Int32 CODE_imi_retcode_stream_parse_fail = 6001;
        public const Int32 CODE_imi_retcode_stream_decode_fail = 6002;
        public const Int32 CODE_imi_retcode_stream_encode_fail = 6003;
        public const Int32 CODE_imi_retcode_stream_render_fail = 6004;
        //imievideoPlayer Constants END 

        #endregion

        #region static class

        /// <summary>初始化函数
        /// 
        /// </summary>
        /// <param name="nUDPPort"></param>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Initialize2", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Initialize2(UInt16 nUDPPort);

        /// <summary>获取tutk版本号
        /// 
        /// </summary>
        /// <param name="pnVersion"></param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Get_Version", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_Get_Version(out uint pnVersion);

        /// <summary>设置支持的UID数量
        /// 
        /// </summary>
        /// <param name="nMaxSessionNum"></param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Set_Max_Session_Number", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_Set_Max_Session_Number(uint nMaxSessionNum);

        /// <summary>
        /// 完成IOTC的初始化。
        /// </summary>
        /// <param name="nUDPPort">UDP 端口号，参数用以固定P2P传输所占用的Port。
        /// 传递数值为0值，让系统自己分配UDP端口。
        /// </param>
        /// <param name="cszP2PHostNamePrimary">第一个备份的P2P 服务器主机名</param>
        /// <param name="cszP2PHostNameSecondary">第二个备份的P2P 服务器主机名</param>
        /// <param name="cszP2PHostNameThird">第三个备份的P2P 服务器主机名</param>
        /// <param name="cszP2PHostNameFourth">第四个备份的P2P 服务器主机名</param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Initialize", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Initialize(UInt16 nUDPPort, String cszP2PHostNamePrimary, String cszP2PHostNameSecondary, String cszP2PHostNameThird, String cszP2PHostNameFourth);

        /// <summary>
        /// 释放IOTC模块以及其它相关对象。
        /// </summary>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_DeInitialize", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_DeInitialize();

        /// <summary>
        /// 将deviece的ID在IOTC系统中注册。
        /// </summary>
        /// <param name="cszUID">device UID</param>
        /// <param name="cszDeviceName">device名称</param>
        /// <param name="cszDevicePWD">device密码</param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Device_Login", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Device_Login(String cszUID, String cszDeviceName, String cszDevicePWD);

        /// <summary>
        /// 获取D.OC Login网络状态。
        /// </summary>
        /// <param name="pnLoginInfo">0:离线 1:在线</param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Get_Login_Info", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Get_Login_Info(out UInt32 pnLoginInfo);

        /// <summary>
        /// 当设备与P2P服务器网络状态改变时，发出的回调通知函数原型定义
        /// </summary>
        /// <param name="nLoginInfo"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void LoginCallback(UInt32 nLoginInfo);

        /// <summary>
        /// 设置D.OC Login网络状态变化通知的回调函数
        /// </summary>
        /// <param name="pfxLoginInfoFn"></param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Get_Login_Info_ByCallBackFn", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_Get_Login_Info_ByCallBackFn(LoginCallback pfxLoginInfoFn);

        /// <summary>
        /// 组织基本的IOTC通讯环境，在device端出现被动要求连接的情况。
        /// </summary>
        /// <param name="nTimeout">等候被呼叫的时间长度</param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Listen", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Listen(UInt32 nTimeout);

        /// <summary>
        /// 让IOTC_Listen退出Listen状态.
        /// </summary>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Listen_Exit", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_Listen_Exit();

        /// <summary>
        /// Passed by value to Tutk_IOTC_Listen2 and Tutk_IOTC_Connect_ByUID2. It marshals as a
        /// 4-byte int, so the numbers must match the native ones.
        /// </summary>
        public enum IOTCSessionMode
        {
            IOTC_NON_SECURE_MODE = 0,
            IOTC_SECURE_MODE = 1,
            IOTC_ARBITRARY_MODE = 2
        }

        /// <summary>
        /// 组织基本的IOTC通讯环境，在device端出现被动要求连接的情况。
        /// </summary>
        /// <param name="nTimeout">等候被呼叫的时间长度</param>
        /// <param name="cszAESKey">AES-128密钥(128 bits = 16 bytes)，设置新值，IOTC的AES-128加密技术将启动。
        /// 所有经过IOTC传输的数据将经过AES-128加密(128bits = 16 bytes)。
        /// 传递空指针即为不变更现有数值。</param>
        /// <param name="nSessionMode">新建Session的模式。</param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Listen2", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Listen2(UInt32 nTimeout, String cszAESKey, IOTCSessionMode nSessionMode);
        /// <summary>
        /// 在uid前提下连接指定远程设备
        /// </summary>
        /// <param name="cszUID"></param>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Connect_ByUID", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Connect_ByUID(String cszUID);


        /// <summary>
        /// 获取当前session id
        /// </summary>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Get_SessionID", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Get_SessionID();


        /// <summary>
        /// 绑定连接,获取SID(session id),只用于IOTC_Connect_ByUID_Parallel之前
        /// </summary>
        /// <param name="cszUID"></param>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Connect_ByUID_Parallel", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Connect_ByUID_Parallel(String cszUID, Int32 SID);

        /// <summary>
        /// 在uid前提下连接指定远程设备
        /// </summary>
        /// <param name="cszUID">目标设备ID</param>
        /// <param name="cszAESKey">加密连接的加密密码,为空时则使用normal mode连接设备</param>
        /// <param name="nSessionMode">连接模式包括IOTC_NON_SECURE_MODE, IOTC_SECURE_MODE, IOTC_ARBITRARY_MODE</param>
        /// <returns>TUTK - TCP/IP code</returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Connect_ByUID2", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Connect_ByUID2(String cszUID, String cszAESKey, IOTCSessionMode nSessionMode);

        /// <summary>
        /// 结束连接
        /// Cancel Pending connection of IOTC_Connect_ByxXX() or IOTC_ConnectByxXX2() (can be invoked at any thread)
        /// </summary>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Connect_Stop", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_Connect_Stop();

        /// <summary>
        /// 结束连接,通过指定SID
        /// Cancel the IOTC_Connect_ByxXX() or IOTC_ConnectByxXX2() of a specified SID.
        /// </summary>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Connect_Stop_BySID", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Connect_Stop_BySID(Int32 SID);

        /// <summary>
        /// 接受对方端传过来的资料，可接收IOTC trasfer和RELAY两种模式资料。
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="abBuf">读取出来接收资料区的指针</param>
        /// <param name="nMaxBufSize">读取最大限制大小</param>
        /// <param name="nTimeout">等候读取的时间长度(单位:毫秒)</param>
        /// <param name="pnPacketSN"></param>
        /// <param name="pbFlagLost"></param>
        /// <param name="nIOTCChannelID"></param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Session_Read_Check_Lost", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Session_Read_Check_Lost(Int32 nIOTCSessionID, [Out] Byte[] abBuf, Int32 nMaxBufSize, UInt32 nTimeout, out UInt16 pnPacketSN, out Byte pbFlagLost, Byte nIOTCChannelID);

        /// <summary>
        /// 用来读取对方端传过来是device的连接模式
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="psSessionInfo"></param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Session_Check", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Session_Check(Int32 nIOTCSessionID, out st_SInfo psSessionInfo);

        /// <summary>
        /// 读取session信息
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="psSessionInfo"></param>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Session_Check_Ex", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Session_Check_Ex(Int32 nIOTCSessionID, ref st_SInfoEx psSessionInfo);

        /// <summary>
        /// session的连接模式状态变化通知
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="nErrorCode"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SessionStatusCallback(Int32 nIOTCSessionID, Int32 nErrorCode);

        /// <summary>
        /// 获取设备端传送过来的连接模式状态变化通知br>
        /// Get results changed notifications.
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="pfxSessionStatusFn"></param>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Session_Check_ByCallBackFn", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Session_Check_ByCallBackFn(Int32 nIOTCSessionID, SessionStatusCallback pfxSessionStatusFn);

        /// <summary>
        /// 接受对方端传过来的资料，可接收IOTC trasfer和RELAY两种模式资料。
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="abBuf">读取出来接收资料区的指针</param>
        /// <param name="nMaxBufSize">读取最大限制大小</param>
        /// <param name="nTimeout">等候读取的时间长度(单位:毫秒)</param>
        /// <param name="nIOTCChannelID"></param>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Session_Read", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Session_Read(Int32 nIOTCSessionID, IntPtr abBuf, Int32 nMaxBufSize, UInt32 nTimeout, Byte nIOTCChannelID);

        /// <summary>
        /// 发送资料给对方端，可使用IOTC trasfer和RELAY两种模式。
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="cabBuf">写入送资料区的指针</param>
        /// <param name="nBufSize">写入送资料大小</param>
        /// <param name="nIOTCChannelID"></param>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Session_Write", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Session_Write(Int32 nIOTCSessionID, Byte[] cabBuf, Int32 nBufSize, Byte nIOTCChannelID);

        /// <summary>
        /// 关掉一个IOTC session。
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Session_Close", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_Session_Close(Int32 nIOTCSessionID);

        /// <summary>
        /// 取得CIOTC数据传送通道(用以传送SDK or USER傲檬 IOTCCmd).
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Session_Get_Free_Channel", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Session_Get_Free_Channel(Int32 nIOTCSessionID);

        /// <summary>
        /// 开启该Channel id的IOTCCmd数据传送功能
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="nIOTCChannelID"></param>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Session_Channel_ON", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Session_Channel_ON(Int32 nIOTCSessionID, Byte nIOTCChannelID);

        /// <summary>
        /// 关闭该Channel id的IOTCCmd数据传送功能
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="nIOTCChannelID"></param>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Session_Channel_OFF", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Session_Channel_OFF(Int32 nIOTCSessionID, Byte nIOTCChannelID);

        /// <summary>
        /// 设备端搜寻功能
        /// </summary>
        /// <param name="psLanSearchInfo"></param>
        /// <param name="nArrayLen"></param>
        /// <param name="nWaitTimeMs"></param>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Lan_Search", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Lan_Search(IntPtr psLanSearchInfo, Int32 nArrayLen, Int32 nWaitTimeMs);

        /// <summary>
        /// 设置Log文件路径和大小
        /// </summary>
        /// <param name="path"></param>
        /// <param name="nMaxSize"></param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Set_Log_Path", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_Set_Log_Path(String path, Int32 nMaxSize);

        /// <summary>
        /// 启动IOTCCam传送数据时candata的前prefix小段资料加密传送.
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="bPartialEncryption"></param>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Set_Partial_Encryption", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Set_Partial_Encryption(Int32 nIOTCSessionID, Byte bPartialEncryption);

        /// <summary>
        /// 外部设定device名称,用以响应在局域网中网络搜寻device功能回应搜寻的名称。
        /// </summary>
        /// <param name="cszDeviceName"></param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Set_Device_Name", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_Set_Device_Name(String cszDeviceName);

        /// <summary>
        /// 支持设备名的设备搜索
        /// </summary>
        /// <param name="psLanSearchInfo2">搜索的结果会返回到psLanSearchInfo2数组</param>
        /// <param name="nArrayLen">psLanSearchInfo2数组的长度</param>
        /// <param name="nWaitTimeMs">默认最小为100,若输入80，内部会改为100</param>
        /// <returns>
        /// Results returned less than 0 if it failed
        /// >= 0 The length of the device list that has found 
        /// =IOTC_ER_INVALID_ARG, the parameters are invalid
        /// =IOTC_ER_UNINITIALIZED, IOTC module has not initialized
        /// =IOTC_ER_EXCEED_MAX_SESSION, the total of search session is exceed the max
        /// =IOTC_ER_FAIL_CREATE_THREAD, can not create a thread to handle the request
        /// =IOTC_ER_FAIL_CREATE_SOCKET, can not create socket to handle the request
        /// =IOTC_ER_FAIL_SOCKET_OPT, can not bind the socket for broadcasting
        /// =IOTC_ER_FAIL_SOCKET_BIND, can not bind the socket for broadcasting
        /// =IOTC_ER_SEND_DATA_FAIL, can not transfer the request
        /// =IOTC_ER_NETWORK_UNREACHABLE, the network is unavailable
        /// </returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Lan_Search2", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Lan_Search2(IntPtr psLanSearchInfo2, Int32 nArrayLen, Int32 nWaitTimeMs);

        /// <summary>
        /// 基于IOTC_Lan_Search2的功能增加了IOCall发送间隔的参数设置
        /// </summary>
        /// <param name="psLanSearchInfo2"></param>
        /// <param name="nArrayLen"></param>
        /// <param name="nWaitTimeMs"></param>
        /// <param name="nSendIntervalMs"></param>
        /// <returns>
        /// Results returned less than 0 if it failed
        /// >= 0 The length of the device list that has found 
        /// =IOTC_ER_INVALID_ARG, the parameters are invalid
        /// =IOTC_ER_UNINITIALIZED, IOTC module has not initialized
        /// =IOTC_ER_EXCEED_MAX_SESSION, the total of search session is exceed the max
        /// =IOTC_ER_FAIL_CREATE_THREAD, can not create a thread to handle the request
        /// =IOTC_ER_FAIL_CREATE_SOCKET, can not create socket to handle the request
        /// =IOTC_ER_FAIL_SOCKET_OPT, can not bind the socket for broadcasting
        /// =IOTC_ER_FAIL_SOCKET_BIND, can not bind the socket for broadcasting
        /// =IOTC_ER_SEND_DATA_FAIL, can not transfer the request
        /// =IOTC_ER_NETWORK_UNREACHABLE, the network is unavailable
        /// </returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Lan_Search2_Ex", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Lan_Search2_Ex(IntPtr psLanSearchInfo2, Int32 nArrayLen, Int32 nWaitTimeMs, Int32 nSendIntervalMs);

        /// <summary>
        /// 客户端搜索设备开始
        /// </summary>
        /// <param name="nWaitTimeMs"></param>
        /// <param name="nSendIntervalMs"></param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Search_Device_Start", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Search_Device_Start(Int32 nWaitTimeMs, Int32 nSendIntervalMs);

        /// <summary>
        /// 客户端获取搜索设备的结果
        /// </summary>
        /// <param name="psSearchDeviceInfo"></param>
        /// <param name="nArrayLen"></param>
        /// <param name="nGetAll"></param>
        /// <returns></returns>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Search_Device_Result", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Search_Device_Result(IntPtr psSearchDeviceInfo, Int32 nArrayLen, Int32 nGetAll);

        /// <summary>
        /// 客户端搜索设备结束
        /// </summary>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Search_Device_Stop", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Search_Device_Stop();

        /// <summary>
        /// 禁止UDP p2p连接.由tutk内部调用的接口
        /// </summary>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_TCPRelayOnly_TurnOn", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_TCPRelayOnly_TurnOn();

        /// <summary>
        /// 设置局域网P2P TIMEOUT
        /// </summary>
        /// <param name="nTimeout"></param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Setup_LANConnection_Timeout", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_Setup_LANConnection_Timeout(UInt32 nTimeout);

        /// <summary>
        /// 设置远程连接的P2P TIMEOUT
        /// </summary>
        /// <param name="nTimeout"></param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Setup_P2PConnection_Timeout", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_Setup_P2PConnection_Timeout(UInt32 nTimeout);

        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_ReInitSocket", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_ReInitSocket(UInt16 nUDPPort);

        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Setup_DetectNetwork_Timeout", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_Setup_DetectNetwork_Timeout(UInt32 nTimeout);

        /// <summary>
        /// IOTC_Session_Write_Reliable的abort函数
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="nIOTCChannelID"></param>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Session_Write_Reliable_Abort", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Session_Write_Reliable_Abort(Int32 nIOTCSessionID, Byte nIOTCChannelID);

        /// <summary>
        /// cabBuf is a raw address. It must point to nBufSize readable bytes that stay valid and
        /// unmoved until the call returns. Tutk_IOTC_Session_Write_Reliable_Abort takes the same
        /// session and channel pair.
        /// </summary>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Session_Write_Reliable", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Session_Write_Reliable(Int32 nIOTCSessionID, IntPtr cabBuf, Int32 nBufSize, Byte nIOTCChannelID, UInt32 nTimeout);

        // 设置a session alive的timeout
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Setup_Session_Alive_Timeout", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_Setup_Session_Alive_Timeout(UInt32 nTimeout);

        /// <summary>
        /// A single byte in sequential layout. CharSet has no effect here because there is no
        /// string field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct st_ConnectOption
        {
            public Byte IsParallel;
        }

        // 连接选项的设定,当需要加快速度连线时设定将此函数与IOTC_Connect_ByUID_Parallel组合使用
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Set_Connection_Option", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_IOTC_Set_Connection_Option(ref st_ConnectOption S_ConnectOption);


        /// <summary>
        /// 用来开启错误码的上报功能: such as IOTC_ER_DEVICE_NOT_LISTENING,
        /// but lead users to May not have their devices near IOTC servers,
        /// so the upload function enables default. Use one of EnableErrorUpload()
        /// function will turn it ON/OFF whether IOTC_Initialize a success.
        /// 注：EnableErrorUpload(0)这个API前请先掉IOTC_Initialize()，否则开启的状态也会被关闭
        /// </summary>
        [DllImport("IOTCAPIs.dll", EntryPoint = "IOTC_Setup_ErrorUpload", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_IOTC_Setup_ErrorUpload(Int32 bEnable);


        /// <summary>
        /// Field order and array sizes must match the native struct byte for byte. With sequential
        /// layout and natural alignment the offsets are Mode 0, CorD 1, UID 2 to 22, RemoteIP 23 to
        /// 39 and RemotePort 40, then two padding bytes. After that come TX_Packetcount 44,
        /// RX_Packetcount 48, IOTCVersion 52, VID 56, PID 58, GID 60, NatType 62 and isSecure 63,
        /// for 64 bytes in all. Changing one array size shifts every later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct st_SInfo
        {
            public Byte Mode;
            public Byte CorD;
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 21)]
            public Byte[] UID;
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 17)]
            public Byte[] RemoteIP;
            public UInt16 RemotePort;
            public UInt32 TX_Packetcount;
            public UInt32 RX_Packetcount;
            public UInt32 IOTCVersion;
            public UInt16 VID;
            public UInt16 PID;
            public UInt16 GID;
            public Byte NatType;
            /// <summary>
            /// Here isSecure comes after NatType, while st_SInfoEx puts isSecure before its NAT
            /// fields. Each struct keeps its own order.
            /// </summary>
            public byte isSecure;

        }

        /// <summary>
        /// The search-result call takes this as a raw IntPtr plus an element count, so the buffer
        /// must be nArrayLen times Marshal.SizeOf of this struct. The offsets are UID 0 to 20, IP
        /// 21 to 36, one padding byte, port 38, DeviceName 40 to 171, Reserved 172, three padding
        /// bytes, then nNew 176. That makes 180 bytes per element.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct st_SearchDeviceInfo
        {
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 21)]
            public Byte[] UID;
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 16)]
            public Byte[] IP;
            public UInt16 port;
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 132)]
            public Byte[] DeviceName;
            public Byte Reserved;
            public int nNew;
        }


        /// <summary>
        /// Element of the IntPtr array given to Tutk_IOTC_Lan_Search. The offsets are UID 0 to 20,
        /// IP 21 to 36, port 38 and Reserved 40. Because port needs 2-byte alignment, the element
        /// pads to 42 bytes, so 8 results need 8 × 42 = 336 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct st_LanSearchInfo
        {
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 21)]
            public Byte[] UID;
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 16)]
            public Byte[] IP;
            public UInt16 port;
            public Byte Reserved;
        }

        /// <summary>
        /// Element of the IntPtr array given to Tutk_IOTC_Lan_Search2 and Tutk_IOTC_Lan_Search2_Ex.
        /// It matches st_LanSearchInfo up to port, then adds DeviceName 40 to 171 and Reserved 172,
        /// padded to 174 bytes. Eight results need 1392 bytes, and element i starts at i × 174.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct st_LanSearchInfo2
        {
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 21)]
            public Byte[] UID;
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 16)]
            public Byte[] IP;
            public UInt16 port;
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 132)]
            public Byte[] DeviceName;
            public Byte Reserved;
        }

        /// <summary>
        /// The offsets are size 0, Mode 4, CorD 5, UID 6 to 26, RemoteIP 27 to 43, RemotePort 44
        /// and TX_Packetcount 48. Then come RX_Packetcount 52, IOTCVersion 56, VID 60, PID 62, GID
        /// 64, isSecure 66, LocalNatType 67, RemoteNatType 68 and RelayType 69. Two padding bytes
        /// follow, then NetState 72, so Marshal.SizeOf gives 76.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct st_SInfoEx
        {
            public UInt32 size;
            public Byte Mode;
            public Byte CorD;
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 21)]
            public Byte[] UID;
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 17)]
            public Byte[] RemoteIP;
            public UInt16 RemotePort;
            public UInt32 TX_Packetcount;
            public UInt32 RX_Packetcount;
            public UInt32 IOTCVersion;
            public UInt16 VID;
            public UInt16 PID;
            public UInt16 GID;
            public byte isSecure;
            public Byte LocalNatType;
            public Byte RemoteNatType;
            public Byte RelayType;
            public UInt32 NetState;
        }

        #endregion

        #region av

        /// <summary>
        /// 用于SERVER初始化,nMaxChannelNum指AVServStart开启的最大Server数量,ClientCount指Server支持最大的client数量
        /// </summary>
        /// <param name="nMaxChannelNum"></param>
        /// <returns></returns>
        [DllImport("AVAPIs.dll", EntryPoint = "avInitialize", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avInitialize(Int32 nMaxChannelNum);

        /// <summary>
        /// 建立AV Server
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="cszViewAccount"></param>
        /// <param name="cszViewPassword"></param>
        /// <param name="nTimeout"></param>
        /// <param name="pnServType"></param>
        /// <param name="nIOTCChannelID"></param>
        /// <returns></returns>
        [DllImport("AVAPIs.dll", EntryPoint = "avClientStart", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avClientStart(Int32 nIOTCSessionID, String cszViewAccount, String cszViewPassword, UInt32 nTimeout, out UInt32 pnServType, Byte nIOTCChannelID);

        /// <summary>
        /// 建立AV Server
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="cszViewAccount"></param>
        /// <param name="cszViewPassword"></param>
        /// <param name="nTimeout"></param>
        /// <param name="pnServType"></param>
        /// <param name="nIOTCChannelID"></param>
        /// <param name="pnResend"></param>
        /// <returns></returns>
        [DllImport("AVAPIs.dll", EntryPoint = "avClientStart2", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avClientStart2(Int32 nIOTCSessionID, String cszViewAccount, String cszViewPassword, UInt32 nTimeout, out UInt32 pnServType, Byte nIOTCChannelID, out Int32 pnResend);

        /// <summary>
        /// 用户端发送带参数的控制指令
        /// </summary>
        /// <param name="nAVChannelID"></param>
        /// <param name="nIOCtrlType">IOCtrlType AVIOCtrlType部分枚举介绍 ： </param>
        /// <param name="cabIOCtrlData">字节数组</param>
        /// <param name="nIOCtrlDataSize">数组长度</param>
        /// <returns></returns>
        [DllImport("AVAPIs.dll", EntryPoint = "avSendIOCtrl", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avSendIOCtrl(Int32 nAVChannelID, Int32 nIOCtrlType, Byte[] cabIOCtrlData, Int32 nIOCtrlDataSize);

        /// <summary>
        /// AVClientStar之后，用来在client端接收server端传送过来的视频和音频祯数据流
        /// </summary>
        /// <param name="nAVChannelID"></param>
        /// <param name="abFrameData">输出的视频帧</param>
        /// <param name="nFrameDataMaxSize">输出的视频帧最大size</param>
        /// <param name="abFrameInfo">视频帧的相关信息</param>
        /// <param name="nFrameInfoMaxSize">视频帧相关信息的数组长度</param>
        /// <param name="pnFrameIdx"></param>
        /// <returns></returns>
        [DllImport("AVAPIs.dll", EntryPoint = "avRecvFrameData", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avRecvFrameData(Int32 nAVChannelID, IntPtr abFrameData, Int32 nFrameDataMaxSize, IntPtr abFrameInfo, int nFrameInfoMaxSize, out Int32 pnFrameIdx);

        /// <summary>
        /// AVClientStar之后，用来在client端接收server端传送过来的视频和音频祯数据流
        /// </summary>
        /// <param name="nAVChannelID"></param>
        /// <param name="abFrameData"></param>
        /// <param name="nFrameDataMaxSize"></param>
        /// <param name="pnActualFrameSize"></param>
        /// <param name="pnExpectedFrameSize"></param>
        /// <param name="abFrameInfo"></param>
        /// <param name="nFrameInfoMaxSize"></param>
        /// <param name="pnActualFrameInfoSize"></param>
        /// <param name="pnFrameIdx"></param>
        /// <returns></returns>
        [DllImport("AVAPIs.dll", EntryPoint = "avRecvFrameData2", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avRecvFrameData2(Int32 nAVChannelID, IntPtr abFrameData, Int32 nFrameDataMaxSize, out Int32 pnActualFrameSize, out Int32 pnExpectedFrameSize, IntPtr abFrameInfo, Int32 nFrameInfoMaxSize, out Int32 pnActualFrameInfoSize, out int pnFrameIdx);

        /// <summary>
        /// This marshals to 16 bytes: codec_id 0, flags 2, cam_index 3, onlineNum 4, reserve1 5 to
        /// 7, reserve2 8 and timestamp 12. The frame calls take frame info as an IntPtr plus a
        /// size, so a buffer built from this struct is 16 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct FRAMEINFO_t
        {
            public UInt16 codec_id;
            public Byte flags;
            public Byte cam_index;
            public Byte onlineNum;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public Byte[] reserve1;
            public UInt32 reserve2;
            public UInt32 timestamp;
        }

        /// <summary>
        /// 请求结束AV Server，处理完毕avServerStart之后，必需结束AV Server
        /// </summary>
        /// <param name="nAVChannelID"></param>
        [DllImport("AVAPIs.dll", EntryPoint = "avClientStop", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Tutk_avClientStop(Int32 nAVChannelID);

        // DeInit ========================

        /// <summary>
        /// 释放整个AV模块
        /// </summary>
        [DllImport("AVAPIs.dll", EntryPoint = "avDeInitialize", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avDeInitialize();

        // Setting and checking codecs ==============

        /// <summary>
        /// AVClientStar之后，用来在client端接收device端传送过来的音频祯数据流
        /// </summary>
        /// <param name="nAVChannelID"></param>
        /// <returns></returns>
        [DllImport("AVAPIs.dll", EntryPoint = "avCheckAudioBuf", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avCheckAudioBuf(Int32 nAVChannelID);

        /// <summary>
        /// 可以用AVAPI的结构来接 针对g726?
        /// </summary>
        /// <param name="nAVChannelID"></param>
        /// <param name="abAudioData"></param>
        /// <param name="nAudioDataMaxSize"></param>
        /// <param name="abFrameInfo"></param>
        /// <param name="nFrameInfoMaxSize"></param>
        /// <param name="pnFrameIdx"></param>
        /// <returns></returns>
        [DllImport("AVAPIs.dll", EntryPoint = "avRecvAudioData", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avRecvAudioData(Int32 nAVChannelID, IntPtr abAudioData, Int32 nAudioDataMaxSize, IntPtr abFrameInfo, Int32 nFrameInfoMaxSize, out Int32 pnFrameIdx);

        /// <summary>
        /// 用户端等待接收指令，一般是需要呼叫远程函数，所以这里的参数很灵活
        /// </summary>
        /// <param name="nAVChannelID"></param>
        /// <param name="pnIOCtrlType"></param>
        /// <param name="abIOCtrlData"></param>
        /// <param name="nIOCtrlMaxDataSize"></param>
        /// <param name="nTimeout"></param>
        /// <returns></returns>
        [DllImport("AVAPIs.dll", EntryPoint = "avRecvIOCtrl", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avRecvIOCtrl(Int32 nAVChannelID, out UInt32 pnIOCtrlType, IntPtr abIOCtrlData, Int32 nIOCtrlMaxDataSize, UInt32 nTimeout);

        /// <summary>
        /// 建立AV Server之后
        /// 用来发送voice-intercom的data--AUDIOSTREAM_SUPPORT= 0x02
        /// </summary>
        /// <param name="nAVChannelID"></param>
        /// <param name="cabAudioData"></param>
        /// <param name="nAudioDataSize"></param>
        /// <param name="cabFrameInfo"></param>
        /// <param name="nFrameInfoSize"></param>
        /// <returns></returns>
        [DllImport("AVAPIs.dll", EntryPoint = "avSendAudioData", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avSendAudioData(Int32 nAVChannelID, Byte[] cabAudioData, Int32 nAudioDataSize, Byte[] cabFrameInfo, Int32 nFrameInfoSize);

        /// <summary>
        /// 清空AVClient内部收到的视频buffer
        /// </summary>
        /// <param name="nAVChannelID"></param>
        /// <returns></returns>
        [DllImport("AVAPIs.dll", EntryPoint = "avClientCleanLocalBuf", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avClientCleanLocalBuf(Int32 nAVChannelID);

        /// <summary>
        /// 收包完成，开启avServerStart，以便和client就ioctrl进行通讯
        /// </summary>
        /// <param name="nIOTCSessionID"></param>
        /// <param name="cszViewAccount"></param>
        /// <param name="cszViewPassword"></param>
        /// <param name="nTimeout"></param>
        /// <param name="nServType"></param>
        /// <param name="nIOTCChannelID"></param>
        /// <returns></returns>
        [DllImport("AVAPIs.dll", EntryPoint = "avServStart", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avServStart(Int32 nIOTCSessionID, String cszViewAccount, String cszViewPassword, UInt32 nTimeout, UInt32 nServType, Byte nIOTCChannelID);

        /// <summary>
        /// 请求结束AV Server
        /// </summary>
        /// <param name="nAVChannelID"></param>
        /// <returns></returns>
        [DllImport("AVAPIs.dll", EntryPoint = "avServStop", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Tutk_avServStop(Int32 nAVChannelID);

        /// <summary>
        /// This marshals to 8 bytes, with channel at 0 and reserved at 4 to 7. It travels through
        /// Tutk_avSendIOCtrl as an IntPtr, so the size passed with it is 8.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SMsgAVIoctrlAVStream
        {
            public UInt32 channel;			/* I - Channel ID */
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public Byte[] reserved;			/* I - 00 00 00 00 */
        };


        /// <summary>
        /// Message types for the AV control channel. They go out as the Int32 nIOCtrlType of
        /// Tutk_avSendIOCtrl and come back as the UInt32 pnIOCtrlType of Tutk_avRecvIOCtrl, so a
        /// cast is needed both ways. Most pairs follow REQ even and RESP = REQ + 1, such as 0x0320
        /// and 0x0321. Members are not listed in numeric order.
        /// </summary>
        public enum ENUM_AVIOCTRL_MSGTYPE
        {
            /// <summary>
            /// START (0x01FF) and STOP (0x02FF) do not follow the REQ/RESP pairing.
            /// </summary>
            IOTYPE_USER_IPCAM_START = 0X01FF,		// DeviceSupportChecking
            IOTYPE_USER_IPCAM_STOP = 0X02FF,

            IOTYPE_USER_IPCAM_AUDIOSTART = 0X0300,
            IOTYPE_USER_IPCAM_AUDIOSTOP = 0X0301,

            IOTYPE_USER_IPCAM_SPEAKERSTART = 0x0350,			/* Start answering, request to DEVICE(SPEAKER) */
            IOTYPE_USER_IPCAM_SPEAKERSTOP = 0x0351,			/* Stop answering, request to DEVICE(SPEAKER) */

            IOTYPE_USER_IPCAM_SETSTREAMCTRL_REQ = 0X320,
            IOTYPE_USER_IPCAM_SETSTREAMCTRL_RESP = 0x0321,
            IOTYPE_USER_IPCAM_GETSTREAMCTRL_REQ = 0x0322,	/* Request for checking strean control setting	*/
            IOTYPE_USER_IPCAM_GETSTREAMCTRL_RESP = 0x0323,	/* Respond for checking strean control setting	*/

            IOTYPE_USER_IPCAM_SETMOTIONDETECT_REQ = 0x0324,
            IOTYPE_USER_IPCAM_SETMOTIONDETECT_RESP = 0x0325,
            IOTYPE_USER_IPCAM_GETMOTIONDETECT_REQ = 0x0326,  /* Request for checking motion detection setting		*/
            IOTYPE_USER_IPCAM_GETMOTIONDETECT_RESP = 0x0327,  /* Respond for checking motion detection setting		*/
            IOTYPE_USER_IPCAM_GETSUPPORTSTREAM_REQ = 0x0328,
            IOTYPE_USER_IPCAM_GETSUPPORTSTREAM_RESP = 0x0329,

            IOTYPE_USER_IPCAM_DEVINFO_REQ   = 0x0330,  /* Request for device information		*/
            IOTYPE_USER_IPCAM_DEVINFO_RESP = 0x0331,  /* Respond for device information		*/

            IOTYPE_USER_IPCAM_SETPASSWORD_REQ = 0x0332,
            IOTYPE_USER_IPCAM_SETPASSWORD_RESP = 0x0333,

            IOTYPE_USER_IPCAM_LISTWIFIAP_REQ = 0x0340, /* Request for Wireless AP checking			*/
            IOTYPE_USER_IPCAM_LISTWIFIAP_RESP = 0x0341,  /* Respond for Wireless AP checking		*/

            IOTYPE_USER_IPCAM_SETWIFI_REQ = 0x0342, 	/* Setting request of Wireless 				*/
            IOTYPE_USER_IPCAM_SETWIFI_RESP = 0x0343,  	/* Respond for Wireless AP setting		    */
            IOTYPE_USER_IPCAM_GETWIFI_REQ = 0x0344,	/* Request for Wireless AP setting 		*/ 
            IOTYPE_USER_IPCAM_GETWIFI_RESP = 0x0345, 	/* Respond for Wireless AP setting			*/
            IOTYPE_USER_IPCAM_SETWIFI_REQ_2 = 0x0346, 	/* Setting request of Wireless 2				*/
            IOTYPE_USER_IPCAM_GETWIFI_RESP_2 = 0x0347,  /* Respond for Wireless AP setting		    */

            IOTYPE_USER_IPCAM_SETRECORD_REQ = 0x0310,
            IOTYPE_USER_IPCAM_SETRECORD_RESP = 0x0311,
            IOTYPE_USER_IPCAM_GETRECORD_REQ = 0x0312,  /* Request for Recordfile setting		*/
            IOTYPE_USER_IPCAM_GETRECORD_RESP = 0x0313,  /* Respond for Recordfile setting		*/

            IOTYPE_USER_IPCAM_SETRCD_DURATION_REQ = 0x0314,
            IOTYPE_USER_IPCAM_SETRCD_DURATION_RESP = 0x0315,
            IOTYPE_USER_IPCAM_GETRCD_DURATION_REQ = 0x0316,  /* Request for check next record duration				*/
            IOTYPE_USER_IPCAM_GETRCD_DURATION_RESP = 0x0317,  /* Respond for check next record duration				*/

            IOTYPE_USER_IPCAM_LISTEVENT_REQ = 0x0318,  /* Request for listing the events		*/
            IOTYPE_USER_IPCAM_LISTEVENT_RESP = 0x0319,   /* Respond for listing the events		*/

            /// <summary>
            /// This one has no _REQ suffix, yet its response is the next value, 0x031B.
            /// </summary>
            IOTYPE_USER_IPCAM_RECORD_PLAYCONTROL = 0x031A,  /* Request for total control about record file playback */
            IOTYPE_USER_IPCAM_RECORD_PLAYCONTROL_RESP = 0x031B,  /* Respond for total control about record file playback */

            IOTYPE_USER_IPCAM_GETAUDIOOUTFORMAT_REQ = 0x032A,  /* Request for Audio Output format					*/
            IOTYPE_USER_IPCAM_GETAUDIOOUTFORMAT_RESP = 0x032B,  /* Respond for Audio Output format					*/

            IOTYPE_USER_IPCAM_GET_EVENTCONFIG_REQ = 0x0400,  /* Get event configruation - Request */
            IOTYPE_USER_IPCAM_GET_EVENTCONFIG_RESP = 0x0401,  /* Get event configruation - Respond */
            IOTYPE_USER_IPCAM_SET_EVENTCONFIG_REQ = 0x0402,  /* Set event configruation - Request */
            IOTYPE_USER_IPCAM_SET_EVENTCONFIG_RESP = 0x0403,  /* Set event configruation - Respond */

            IOTYPE_USER_IPCAM_SET_ENVIRONMENT_REQ = 0x0360,
            IOTYPE_USER_IPCAM_SET_ENVIRONMENT_RESP = 0x0361,
            IOTYPE_USER_IPCAM_GET_ENVIRONMENT_REQ = 0x0362,  /* Get environment - Request */
            IOTYPE_USER_IPCAM_GET_ENVIRONMENT_RESP = 0x0363,  /* Get environment - Respond */

            IOTYPE_USER_IPCAM_SET_VIDEOMODE_REQ = 0x0370,     /* Require to setting video format 						*/
            IOTYPE_USER_IPCAM_SET_VIDEOMODE_RESP = 0x0371,     /* Check result of setting video format 				*/
            IOTYPE_USER_IPCAM_GET_VIDEOMODE_REQ = 0x0372,  	/* Require to check video format 						*/
            IOTYPE_USER_IPCAM_GET_VIDEOMODE_RESP = 0x0373,  	/* Return to value of video format						*/

            IOTYPE_USER_IPCAM_FORMATEXTSTORAGE_REQ = 0x0380,  /* Formats external storage                             */
            IOTYPE_USER_IPCAM_FORMATEXTSTORAGE_RESP = 0x0381,  /* Formats external storage                             */

            IOTYPE_USER_IPCAM_PTZ_COMMAND = 0x1001,				/* We send this command to control the motor's movement */
            /// <summary>
            /// 0x1FFF is the largest value in this enum.
            /// </summary>
            IOTYPE_USER_IPCAM_EVENT_REPORT = 0X1FFF,                 /* Send the notification to client when an event happen	*/
            /// <summary>
            /// Same value as ENUM_AVIOCTRL_MI.IOTYPE_USER_IPCAM_PTZ_COMMAND_ACK, so the number
            /// alone does not say which of the two was meant.
            /// </summary>
            IOTYPE_USER_IPCAM_RECEIVE_FIRST_IFRAME = 0x1002,
            IOTYPE_USER_IPCAM_GET_FLOWINFO_REQ         = 0x0390,
            IOTYPE_USER_IPCAM_GET_FLOWINFO_RESP        = 0x0391,
            IOTYPE_USER_IPCAM_CURRENT_FLOWINFO         = 0x0392,
            IOTYPE_USER_IPCAM_GET_TIMEZONE_REQ		   = 0x03A0,
            IOTYPE_USER_IPCAM_GET_TIMEZONE_RESP		   = 0x03A1,
            IOTYPE_USER_IPCAM_SET_TIMEZONE_REQ		   = 0x03B0,
            IOTYPE_USER_IPCAM_SET_TIMEZONE_RESP		   = 0x03B1,

            IOTYPE_USER_IPCAM_GET_SAVE_DROPBOX_REQ     = 0x0500,
            IOTYPE_USER_IPCAM_GET_SAVE_DROPBOX_RESP    = 0x0501,
            IOTYPE_USER_IPCAM_SET_SAVE_DROPBOX_REQ     = 0x0502,
            IOTYPE_USER_IPCAM_SET_SAVE_DROPBOX_RESP    = 0x0503,


            /// <summary>
            /// 0x0504 is one past IOTYPE_USER_IPCAM_SET_SAVE_DROPBOX_RESP. PTZ_COMMAND (0x1001),
            /// RECEIVE_FIRST_IFRAME (0x1002) and EVENT_REPORT (0x1FFF) are all larger, so a test of
            /// "below IOTYPE_USER_CMD_MAX" rejects them.
            /// </summary>
            IOTYPE_USER_CMD_MAX = 0x0504,

        };
        #endregion

        #region imievideoPlayer

        /// <summary>
        /// videoPlayer 初始化函数,各具体平台编译出DLL放到SDKV4\imievideoPlayerLib目录下，并重命名为imivideoplayerLib.dll
        /// </summary>
        /// <param name="platformType"></param>
        /// <returns></returns>
        [DllImport("imivideoplayerlib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayer_Init(PlatformInitType platformType);

        /// <summary>
        /// Counterpart of VideoPlayer_Init.
        /// </summary>
        [DllImport("imivideoplayerlib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayer_Fini();

        /// <summary>
        /// If native code calls fCallback after this method returns, the caller must keep its own
        /// reference to the delegate until VideoPlayer_StopRealPlayer has returned for this handle.
        /// The marshaled function pointer does not keep the delegate alive, and the garbage
        /// collector may reclaim it while native code still calls it. playHandle is the value every
        /// later call on this player takes.
        /// </summary>
        [DllImport("imivideoplayerlib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayer_StartRealPlayer4Input(Int32 windowHwnd, fMediaDecodedDataCB fCallback, Int32 pUserData, out Int32 playHandle, Int32 resvinfo = 0);

        /// <summary>
        /// playHandle is the value VideoPlayer_StartRealPlayer4Input returned through its out
        /// parameter.
        /// </summary>
        [DllImport("imivideoplayerlib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayer_StopRealPlayer(Int32 playHandle, Int32 resvinfo = 0);

        /// <summary>
        /// mediaData and frameInfo are raw addresses, and the marshaler copies nothing behind an
        /// IntPtr. Both must point to unmanaged or pinned memory that stays valid until the call
        /// returns, and mediaData must hold at least dataLength bytes. dataType tags the bytes as
        /// video, audio or other.
        /// </summary>
        [DllImport("imivideoplayerlib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayer_InputData(Int32 playHandle, IntPtr mediaData, Int32 dataLength, IntPtr frameInfo, FrameDataType dataType);


        #region therd
        /// <summary>
        /// 用户拿到的视频数据的回调格式
        /// </summary>
        /// <param name="pUserData"></param>
        /// <param name="pData"></param>
        /// <param name="dataInfo"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void fMediaDecodedDataCB(Int32 pUserData, IntPtr pData, ref IMIMediaDecodDataInfo dataInfo);	//视频拓频
        #endregion

        #region VideoPlayerTutk part C style


        #region VideoPlayerTutk To C#
        /// <summary>
        /// Takes PlayerOSInitType, whereas VideoPlayer_Init takes PlatformInitType. Both enums use
        /// the numbers 0 to 50.
        /// </summary>
        [DllImport("imivideoplayertutk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayerTutk_Init(PlayerOSInitType playerOSInitType);

        /// <summary>
        /// Counterpart of VideoPlayerTutk_Init.
        /// </summary>
        [DllImport("imivideoplayertutk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayerTutk_Fini();

        /// <summary>
        /// deviceId, viewAccount and viewPassword marshal as ANSI strings. pIMIhandle is the handle
        /// every other VideoPlayerTutk_ call takes, and VideoPlayerTutk_LogoutDev ends it.
        /// </summary>
        [DllImport("imivideoplayertutk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayerTutk_LoginDev(String deviceId, String viewAccount, String viewPassword, out Int32 pIMIhandle, Int32 resvInfo = 0);

        [DllImport("imivideoplayertutk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayerTutk_LogoutDev(Int32 pIMIhandle, Int32 resvInfo = 0);

        [DllImport("imivideoplayertutk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayerTutk_StartVideo(Int32 pIMIhandle, Int32 hwnd, Int32 resvInfo = 0);

        [DllImport("imivideoplayertutk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayerTutk_StopVideo(Int32 pIMIhandle, Int32 resvInfo = 0);

        [DllImport("imivideoplayertutk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayerTutk_StartAudio(Int32 pIMIhandle, Int32 resvInfo = 0);

        [DllImport("imivideoplayertutk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayerTutk_StopAudio(Int32 pIMIhandle, Int32 resvInfo = 0);

        /// <summary>
        /// recordPath marshals as ANSI, so any character missing from the system code page is
        /// replaced before native code sees the path.
        /// </summary>
        [DllImport("imivideoplayertutk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayerTutk_StartRecord(Int32 pIMIhandle, String recordPath, Int32 resvInfo = 0);

        [DllImport("imivideoplayertutk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayerTutk_StopRecord(Int32 pIMIhandle, Int32 resvInfo = 0);

        [DllImport("imivideoplayertutk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayerTutk_PTZAction(Int32 pIMIhandle, PlayerPTZCommand command, Int32 resvInfo = 0);

        /// <summary>
        /// capturePath marshals as ANSI, the same as recordPath, so characters outside the system
        /// code page do not reach native code intact.
        /// </summary>
        [DllImport("imivideoplayertutk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayerTutk_Capture(Int32 pIMIhandle, String capturePath, Int32 resvInfo = 0);

        /// <summary>
        /// Any instance handed to VideoPlayerTutk_SetGlobalCb must stay referenced from managed
        /// code for as long as the native library may call it. The function pointer alone does not
        /// stop the delegate being collected. globalInfoType carries GlobalInfoType values.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VideoPlayerTutkGlobalCallBack(Int32 pUserData, Int32 pIMIhandle, GlobalInfoType globalInfoType, Int32 tmpResv1, Int32 tmpResv2);

        /// <summary>
        /// Keep fCallback referenced for as long as it may be called (see
        /// VideoPlayerTutkGlobalCallBack). pUserData and userInfo are plain Int32 values, not
        /// memory the marshaler manages.
        /// </summary>
        [DllImport("imivideoplayertutk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 VideoPlayerTutk_SetGlobalCb(VideoPlayerTutkGlobalCallBack fCallback, Int32 pUserData, Int32 userInfo = 0);
        #endregion
        #endregion


        #endregion


        #region Other
        /// <summary>
        /// 输出视频数据类型
        /// </summary>
        [Serializable]
        public enum DecodeDataType
        {
            /// <summary>
            /// Values must match the native enum; they arrive in IMIMediaDecodDataInfo.dataType.
            /// </summary>
            DT_BGR24 = 0,
            DT_BGR32 = 1,
            DT_GRAY = 2,
            DT_YV12 = 3,
            DT_YUV420 = 4
        }

        /// <summary>
        /// The offsets are width 0, height 4, stride 8, dataType 12 and frameType 16, then four
        /// padding bytes, then timestamp 24. The Int64 aligns to 8, which makes 32 bytes in all,
        /// and both enums marshal as 4-byte ints.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct IMIMediaDecodDataInfo
        {
            public UInt32 width;            //视频宽
            public UInt32 height;           //视频高
            public UInt32 stride;           //视频步距
            public DecodeDataType dataType; //视频格式
            public FrameDataType frameType; //数据类型
            public Int64 timestamp;         //时间戳
        }
        /// <summary>
        /// 具体操作系统
        /// </summary>
        [Serializable]
        public enum PlatformInitType
        {
            Platform_WindowsXP = 0,
            Platform_Windows7 = 1,
            Platform_Windows10 = 2,
            Platform_Linux = 10,
            Platform_Android = 20,
            Platform_Mac = 30,
            Platform_iOS = 40,
            Platform_Other = 50
        }
        /// <summary>
        /// 输入数据类型
        /// </summary>
        [Serializable]
        public enum FrameDataType
        {
            /// <summary>
            /// Tags input for VideoPlayer_InputData and also appears as frameType in
            /// IMIMediaDecodDataInfo.
            /// </summary>
            FT_VIDEO = 0,
            FT_AUDIO = 1,
            FT_OTHER = 2
        }

        /// <summary>
        /// 初始化用户端类型
        /// </summary>
        public enum PlayerOSInitType
        {
            /// <summary>
            /// Same numbers as PlatformInitType, plus OS_UnKnown = -1, which PlatformInitType
            /// lacks.
            /// </summary>
            OS_UnKnown = -1,
            OS_WindowsXP = 0,
            OS_Windows7 = 1,
            OS_Windows10 = 2,
            OS_Linux = 10,
            OS_Android = 20,
            OS_Mac = 30,
            OS_iOS = 40,
            OS_Other = 50
        }

        /// <summary>
        /// The Long variants are 4 to 7, after the short moves 0 to 3. VideoPlayerTutk_PTZAction
        /// receives them as a 4-byte int.
        /// </summary>
        [Serializable]
        public enum PlayerPTZCommand
        {
            PlayerPTZ_PanUp = 0,
            PlayerPTZ_PanDown = 1,
            PlayerPTZ_PanRight = 2,
            PlayerPTZ_PanLeft = 3,
            PlayerPTZ_LongPanUp = 4,
            PlayerPTZ_LongPanDown = 5,
            PlayerPTZ_LongPanRight = 6,
            PlayerPTZ_LongPanLeft = 7,
            PlayerPTZ_ZoomIn = 8,
            PlayerPTZ_ZoomOut = 9
        }

        /// <summary>
        /// Delivered as globalInfoType to VideoPlayerTutkGlobalCallBack.
        /// </summary>
        [Serializable]
        public enum GlobalInfoType
        {
            Global_DisplaySuccess = 0,
            Global_DevDisconnect = 1,
            Global_DynamicChange = 2
        }

        #endregion
        #region Interface tutk other
        /// <summary>
        /// Maps only the video player result codes. IOTC and AV codes are negative and none has a
        /// case here, so every one of them falls through to the default text.
        /// </summary>
        public static string GetVideoPlayerErrorMessage(int code)
        {
            switch (code)
            {
                case CODE_imi_retcode_ok: return "成功";
                case CODE_imi_retcode_format: return "格式错误";
                case CODE_imi_retcode_unknown: return "未知错误";
                case CODE_imi_retcode_connect_error: return "连接错误";
                case CODE_imi_retcode_timeout: return "超时错误";
                case CODE_imi_retcode_permission: return "许可证错误";
                case CODE_imi_retcode_capability: return "能力不够";
                case CODE_imi_retcode_resource: return "资源不足";
                case CODE_imi_retcode_para: return "参数错误";
                case CODE_imi_retcode_status: return "状态错误";
                case CODE_imi_retcode_notimpl: return "此功能未实现";
                case CODE_imi_retcode_uninstall: return "安装不完全";
                case CODE_imi_retcode_stop: return "手动停止";
                case CODE_imi_retcode_stream_parse_fail: return "帧数据解析失败";
                case CODE_imi_retcode_stream_decode_fail: return "帧数据解码失败";
                case CODE_imi_retcode_stream_encode_fail: return "帧数据编码失败";
                case CODE_imi_retcode_stream_render_fail: return "帧数据渲染失败";
                // This is the same text as CODE_imi_retcode_unknown, so a caller that sees only the
                // message cannot tell an unlisted code from that one.
                default: return "未知错误";
            }
        }

        /// <summary>
        /// USER_DEFINED_START is 256 (0x0100). Every ENUM_AVIOCTRL_MSGTYPE value is at or above
        /// 0x01FF.
        /// </summary>
        [Serializable]
        public enum AVIOCtrlType
        {
            IOTYPE_INNER_SND_DATA_DELAY = 255,
            IOTYPE_USER_DEFINED_START = 256
        }

        public enum ENUM_AVIOCTRL_MI
        {
            IOTYPE_USER_IPCAM_IMI_MAGIC_ZOOM_REQ = 0X0B09,
            /// <summary>
            /// Shares the value 0x1002 with
            /// ENUM_AVIOCTRL_MSGTYPE.IOTYPE_USER_IPCAM_RECEIVE_FIRST_IFRAME. A received control
            /// type of 0x1002 matches both names, and a switch over the raw number can hold only
            /// one case for it.
            /// </summary>
            IOTYPE_USER_IPCAM_PTZ_COMMAND_ACK = 0x1002,
            IOTYPE_USER_IPCAM_IMI_A2D_VOICECALL_DIAL_UP = 0X0E11,//发起呼叫对讲
            IOTYPE_USER_IPCAM_IMI_A2D_VOICECALL_HUNG_UP = 0X0E02//结束呼叫对讲
        }
        #endregion
    }
}
