/*
 * Holds the client's numeric status codes, the embedded resource and pack URI names it loads, and
 * its log prefixes, and turns a status code into a Chinese message for the user. Codes fall into
 * small positive application values, 6001–6004 for frame stream stages, negative values that the
 * existing comments tie to the IOTC connection API, and values from -100000 down for conditions
 * the application defines. GetMessage is a lookup over these constants, with a fallback for any
 * code it does not list.
 */
namespace VideoClient
{
    public class AppConstants
    {
        #region Extend
        // 程序错误码定义
        public const int CODE_SUCCESS = 0;
        #endregion

        #region Code
        /// <summary>
        /// CODE_FAILURE and CODE_FORMAT share the value 1, so a caller receiving 1 cannot tell them
        /// apart. Neither has a case in GetMessage, so both get the fallback text.
        /// </summary>
        public const int CODE_FAILURE = 1;
        public const int CODE_FORMAT = 1;
        public const int CODE_DEVICE_CONNECT_ERROR = 3;
        public const int CODE_DEVICE_CONNECT_FAILURE = 4;
        public const int CODE_DEVICE_PERMISSION = 5;
        public const int CODE_DEVICE_CAPABILITY = 6;
        public const int CODE_OPEN_CHANNEL_RESOURE = 7;
        public const int CODE_STATUS = 9;
        public const int CODE_STREAM_PARSE_FAIL = 6001;
        public const int CODE_STREAM_DECODE_FAIL = 6002;
        public const int CODE_STREAM_ENCODE_FAIL = 6003;
        public const int CODE_STREAM_RENDER_FAIL = 6004;
        /// <summary>
        /// The values 4, 5, 6 and 7 here are also used by CODE_DEVICE_CONNECT_FAILURE,
        /// CODE_DEVICE_PERMISSION, CODE_DEVICE_CAPABILITY and CODE_OPEN_CHANNEL_RESOURE. C# case
        /// labels must be distinct, so GetMessage can list only one name per value. For example,
        /// GetMessage(CODE_CHANNEL_NOT_OPENED) returns the connect-timeout text.
        /// </summary>
        public const int CODE_CHANNEL_NOT_OPENED = 4;
        public const int CODE_OPEN_CHANNEL_FAILURE = 5;
        public const int CODE_VIDEO_NOT_OPENED = 6;

        public const int CODE_INVALIDE_PARAMETER = 7;
        public const int CODE_OPEN_VIDEO_FAILED = 10;
        public const int CODE_OPEN_AUDIO_FAILED = 11;
        public const int CODE_OPEN_DEVICE_FAILURE = 12;

        /// <summary>
        /// Socket 创建失败.
        /// </summary>
        public const int CODE_ER_FAIL_CREATE_SOCKET = -6;
        public const int CODE_ER_UNLICENSE = -10;
        /// <summary>
        /// 没有 IOTC_Initialize()
        /// </summary>
        public const int CODE_ER_NOT_INITIALIZED = -12;
        /// <summary>
        /// UID 错误，详见 IOTCAPIs.h 说明。
        /// </summary>
        public const int CODE_DEVICE_ID_INVALID = -14;
        /// <summary>
        /// Server 没有 Listen.
        /// </summary>
        public const int CODE_ER_DEVICE_NOT_LISTENING = -24;
        /// <summary>
        /// 综合因素造成的连线失败（数据未送达、对端没有回应 等因素），通常是 Internet 连线品质不好或对方网域管理太严格造成。
        /// </summary>
        public const int CODE_ER_FAIL_CONNECT_SEARCH = -27;
        public const int CODE_ER_FAIL_SETUP_RELAY = -42;
        /// <summary>
        /// 使用的 Session 超过 IOTC_Session_Check() 限制。
        /// </summary>
        public const int CODE_ER_DEVICE_EXCEED_MAX_SESSION = -48;
        /// <summary>
        /// 设备离线
        /// </summary>
        public const int CODE_DEVICE_OFFLINE = -90;
        /// <summary>
        /// 用户名或密码错误
        /// </summary>
        public const int CODE_USER_OR_PAW_ERROR = -20009;
        /// <summary>
        /// 断开续连造成先前使用的 SID 已经无效，可参考 IOTC_Session_Check() 说明。
        /// </summary>
        public const int CODE_ER_INVALID_SID = -20010;
        /// <summary>
        /// 操作超时
        /// </summary>
        public const int CODE_ER_TIMEOUT = -20011;
        /// <summary>
        /// AV 通道被其他连线使用中，通常是数字取微余后有重复造成。
        /// </summary>
        public const int CODE_ER_IOTC_CHANNEL_IN_USED = -20027;

        // 未知错误，应用定义
        /// <summary>
        /// 客户端与对应的SERVER交互时，序列号丢失产生的错误吗
        /// </summary>
        public const int CODE_DEVICE_DROPPED = -100000;

        public const int CODE_APP_EXCEPTION = -100001;

        /// <summary>
        /// 休眠状态
        /// </summary>
        public const int CODE_DEVICE_SLEEP = -100002;

