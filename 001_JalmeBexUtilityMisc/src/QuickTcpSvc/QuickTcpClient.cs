/*
 * Runs a request/response and push client over TcpCli: it connects, authenticates, sends
 * heartbeats once authenticated, and reconnects with growing delays after errors or disconnects.
 * PackAndSend frames outgoing payloads with a header carrying message type, call sequence number,
 * key index and MD5, and AES-encrypts the payload with a randomly chosen key from KeyList when
 * keys are configured. SendXmlMsg and SendRawMsg register a SyncComuni under a fresh sequence
 * number in requestMap, then block until tcpClient_DataReceived matches an ack with that number or
 * the timeout expires. Incoming data is reassembled from pieces, decrypted by the key index in its
 * header, and dispatched by message type to the ack handlers or the push events. Every status
 * change passes through NotifyStatusChanged, which also decides whether to schedule a reconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using log4net;
using JalmeBex.Utility.Misc.TcpFramework;
using System.Net.Sockets;
using System.IO;
using JalmeBex.Utility.Misc.Encryption;
using System.Threading.Tasks;

namespace JalmeBex.Utility.Misc.QuickTcpSvc
{
    public class QuickTcpClient
    {
        private static ILog logger = LogManager.GetLogger(typeof(QuickTcpClient));

        /// <summary>
        /// Size of the 4-byte command type prefix that XML messages carry ahead of their text, in
        /// both directions.
        /// </summary>
        private const int CMD_MSG_OFFSET = 4;

        /// <summary>
        /// AES keys shared with the server; each packet's header carries an index into this list,
        /// so both ends need the same keys in the same order. An empty list means payloads travel
        /// unencrypted.
        /// </summary>
        public List<byte[]> KeyList { get; private set; }
        
        private TcpCli tcpClient;
        private ITcpClientMsgHandler bizHandler;
        /// <summary>
        /// Pending synchronous calls keyed by call sequence number; every access locks the
        /// dictionary because sending threads and the receive callback both touch it.
        /// </summary>
        private Dictionary<int, SyncComuni> requestMap; 
        private TimeSpan msgTimeout;
        private QuickTcpHeaderResolver tcpHeaderResolver;
        /// <summary>
        /// Serializes calls to SendAsync so frames from concurrent senders and the heartbeat timer
        /// are handed over one at a time.
        /// </summary>
        private object sendSyncRoot = new object();

        /// <summary>
        /// Reassembly buffer for a package that arrives in several pieces, sized once from its
        /// first piece; dataInCache counts the bytes filled so far.
        /// </summary>
        private byte[] dataCache;
        private int dataInCache;
        private string serverAddress;
        private int port;
        private string user;
        private string pwd;
        /// <summary>
        /// Consecutive failed attempts, used by StartReconnect to grow the delay; reset to 0 when
        /// the client reaches Connected.
        /// </summary>
        private int reconnectTimes = 0;
        private Timer heartTimer;
        private int heartInterval;
        /// <summary>
        /// Starting value for call sequence numbers, so the first number handed out is 101.
        /// </summary>
        private int seqSeed = 100;
        private Random rand;

        /// <summary>
        /// Only wires things up and does not connect. The heartbeat timer is created stopped and
        /// starts only after the server acknowledges authentication. A null key list becomes an
        /// empty one, which turns encryption off.
        /// </summary>
        public QuickTcpClient(QuickTcpClientConfig config, ITcpClientMsgHandler businessHandler, List<byte[]> keys)
        {
            if (businessHandler == null || config == null)
            {
                throw new ArgumentNullException();
            }

            serverAddress = config.ServerAddress;
            port = config.Port;
            tcpHeaderResolver = new QuickTcpHeaderResolver();
            msgTimeout = config.MsgTimeout;

            requestMap = new Dictionary<int, SyncComuni>();
            tcpClient = new TcpCli(tcpHeaderResolver, config.ReceiveBufferSize);
            tcpClient.Connected += new EventHandler<NetEventArgs>(tcpClient_Connected);
            tcpClient.DataReceived += new EventHandler<DataReceivedEventArgs>(tcpClient_DataReceived);
            tcpClient.DataSent += new EventHandler<DataSentEventArgs>(tcpClient_DataSent);
            tcpClient.Disconnected += new EventHandler<NetEventArgs>(tcpClient_Disconnected);

            heartTimer = new Timer(Heartbeat);
            heartInterval = (int)config.HeartbeatIntr.TotalMilliseconds;

            bizHandler = businessHandler;
            rand = new Random();

            if (keys == null)
            {
                KeyList = new List<byte[]>();
            }
            else
            {
                KeyList = keys;
            }
        }

        /// <summary>
        /// Stores the target so later reconnects reuse it, then starts an asynchronous connect and
        /// returns what BeginConnect reports; the connect result is handled in tcpClient_Connected.
        /// </summary>
        public bool ConnectToServer(string server, int port)
        {
            serverAddress = server;
            this.port = port;
            NotifyStatusChanged(QuickTcpClientStatus.SvcConnecting);
            return tcpClient.BeginConnect(server, port);
        }

        public bool ConnectToServer()
        {
            return ConnectToServer(serverAddress, port);
        }

        public QuickTcpClientStatus Status { get; private set; }

        /// <summary>
        /// Stops the connection and the heartbeat, logging rather than rethrowing exceptions, so
        /// the status always ends at Disconnected. Neither status raised here makes CheckStatus
        /// reconnect.
        /// </summary>
        public void Disconnect()
        {
            NotifyStatusChanged(QuickTcpClientStatus.Disconnecting);
            user = string.Empty;
            pwd = string.Empty;
            try
            {
                tcpClient.Disconnect();
                heartTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            catch (Exception ex)
            {
                logger.Warn("断开服务连接出现异常", ex);
            }

            NotifyStatusChanged(QuickTcpClientStatus.Disconnected);
        }

        public string SendXmlMsg(int xmlType, string xmlMsg)
        {
            return SendXmlMsg(xmlType, xmlMsg, msgTimeout);
        }

        /// <summary>
        /// Blocks the calling thread until the matching XmlMsgAck arrives or the timeout passes. It
        /// returns an empty string on timeout and on any exception, so callers cannot tell these
        /// apart from an empty reply.
        /// </summary>
        public string SendXmlMsg(int xmlType, string xmlMsg, TimeSpan timeout)
        {
            int seq = GetCallSeq();
            try
            {
                byte[] utf8 = Encoding.UTF8.GetBytes(xmlMsg);
                // Body layout: the 4-byte xmlType in BitConverter's machine byte order, then the
                // UTF-8 text; e.g. type 7 with "<a/>" gives 4 + 4 = 8 bytes.
                byte[] buf = new byte[utf8.Length + CMD_MSG_OFFSET];

                Buffer.BlockCopy(BitConverter.GetBytes(xmlType), 0, buf, 0, CMD_MSG_OFFSET);
                Buffer.BlockCopy(utf8, 0, buf, CMD_MSG_OFFSET, utf8.Length);

                logger.DebugFormat("开始发送指令：{0}({1}), 参数：{2}", xmlType, seq, xmlMsg);
                SyncComuni sync = new SyncComuni();
                // Registering before sending means an ack that arrives very quickly still finds
                // its SyncComuni.
                lock (requestMap) requestMap.Add(seq, sync);
                PackAndSend(QuickTcpMsgType.XmlMsg, buf, seq);
                bool gotSignal = sync.ResetEvent.WaitOne(timeout);

                if (gotSignal)
                {
                    return sync.ResponseXml;
                }
                
                logger.DebugFormat("执行指令超时：{0}({1}), 参数：{2}", xmlType, seq, xmlMsg);
                return string.Empty;
            }
            catch (Exception ex)
            {
                logger.Error("执行命令发送异常", ex);
                return string.Empty;
            }
            finally
            {
                // Removing the entry on every path means an ack arriving after the call has
                // finished finds no waiter and is only logged.
                lock (requestMap) requestMap.Remove(seq);
            }
        }

        public byte[] SendRawMsg(byte[] rawMsg)
        {
            return SendRawMsg(rawMsg, msgTimeout);
        }

        /// <summary>
        /// Raw counterpart of SendXmlMsg: the bytes are sent without a type prefix, and null is
        /// returned on timeout or error.
        /// </summary>
        public byte[] SendRawMsg(byte[] rawMsg, TimeSpan timeout)
        {
            int seq = GetCallSeq();
            try
            {
                logger.DebugFormat("开始发送rawMsg消息, Seq:{0}", seq);
                SyncComuni sync = new SyncComuni();
                lock (requestMap) requestMap.Add(seq, sync);
                PackAndSend(QuickTcpMsgType.RawMsg, rawMsg, seq);
                bool gotSignal = sync.ResetEvent.WaitOne(timeout);
                
                if (gotSignal)
                {
                    return sync.ResponseData;
                }

                logger.DebugFormat("开始发送rawMsg消息, Seq:{0}", seq);
                return null;
            }
            catch (Exception ex)
            {
                logger.Error("执行命令发送异常", ex);
                return null;
            }
            finally
            {
                lock (requestMap) requestMap.Remove(seq);
            }
        }

        public event Action<object, QuickTcpClientStatus> StatusChanged;
        public event Action<object, int, string> PushXmlEventArrived;
        public event Action<object, byte[]> PushRawEventArrived;
        
        /// <summary>
        /// Timer callback that sends a header-only Heartbeat frame with its own sequence number;
        /// its ack is only logged.
        /// </summary>
        protected void Heartbeat(object state)
        {
            SendNoneDataPackage(QuickTcpMsgType.Heartbeat, GetCallSeq());
        }

        //已经断开连接了
        protected void tcpClient_Disconnected(object sender, NetEventArgs e)
        {
            // Disconnect resets state and raises Disconnecting and Disconnected, neither of which
            // makes CheckStatus reconnect, so the reconnect is scheduled directly afterwards.
            Status = QuickTcpClientStatus.Disconnected;
            Disconnect();
            //停止心跳发送
            heartTimer.Change(Timeout.Infinite, Timeout.Infinite);
            StartReconnect();
        }

        protected void tcpClient_DataSent(object sender, DataSentEventArgs e)
        {
            logger.InfoFormat("数据发送完毕:{0}", e.DataSize);
        }

        
        /// <summary>
        /// Rebuilds whole packages from pieces, drops malformed ones, strips or decrypts past the
        /// header, then dispatches by message type. PackageIndex 0 marks a package's first piece,
        /// and RemainSize gives the bytes still to come.
        /// </summary>
        protected void tcpClient_DataReceived(object sender, DataReceivedEventArgs e)
        {
            byte[] data;
            int startIdx;
            int dataLen;

            //完整包
            if (e.PackageIndex == 0)
            {
                // First piece of a longer package: the whole size is allocated now and the rest is
                // awaited; e.g. 1000 bytes received with 500 remaining gives a 1500-byte cache.
                if (e.RemainSize > 0)
                {
                    dataCache = new byte[e.DataSize + e.RemainSize];
                    Buffer.BlockCopy(e.Data, e.StartOffset, dataCache, 0, e.DataSize);
                    dataInCache = e.DataSize;
                    return;
                }
                else
                {
                    data = e.Data;
                    startIdx = e.StartOffset;
                    dataLen = e.DataSize;
                }
            }
            else
            {
                // A continuation piece with no cache means the first piece was never seen, so
                // there is nothing to append it to.
                if (dataCache == null)
                {
                    logger.Warn("收到不完整的数据包, 丢弃数据");
                    return;
                }

                if ((dataInCache + e.DataSize) <= dataCache.Length)
                {
                    Buffer.BlockCopy(e.Data, e.StartOffset, dataCache, dataInCache, e.DataSize);
                    dataInCache += e.DataSize;
                }
                else
                {
                    // More bytes than the first piece announced: only what fits is copied and the
                    // cache is marked full, so the excess is dropped.
                    logger.ErrorFormat("数据长度超出预期大小, 丢弃部分数据. 预期：{0}, 实际：{1}", dataCache.Length, dataInCache + e.DataSize);
                    int fitSize = Math.Max(dataCache.Length - dataInCache, 0);
                    Buffer.BlockCopy(e.Data, e.StartOffset, dataCache, dataInCache, fitSize);
                    dataInCache = dataCache.Length;
                }

                // Last piece: the full cache is handed on and cleared, so the next package starts
                // fresh.
                if (e.RemainSize == 0)
                {
                    data = dataCache;
                    startIdx = 0;
                    dataLen = dataCache.Length;
                    dataInCache = 0;
                    dataCache = null;
                }
                else
                {
                    return;
                }
            }

            // Guards the header reads below against short or out-of-range buffers.
            if (data == null || dataLen < QuickTcpHeaderResolver.HEADER_LEN || startIdx < 0 || startIdx + dataLen > data.Length)
            {
                logger.WarnFormat("收到的数据包长度不正确: {0}", dataLen);
                return;
            }

            // Header fields are read at the resolver's offsets relative to startIdx, in
            // BitConverter's machine byte order, the same way PackAndSend and SendNoneDataPackage
            // write them.
            int dataType = BitConverter.ToInt32(data, startIdx + QuickTcpHeaderResolver.HEADER_MSG_TYPE_OFFSET);
            int seq = BitConverter.ToInt32(data, startIdx + QuickTcpHeaderResolver.HEADER_CALL_SEQ_OFFSET);
            int keyIdx = BitConverter.ToInt32(data, startIdx + QuickTcpHeaderResolver.HEADER_KEY_IDX_OFFSET);
            logger.InfoFormat("收到服务器消息, 类型{0}, seq:{1}, keyIdx:{2}", dataType, seq, keyIdx);

            // Without keys, only plaintext packets (key index below 0) are accepted, and the
            // header is skipped so the handlers see just the payload.
            if (KeyList.Count == 0)
            {
                if (keyIdx >= 0)
                {
                    logger.Warn("没有配置加密通道, 不应该收到加密的消息");
                    return;
                }

                //略过头部
                startIdx += QuickTcpHeaderResolver.HEADER_LEN;
                dataLen -= QuickTcpHeaderResolver.HEADER_LEN;
            }
            else if (keyIdx >= 0 && keyIdx < KeyList.Count)
            {
                byte[] key = KeyList[keyIdx];
                // Only the bytes after the header are decrypted; the result replaces data, so the
                // handlers' offsets start at 0.
                byte[] origData = CryptoUtils.AesDecrypt(data, startIdx + QuickTcpHeaderResolver.HEADER_LEN, dataLen - QuickTcpHeaderResolver.HEADER_LEN, key);

                if (origData != null)
                {
                    data = origData;
                    startIdx = 0;
                    dataLen = origData.Length;
                }
                else
                {
                    logger.Warn("解密客户端数据失败");
                    return;
                }
            }
            else if (dataLen > QuickTcpHeaderResolver.HEADER_LEN)
            {
                logger.WarnFormat("指定的密钥Index不正确: {0}", keyIdx);
                return;
            }

            switch ((QuickTcpMsgType)dataType)
            {
                case QuickTcpMsgType.AuthAck:
                    logger.InfoFormat("验证已通过");
                    NotifyStatusChanged(QuickTcpClientStatus.Connected);
                    // Heartbeats start 1 second after authentication succeeds and repeat every
                    // heartInterval milliseconds.
                    heartTimer.Change(1 * 1000, heartInterval);
                    break;
                case QuickTcpMsgType.HeartbeatAck:
                    logger.InfoFormat("接收到心跳回复");
                    break;
                case QuickTcpMsgType.PushXmlEvent:
                    logger.InfoFormat("处理实时事件");
                    HandlePushXmlEvent(data, startIdx, dataLen, seq);
                    break;
                case QuickTcpMsgType.PushRawEvent:
                    HandlePushRawEvent(data, startIdx, dataLen, seq);
                    break;
                case QuickTcpMsgType.XmlMsgAck:
                    logger.InfoFormat("处理XmlMsgAck");
                    HandleXmlMsgAck(data, startIdx, dataLen, seq);
                    break;
                case QuickTcpMsgType.RawMsgAck:
                    logger.InfoFormat("处理RawMsgAck");
                    HandleRawMsgAck(data, startIdx, dataLen, seq);
                    break;
                default:
                    logger.InfoFormat("忽略未知消息,类型:{0}", dataType);
                    break;
            }
        }

        //已经建立连接
        protected void tcpClient_Connected(object sender, NetEventArgs e)
        {
            //建立socket连接成功           
            if (e.SocketError == SocketError.Success)
            {
                logger.InfoFormat("连接实时事件推送服务器成功");

                //设置连接
                NotifyStatusChanged(QuickTcpClientStatus.SvcAuthenticating);
                // A successful socket connect triggers authentication at once with bytes from the
                // business handler; the server's AuthAck later moves the status to Connected.
                byte[] authInfo = bizHandler.GetAuthenticateInfo();
                PackAndSend(QuickTcpMsgType.Authenticate, authInfo, GetCallSeq());
            }
            else
            {
                logger.WarnFormat("连接接入服务器失败:{0}", e.SocketError);
                // SvcConnError makes CheckStatus count the failure and schedule another attempt.
                NotifyStatusChanged(QuickTcpClientStatus.SvcConnError);
            }
        }

        /// <summary>
        /// Completes a pending SendXmlMsg: it stores the text after the 4-byte type prefix and
        /// wakes the waiting thread. A sequence number with no waiter is only logged.
        /// </summary>
        protected void HandleXmlMsgAck(byte[] data, int startIndex, int dataLength, int seq)
        {
            try
            {
                //获取死等的同步对象．
                SyncComuni internalSync;
                lock (requestMap) requestMap.TryGetValue(seq, out internalSync);
                if (internalSync != null)
                {
                    //后面是4字节请求类型, 需要跳过
                    internalSync.ResponseXml = BytesToString(data, startIndex + CMD_MSG_OFFSET, dataLength - CMD_MSG_OFFSET);                                          
                    internalSync.ResetEvent.Set();
                }
                else
                {
                    logger.DebugFormat("cmd同步对象不存在或已释放");
                }               
            }
            catch (Exception ex) 
            {
                logger.Warn("处理实时事件异常", ex);                
            }
        }

        /// <summary>
        /// Completes a pending SendRawMsg with its own copy of the whole payload, then wakes the
        /// waiting thread.
        /// </summary>
        protected void HandleRawMsgAck(byte[] data, int startIndex, int dataLength, int seq)
        {
            try
            {
                //获取死等的同步对象．
                SyncComuni internalSync;
                lock (requestMap) requestMap.TryGetValue(seq, out internalSync);
                if (internalSync != null)
                {
                    internalSync.ResponseData = new byte[dataLength];
                    Buffer.BlockCopy(data, startIndex, internalSync.ResponseData, 0, dataLength);
                    internalSync.ResetEvent.Set();
                }
                else
                {
                    logger.DebugFormat("cmd同步对象不存在或已释放");
                }
            }
            catch (Exception ex)
            {
                logger.Warn("处理实时事件异常", ex);
            }
        }

        /// <summary>
        /// Push events are not tied to a request: the first 4 bytes give the xml type, and the rest
        /// is text up to the first zero byte. Exceptions, including those from subscribers, are
        /// logged and not rethrown.
        /// </summary>
        protected void HandlePushXmlEvent(byte[] data, int startIndex, int dataLength, int seq)
        {
            try
            {
                int xmlType = BitConverter.ToInt32(data, startIndex);
                string xmlMsg = BytesToString(data, startIndex + CMD_MSG_OFFSET, dataLength - CMD_MSG_OFFSET);
                if (PushXmlEventArrived != null)
                {
                    PushXmlEventArrived(this, xmlType, xmlMsg);
                }
            }
            catch (Exception ex)
            {
                logger.Warn("处理实时事件异常", ex);
            }
        }

        /// <summary>
        /// Raises PushRawEventArrived with a fresh copy of the payload; exceptions from subscribers
        /// are logged, not rethrown.
        /// </summary>
        protected void HandlePushRawEvent(byte[] data, int startIndex, int dataLength, int seq)
        {
            try
            {
                byte[] rawData = new byte[dataLength];
                Buffer.BlockCopy(data, startIndex, rawData, 0, dataLength);

                if (PushRawEventArrived != null)
                {
                    PushRawEventArrived(this, rawData);
                }
            }
            catch (Exception ex)
            {
                logger.Warn("处理实时事件异常", ex);
            }
        }

        //消息封包
        protected void PackAndSend(QuickTcpMsgType type, byte[] dataToSend, int seq)
        {
            //把消息打包   
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(ms)) 
                {
                    // Frame layout: package marker, payload length, message type, sequence, key
                    // index (-1 for plaintext), a 16-byte MD5 of the payload as sent, then the
                    // payload. An empty or null payload gets length 0 and a zero-filled hash
                    // field.
                    int nextKeyIdx = -1;

                    writer.Write(QuickTcpHeaderResolver.PACKAGE_HEADER);
                    if (dataToSend != null && dataToSend.Length > 0)
                    {
                        if (KeyList.Count > 0)
                        {
                            // A key is picked at random for each packet, and its index is written
                            // into the header so the receiver can use the same key. The length
                            // written is the encrypted length.
                            nextKeyIdx = rand.Next(KeyList.Count);
                            byte[] key = KeyList[nextKeyIdx];
                            dataToSend = CryptoUtils.AesEncrypt(dataToSend, key);
                        }

                        writer.Write(dataToSend.Length);
                    }
                    else
                    {
                        writer.Write(0);
                    }

                    writer.Write((int)type);
                    writer.Write(seq);
                    writer.Write(nextKeyIdx);

                    if (dataToSend != null && dataToSend.Length > 0)
                    {
                        // The hash covers the bytes actually sent, after any encryption.
                        byte[] md5 = MD5Wrapper.MD5Hash(dataToSend, 0, dataToSend.Length);
                        writer.Write(md5, 0, md5.Length);

                        //发送实际的Cmd数据
                        writer.Write(dataToSend, 0, dataToSend.Length);
                    }
                    else
                    {
                        byte[] md5 = new byte[16];
                        writer.Write(md5, 0, md5.Length);
                    }
                }

                // ToArray still works after the writer has closed the MemoryStream.
                lock (sendSyncRoot)
                {
                    tcpClient.SendAsync(ms.ToArray());
                }
            }
        }

		/// <summary>
		/// Builds a header-only frame directly in a zeroed HEADER_LEN buffer, so every field not
		/// written here stays zero. Key index -1 marks the frame as plaintext.
		/// </summary>
		protected SocketError SendNoneDataPackage(QuickTcpMsgType type, int seq)
        {
            byte[] buf = new byte[QuickTcpHeaderResolver.HEADER_LEN];
            Buffer.BlockCopy(BitConverter.GetBytes(QuickTcpHeaderResolver.PACKAGE_HEADER), 0, buf, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((int)type), 0, buf, QuickTcpHeaderResolver.HEADER_MSG_TYPE_OFFSET, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(seq), 0, buf, QuickTcpHeaderResolver.HEADER_CALL_SEQ_OFFSET, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(-1), 0, buf, QuickTcpHeaderResolver.HEADER_KEY_IDX_OFFSET, 4);
            lock (sendSyncRoot)
            {
                return tcpClient.SendAsync(buf);
            }
        }

        /// <summary>
        /// Connected resets the failure count. SvcAuthTimeout, SvcConnError and Error each count
        /// one failure and schedule a reconnect, and any other status is only logged.
        /// </summary>
        protected void CheckStatus(QuickTcpClientStatus status)
        {
            logger.DebugFormat("服务状态 => {0}", status);

            if (status == QuickTcpClientStatus.Connected)
            {
                reconnectTimes = 0;
                return;
            }

            if (status == QuickTcpClientStatus.SvcAuthTimeout ||
                status == QuickTcpClientStatus.SvcConnError ||
                status == QuickTcpClientStatus.Error)
            {
                reconnectTimes++;
                StartReconnect();
            }
        }

        protected void StartReconnect()
        {
            // Delay in seconds is (2 << min(reconnectTimes, 5)) plus -5..4, at least 2; e.g. 3
            // failures give 16 plus jitter, 11 to 20 s, and from 5 failures on it stays between 59
            // and 68 s.
            int waitTime = 2;      
            //根据重试次数, 工作时间增加等待时间, 并用随机数模擬雪崩
            waitTime = Math.Max((waitTime << Math.Min(reconnectTimes, 5)) + rand.Next(10) - 5, 2);
            // The wait runs on a task so the thread reporting the failure is not blocked.
            Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(waitTime * 1000);
                    logger.InfoFormat("时间: {1}, 第{0}次重连", reconnectTimes, DateTime.Now);
                    // If ConnectToServer returns false, the failure is counted and the next try is
                    // scheduled; otherwise tcpClient_Connected handles the result.
                    if (!ConnectToServer(serverAddress, port))
                    {
                        reconnectTimes++;
                        StartReconnect();
                    }
                });
        }

        /// <summary>
        /// Single path for status changes: Status is set before CheckStatus runs, and subscribers
        /// are notified after any reconnect has been scheduled.
        /// </summary>
        protected void NotifyStatusChanged(QuickTcpClientStatus status)
        {
            Status = status;
            CheckStatus(status);
            if (StatusChanged != null)
            {
                StatusChanged(this, status);
            }
        }

        /// <summary>
        /// Thread-safe counter shared by calls, heartbeats and authentication; it wraps to
        /// int.MinValue after int.MaxValue.
        /// </summary>
        protected int GetCallSeq()
        {
            return Interlocked.Increment(ref seqSeed);
        }

        /// <summary>
        /// Decodes UTF-8 up to the first zero byte in the range, so trailing zero padding is
        /// dropped; e.g. the bytes for "a", "b", 0, "c" yield "ab".
        /// </summary>
        protected string BytesToString(byte[] data, int startIdx, int dataLen)
        {
            int actualLen = 0;
            for (int i = startIdx, max = startIdx + dataLen; i < max; i++)
            {
                if (data[i] == 0)
                {
                    break;
                }
                else
                {
                    actualLen++;
                }
            }
            return Encoding.UTF8.GetString(data, startIdx, actualLen);
        }
    }
}