        /// <summary>
        /// 唤醒小白失败
        /// </summary>
        public const int CODE_DEVICE_SLEEP_FAILD = -100003;

        /// <summary>
        /// Manifest resource names are built from the default namespace, the folder path and the
        /// file name. Moving or renaming one of these files changes the name it must be looked up
        /// by.
        /// </summary>
        public const string EMBEDDED_RESOURCE_NAME_WELCOME_PAGE = "VideoClient.UserControls.WelcomePage.htm";
        public const string EMBEDDED_RESOURCE_NAME_MAINMENU_CONFIG = "VideoClient.Configs.MainMenuConfig.xml";
        /// <summary>
        /// 预置应用的配置文件
        /// </summary>
        public const string EMBEDDED_RESOURCE_NAME_APP_CONFIG = "VideoClient.Configs.AppConfig.xml";

        /// <summary>
        /// 介绍信息
        /// </summary>
        public const string EMBEDDED_RESOURCE_NAME_PRODUCTINTRODUCTION = "VideoClient.Configs.ProductIntroduction.xml"; 
        #endregion

        /// <summary>
        /// A WPF pack URI for the frame animation XML, which is stored as a resource inside the
        /// VideoClient assembly.
        /// </summary>
        public const string LoadingFrameAnimationUri = "pack://application:,,,/VideoClient;component/Images/FrameAnimationLoading/FrameAnimation.xml";

        /// <summary>
        /// These prefixes are static fields, not const, so they can be reassigned at run time.
        /// Every later reader then sees the new value.
        /// </summary>
        public static string LOGUIACTIONLOG = "UI操作--";
        public static string TIMESTATISTICSLOG = "时间统计操作--";
        public static string SYSTEMLOG = "系统操作--";

        /// <summary>
        /// A code with no case falls through to the generic text at the end. This includes
        /// CODE_SUCCESS (0).
        /// </summary>
        public static string GetMessage(int code)
        {
            switch (code)
            { 
                // The lone semicolons after the case labels are empty statements and do not change
                // which return runs.
                case CODE_DEVICE_OFFLINE: ;
                    return "设备离线";
                case CODE_DEVICE_ID_INVALID: ;// 设备无效
                    return "设备无效";
                case CODE_ER_UNLICENSE: ;//设备不存在
                    return "设备不存在";
                case CODE_USER_OR_PAW_ERROR: ;//用户名或密码错误
                    return "用户名或密码错误";
                case CODE_ER_TIMEOUT: ;
                    return "操作超时";
                case CODE_ER_FAIL_CONNECT_SEARCH: ;// 停止连接
                    return "停止连接";
                case CODE_ER_DEVICE_NOT_LISTENING: ;// 设备无法连接
                    return "设备无法连接";
                // A session id that a reconnect has made invalid is shown only as the generic
                // "operation failed" text.
                case CODE_ER_INVALID_SID:
                    return "操作失败";
                case CODE_ER_DEVICE_EXCEED_MAX_SESSION: ;
                    return "连接数超过最大数量";
                case CODE_ER_IOTC_CHANNEL_IN_USED :
                    return "AV通道被占用";
                // Relay setup failure, socket creation failure and a device that is not listening
                // all give the same "device cannot connect" text. The message alone does not show
                // which of them occurred.
                case CODE_ER_FAIL_SETUP_RELAY :
                    return "设备无法连接";

                case CODE_ER_FAIL_CREATE_SOCKET:
                    return "设备无法连接";

                case CODE_OPEN_DEVICE_FAILURE:
                    return "打开设备失败";
                case CODE_OPEN_VIDEO_FAILED:
                    return "打开视频失败";
                case CODE_OPEN_AUDIO_FAILED:
                    return "打开音频失败";
                case CODE_DEVICE_CONNECT_FAILURE:
                    return "设备连接超时";
                case CODE_DEVICE_CAPABILITY:
                    return "能力不足";
                case CODE_OPEN_CHANNEL_RESOURE:
                    return "资源不足";
                case CODE_STREAM_PARSE_FAIL:
                    return "帧数据解析失败";
                case CODE_STREAM_DECODE_FAIL:
                    return "帧数据解码失败";
                case CODE_STREAM_ENCODE_FAIL:
                    return "帧数据编码失败";
                case CODE_STREAM_RENDER_FAIL:
                    return "帧数据渲染失败";
                case CODE_DEVICE_CONNECT_ERROR:
                    return "设备未连接";
                case CODE_STATUS:
                    return "设备状态错误";

                case CODE_DEVICE_DROPPED: ;
                    return "设备掉线";

                case CODE_APP_EXCEPTION:
                    return "程序异常，请重新启动。";

                // Both sleep codes return text that asks the user to click to wake the device.
                case CODE_DEVICE_SLEEP:
                    return "小白处于休眠状态，点击唤醒小白。";
                case CODE_DEVICE_SLEEP_FAILD: ;
                    return "小白唤醒失败，点击唤醒小白。";
            }
            // The unmatched code is appended in decimal. For example, GetMessage(2) returns
            // "操作发生错误，错误码为:2".
            return "操作发生错误，错误码为:" + code;
        }
    }
}
