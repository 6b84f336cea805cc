/*
 * Runs a TCP service on top of TcpSvr that answers client requests and pushes events to clients.
 * Connecting clients are kept in a registry keyed by socket handle and must authenticate before
 * anything else is handled. After that, heartbeats, XML commands and raw messages go to the
 * ITcpSvrMsgHandler, and replies carry the client's call sequence. Published events go through a
 * queue that a background thread drains, sending each event to every client in the registry.
 * Outgoing payloads are AES-encrypted with a randomly chosen key from KeyList and MD5-signed;
 * incoming packages are reassembled from pieces and decrypted by their key index. A timer drops
 * clients idle longer than ClientTimeout. A ReaderWriterLock guards the registry, which socket
 * callbacks, the dispatch thread and the timer all share.
 */
using JalmeBex.Utility.Misc.DS;
using JalmeBex.Utility.Misc.Encryption;
using JalmeBex.Utility.Misc.TcpFramework;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace JalmeBex.Utility.Misc.QuickTcpSvc
{
    public class QuickTcpService
    {
        #region Fields

        /// <summary>
        /// Count of attempts in the registry add and remove loops; with 1, each runs one attempt.
        /// </summary>
        private const int ModifyRegistryRetryTimes = 1;
        /// <summary>
        /// Lock timeouts are in milliseconds. ReaderWriterLock throws ApplicationException when a
        /// timeout passes, which is why those catch blocks log a lock timeout.
        /// </summary>
        private const int ReaderLockTimeout = 1000;
        private const int WriterLockTimeout = 20000;
        /// <summary>
        /// Timer period in milliseconds; Start sets the first run 1 second after starting.
        /// </summary>
        private const int MonitorTimerInterval = 10000;

        private static ILog logger = LogManager.GetLogger(typeof(QuickTcpService));

        private QuickTcpHeaderResolver headerResolver;
        private TcpSvr tcpServer;

        private TimeSpan clientTimeout;

        //clientHandle, client info
        private Dictionary<int, ClientInfo> clientRegistry;

        /// <summary>
        /// Guards clientRegistry, a plain Dictionary read and changed from socket callbacks, the
        /// dispatch thread and the timer callback.
        /// </summary>
        private ReaderWriterLock registryLock = new ReaderWriterLock();

        private int eventQueueSize;
        /// <summary>
        /// Created in Start and set to null in Stop, so PublishEvent works only between Start and
        /// Stop.
        /// </summary>
        private BufferQueue<EventInfo> eventQueue;
        private Thread dispatchThread;

        private Timer monitorTimer;

        /// <summary>
        /// A timer callback that fires while a cleanup is still running sees this flag set and
        /// returns at once, so cleanups do not pile up.
        /// </summary>
        private bool isVerifying;

        /// <summary>
        /// Interlocked.Decrement returns the new value, so server-initiated messages carry -101,
        /// -102 and onward. Replies to requests reuse the client's own callSeq instead.
        /// </summary>
        private int seqSeed = -100;

        /// <summary>
        /// Picks the key index for each outgoing payload. PackAndSend locks it because parallel
        /// dispatch calls it from several threads.
        /// </summary>
        private Random rand;

        #endregion

        #region Constructor
        /// <summary>
        /// Throws ArgumentNullException when config or svcProvider is null. A null keys list
        /// becomes an empty KeyList, which means payloads are sent unencrypted and clients may not
        /// name a key.
        /// </summary>
        public QuickTcpService(QuickTcpSvcConfig config, ITcpSvrMsgHandler svcProvider, List<byte[]> keys)
        {
            if (config == null || svcProvider == null)
            {
                throw new ArgumentNullException();
            }

            this.headerResolver = new QuickTcpHeaderResolver();
            // Listens on every local address. The client limit, receive buffer size and listen
            // backlog come from config.
            this.tcpServer = new TcpSvr(System.Net.IPAddress.Any, (ushort)config.Port, this.headerResolver, config.MaxClient, config.ReceiveBufferSize, config.ConcurrentLevel);
            this.tcpServer.ServerFull += new EventHandler<NetEventArgs>(tcpServer_ServerFull);
            this.tcpServer.ClientConnected += new EventHandler<NetEventArgs>(tcpServer_ClientConnected);
            this.tcpServer.ClientClosed += new EventHandler<NetEventArgs>(tcpServer_ClientClosed);
            this.tcpServer.DataReceived += new EventHandler<DataReceivedEventArgs>(tcpServer_DataReceived);
            this.tcpServer.DataSent += new EventHandler<DataSentEventArgs>(tcpServer_DataSent);

            this.clientRegistry = new Dictionary<int, ClientInfo>();

            this.eventQueueSize = config.EventQueueSize;
            this.clientTimeout = config.ClientTimeout;

            // This Timer constructor leaves the timer unscheduled; Start gives it a due time and
            // period.
            this.monitorTimer = new Timer(CleanExpiredClients);

            this.rand = new Random();

            this.SvcProvider = svcProvider;
            // The handler gets the service instance before KeyList is assigned below.
            svcProvider.SetServiceInstance(this);

            if (keys == null)
            {
                this.KeyList = new List<byte[]>();
            }
            else
            {
                this.KeyList = keys;
            }
        }

        #endregion

        /// <summary>
        /// Returns false without doing anything if already running. Otherwise it starts the
        /// dispatch thread, the listener and the cleanup timer, in that order.
        /// </summary>
        public bool Start()
        {
            if (this.IsRunning)
            {
                logger.Warn("事件推送服务已经在运行中...");
                return false;
            }

            //start event dispatch thread
            logger.Debug("启动事件推送处理线程");

            // The queue must exist before the dispatch thread starts, because DispatchEvent
            // dequeues from it straight away.
            this.eventQueue = new BufferQueue<EventInfo>(this.eventQueueSize);

            this.dispatchThread = new Thread(this.DispatchEvent);
            // A background thread does not keep the process alive once foreground threads end.
            this.dispatchThread.IsBackground = true;
            this.dispatchThread.Start();

            //start tcp server
            logger.Info("启动事件推送服务侦听服务...");
            this.tcpServer.Start();

            //start monitor timer
            logger.Info("启动无效客户端清理线程");
            // The first cleanup runs after 1 s and then every 10 s.
            this.monitorTimer.Change(1000, MonitorTimerInterval);

            this.IsRunning = true;

            return true;
        }

        public void Stop()
        {
            logger.Info("事件推送服务停止...");

            // Due time 0 with an infinite period runs the cleanup once more right away and then
            // stops the schedule.
            this.monitorTimer.Change(0, Timeout.Infinite);

            this.tcpServer.Stop();

            clientRegistry.Clear();

            logger.Info("停止事件推送处理线程...");
            if (dispatchThread != null)
            {
                dispatchThread.Abort();
            }
            this.eventQueue = null;

            this.IsRunning = false;
        }

        #region Public Methods
        /// <summary>
        /// Only queues the event. The dispatch thread later prefixes the 4-byte xmlType to the
        /// UTF-8 XML and sends the result to every registered client.
        /// </summary>
        public void PublishEvent(string source, int xmlType, string eventXml)
        {
            this.eventQueue.Enqueue(new EventInfo() { Type = PushEventType.XmlEvent, 
                                                      EvtXmlType = xmlType, 
                                                      Source = source, 
                                                      EventXml = eventXml });
        }

        public void PublishEvent(string source, byte[] rawEvent)
        {
            this.eventQueue.Enqueue(new EventInfo() { Type = PushEventType.RawEvent, 
                                                      Source=source, 
                                                      RawEvent = rawEvent });
        }

        /// <summary>
        /// Sends to one client on the caller's thread, bypassing the event queue. The payload is
        /// the 4-byte evtType in machine byte order followed by the UTF-8 XML. An unknown handle is
        /// only logged.
        /// </summary>
        public void SendMessageTo(int clientHandle, int evtType, string xmlMsg)
        {
            try
            {
                registryLock.AcquireReaderLock(QuickTcpService.ReaderLockTimeout);

                ClientInfo client = null;
                if (!this.clientRegistry.TryGetValue(clientHandle, out client))
                {
                    logger.InfoFormat("客户端{0}不存在", clientHandle);
                }

                // The read lock is dropped before sending, so a slow send does not hold up
                // connects, disconnects or cleanup.
                registryLock.ReleaseReaderLock();

                if (client != null)
                {
                    int callSeq = Interlocked.Decrement(ref this.seqSeed);
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(xmlMsg);
                    byte[] msg = new byte[data.Length + 4];
                    Buffer.BlockCopy(BitConverter.GetBytes(evtType), 0, msg, 0, 4);
                    Buffer.BlockCopy(data, 0, msg, 4, data.Length);
                    
                    this.PackAndSend(clientHandle, client, QuickTcpMsgType.PushXmlEvent, msg, callSeq);
                }
            }
            catch (System.ApplicationException ex)
            {
                logger.Warn("分发事件时获取读锁超时", ex);
            }
        }

        /// <summary>
        /// Same as the XML overload, but rawMsg is sent unchanged as a PushRawEvent payload.
        /// </summary>
        public void SendMessageTo(int clientHandle, byte[] rawMsg)
        {
            try
            {
                registryLock.AcquireReaderLock(QuickTcpService.ReaderLockTimeout);

                ClientInfo client = null;
                if (!this.clientRegistry.TryGetValue(clientHandle, out client))
                {
                    logger.InfoFormat("客户端{0}不存在", clientHandle);
                }

                registryLock.ReleaseReaderLock();

                if (client != null)
                {
                    int callSeq = Interlocked.Decrement(ref this.seqSeed);
                    this.PackAndSend(clientHandle, client, QuickTcpMsgType.PushRawEvent, rawMsg, callSeq);
                }
            }
            catch (System.ApplicationException ex)
            {
                logger.Warn("分发事件时获取读锁超时", ex);
            }
        }
        #endregion

        public bool IsRunning { get; private set; }

        public ITcpSvrMsgHandler SvcProvider { get; private set; }

        public List<byte[]> KeyList { get; private set; }

        #region Private Methods

        /// <summary>
        /// Works in two phases. Expired handles are collected under the read lock, then removed and
        /// closed under the write lock. Collecting first means the dictionary is not changed while
        /// it is being enumerated, and the write lock is taken only after the read lock is
        /// released.
        /// </summary>
        protected void CleanExpiredClients(object state)
        {
            if (!this.isVerifying)
            {
                this.isVerifying = true;

                List<int> expiredClients = new List<int>();  

                try
                {
                    registryLock.AcquireReaderLock(QuickTcpService.ReaderLockTimeout);

                    DateTime now = System.DateTime.Now;
                    foreach (var handle in this.clientRegistry.Keys)
                    {
                        var client = this.clientRegistry[handle];
                        // A client expires when the time since its last activity exceeds
                        // clientTimeout. Example: with a 60 s timeout, a client last seen 61 s ago
                        // is removed. Clients that never authenticate expire too, since their time
                        // is set at connect.
                        if (this.clientTimeout < now - client.LastUpdateTime)
                        {
                            expiredClients.Add(handle);
                        }
                    }

                    registryLock.ReleaseReaderLock();
                }
                catch (System.ApplicationException ex)
                {
                    logger.Warn("清理超时客户端：获取读锁超时", ex);
                }

                try
                {
                    registryLock.AcquireWriterLock(QuickTcpService.WriterLockTimeout);

                    foreach (var handle in expiredClients)
                    {
                        try
                        {
                            logger.DebugFormat("清理超时客户端{0}", handle);

                            this.clientRegistry.Remove(handle);
                            // CloseClient only shuts the socket down. The ClientClosed event that
                            // follows calls RemoveClientFromRegistry again, which then finds
                            // nothing to remove.
                            this.tcpServer.CloseClient(handle);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("清理超时客户端异常:" + handle, ex);
                        }
                    }

                    registryLock.ReleaseWriterLock();
                }
                catch (System.ApplicationException)
                {
                    logger.WarnFormat("清理超时客户端：获取写锁超时");
                }

                this.isVerifying = false;
            }
        }

        /// <summary>
        /// Loops for the thread's lifetime, taking one event at a time, framing it once, and then
        /// sending the same bytes to each client in parallel.
        /// </summary>
        protected void DispatchEvent()
        {
            while (true)
            {
                EventInfo eventInfo = this.eventQueue.Dequeue();

                try
                {
                    QuickTcpMsgType msgType;
                    byte[] eventData;
                    if (eventInfo.Type == PushEventType.XmlEvent)
                    {
                        // XML events become a 4-byte EvtXmlType prefix followed by the UTF-8 text,
                        // the same layout SendMessageTo builds.
                        byte[] xmlData = System.Text.Encoding.UTF8.GetBytes(eventInfo.EventXml);
                        eventData = new byte[xmlData.Length + 4];
                        Buffer.BlockCopy(BitConverter.GetBytes(eventInfo.EvtXmlType), 0, eventData, 0, 4);
                        Buffer.BlockCopy(xmlData, 0, eventData, 4, xmlData.Length);
                        msgType = QuickTcpMsgType.PushXmlEvent;
                    }
                    else
                    {
                        msgType = QuickTcpMsgType.PushRawEvent;
                        eventData = eventInfo.RawEvent;
                    }

                    // The read lock is held for the whole parallel send, so connects and removals
                    // wait for it up to WriterLockTimeout.
                    registryLock.AcquireReaderLock(QuickTcpService.ReaderLockTimeout);

                    // Each client's send has its own try block, so one failing client does not
                    // stop delivery to the rest.
                    Parallel.ForEach(this.clientRegistry.Keys, (clientHandle) =>
                    {
                        var client = this.clientRegistry[clientHandle];
                        
                        logger.DebugFormat("向客户端{0}推送事件:{1}, 来源{2}", clientHandle, eventInfo.EvtXmlType, eventInfo.Source);
                        
                        try
                        {
                            int callSeq = Interlocked.Decrement(ref this.seqSeed);
                            this.PackAndSend(clientHandle, client, msgType, eventData, callSeq);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("向客户端推送事件异常:" + clientHandle, ex);
                        }
                    });

                    registryLock.ReleaseReaderLock();

                    // Skips the re-queue below on success.
                    continue;
                }
                catch (System.ApplicationException ex)
                {
                    logger.Warn("分发事件时获取读锁超时", ex);
                }

                // Reached only when an ApplicationException, such as a read-lock timeout, ended
                // the try. The event goes back into the queue for another attempt.
                this.eventQueue.Enqueue(eventInfo);
            }
        }

        /// <summary>
        /// The payload's first 4 bytes are the command type and the rest is XML, cut at the first
        /// zero byte. A non-empty reply goes back as XmlMsgAck, prefixed with the same command type
        /// and carrying the request's callSeq. An empty reply sends nothing. Exceptions are logged
        /// and the connection stays open.
        /// </summary>
        protected void HandleXmlMsg(int clientHandle, ClientInfo clientInfo, byte[] data, int startIndex, int dataLength, int callSeq)
        {
            try
            {
                int cmdType = BitConverter.ToInt32(data, startIndex);
                string reqXml = BytesToString(data, startIndex + 4, dataLength - 4);

                string respXml = this.SvcProvider.HandleXmlCommand(clientHandle, cmdType, reqXml);
                if (!string.IsNullOrEmpty(respXml))
                {
                    byte[] respData = Encoding.UTF8.GetBytes(respXml);
                    byte[] xmlData = new byte[respData.Length + 4];
                    Buffer.BlockCopy(BitConverter.GetBytes(cmdType), 0, xmlData, 0, 4);
                    Buffer.BlockCopy(respData, 0, xmlData, 4, respData.Length);
                    this.PackAndSend(clientHandle, clientInfo, QuickTcpMsgType.XmlMsgAck, xmlData, callSeq);
                }
                else
                {
                    logger.Info("ResponseXml为空, 抛弃消息回复");
                }
            }
            catch (Exception ex)
            {
                logger.Warn("解析命令参数异常", ex);
            }
        }

        /// <summary>
        /// The handler gets the payload in place, as buffer, offset and length. A null or empty
        /// reply sends nothing back.
        /// </summary>
        protected void HandleRawMsg(int clientHandle, ClientInfo clientInfo, byte[] data, int startIndex, int dataLength, int callSeq)
        {
            try
            {
                byte[] respData = this.SvcProvider.HandleRawMessage(clientHandle, data, startIndex, dataLength);
                if (respData != null && respData.Length > 0)
                {
                    this.PackAndSend(clientHandle, clientInfo, QuickTcpMsgType.RawMsgAck, respData, callSeq);
                }
                else
                {
                    logger.Info("Response为空, 抛弃消息回复");
                }
            }
            catch (Exception ex)
            {
                logger.Warn("处理客户消息异常", ex);
            }
        }

        /// <summary>
        /// On success the client is marked authenticated, its activity time is refreshed, and an
        /// empty AuthAck is returned. A refusal or an exception falls through to dropping the
        /// client.
        /// </summary>
        protected void HandleAuthReq(int clientHandle, ClientInfo clientInfo, byte[] data, int startIndex, int dataLength, int callSeq)
        {
            try
            {
                if (this.SvcProvider.Authenticate(clientHandle, data, startIndex, dataLength))
                {
                    clientInfo.LastUpdateTime = DateTime.Now;
                    clientInfo.IsAuthenticated = true;
                    this.SendNoneDataPackage(clientHandle, clientInfo, QuickTcpMsgType.AuthAck, callSeq);
                    return;
                }
                else
                {
                    logger.WarnFormat("客户端{0}登陆失败", clientHandle);
                }
            }
            catch (Exception ex)
            {
                logger.Warn("处理客户登录异常", ex);
            }

            // The entry is removed before the socket is shut down, so any data still arriving
            // finds no ClientInfo and is only logged.
            this.RemoveClientFromRegistry(clientHandle);
            this.tcpServer.CloseClient(clientHandle);
        }

        /// <summary>
        /// Writes the frame in this order: header marker, payload length, message type, callSeq,
        /// key index, 16-byte MD5 signature, payload. The length and signature cover the encrypted
        /// bytes. Key index -1 means the payload is unencrypted or absent.
        /// </summary>
        protected SocketError PackAndSend(int clientHandle, ClientInfo clientInfo, QuickTcpMsgType type, byte[] dataToSend, int callSeq)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(ms))
            {
                writer.Write(QuickTcpHeaderResolver.PACKAGE_HEADER);

                int keyIdx = -1;
                if (dataToSend != null && dataToSend.Length > 0)
                {
                    if (this.KeyList.Count > 0)
                    {
                        // System.Random is not thread-safe, and parallel dispatch reaches this
                        // line from several threads at once.
                        lock (this.rand) keyIdx = this.rand.Next(this.KeyList.Count);
                        byte[] key = this.KeyList[keyIdx];
                        dataToSend = CryptoUtils.AesEncrypt(dataToSend, key);
                    }

                    writer.Write(dataToSend.Length);
                }
                else
                {
                    writer.Write(0);
                }

                writer.Write((int)type);
                writer.Write(callSeq);
                writer.Write(keyIdx);

                if (dataToSend != null && dataToSend.Length > 0)
                {
                    byte[] signature = MD5Wrapper.MD5Hash(dataToSend, 0, dataToSend.Length);
                    writer.Write(signature, 0, signature.Length);
                    writer.Write(dataToSend, 0, dataToSend.Length);
                }
                else
                {
                    // Frames without a payload still carry the 16 signature bytes, as zeros, so
                    // the header length stays fixed.
                    byte[] emptySignature = new byte[16];
                    writer.Write(emptySignature, 0, emptySignature.Length);
                }

                // Sends to one client are started one at a time across the dispatch thread,
                // request handlers and SendMessageTo.
                lock (clientInfo.SendSyncRoot)
                {
                    return this.tcpServer.SendAsync(clientHandle, ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Builds a header-only frame at the resolver's offsets. It must match the layout
        /// PackAndSend writes. The length and signature bytes stay zero because a new array is
        /// zero-filled, and the key index -1 marks no encryption.
        /// </summary>
        protected SocketError SendNoneDataPackage(int clientHandle, ClientInfo clientInfo, QuickTcpMsgType type, int callSeq)
        {
            byte[] package = new byte[QuickTcpHeaderResolver.HEADER_LEN];
            Buffer.BlockCopy(BitConverter.GetBytes(QuickTcpHeaderResolver.PACKAGE_HEADER), 0, package, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((int)type), 0, package, QuickTcpHeaderResolver.HEADER_MSG_TYPE_OFFSET, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(callSeq), 0, package, QuickTcpHeaderResolver.HEADER_CALL_SEQ_OFFSET, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(-1), 0, package, QuickTcpHeaderResolver.HEADER_KEY_IDX_OFFSET, 4);
            lock (clientInfo.SendSyncRoot)
            {
                return this.tcpServer.SendAsync(clientHandle, package);
            }
        }

        /// <summary>
        /// Removing a handle that is not present does nothing. If the write lock times out, the
        /// entry stays until a later cleanup finds it expired.
        /// </summary>
        protected void RemoveClientFromRegistry(int clientHandle)
        {
            for (int i = 0; i < QuickTcpService.ModifyRegistryRetryTimes; i++)
            {
                try
                {
                    registryLock.AcquireWriterLock(QuickTcpService.WriterLockTimeout);

                    this.clientRegistry.Remove(clientHandle);

                    registryLock.ReleaseWriterLock();
                }
                catch (System.ApplicationException)
                {
                    logger.WarnFormat("清除断开客户端{0}：获取写锁超时", clientHandle);
                }
                catch (Exception e)
                {
                    logger.Error("客户端断开处理异常", e);
                }
            }
        }

        /// <summary>
        /// Decodes UTF-8 up to the first zero byte or the end of the range. Example: bytes 61 62 00
        /// 63 give "ab", and a zero-length range gives "".
        /// </summary>
        protected string BytesToString(byte[] data, int startIdx, int dataLen)
        {
            int validLen = 0;
            for (int i = startIdx, iEnd = startIdx + dataLen; i < iEnd; i++)
            {
                if (data[i] == 0)
                    break;

                validLen++;
            }

            return System.Text.Encoding.UTF8.GetString(data, startIdx, validLen);
        }

        #endregion

        #region TcpServer Events

        protected void tcpServer_DataSent(object sender, DataSentEventArgs e)
        {
            logger.DebugFormat("数据发送完毕: {0}", e.ClientSocket.RemoteEndPoint);
        }

        /// <summary>
        /// Rebuilds whole packages from the pieces PackageReader hands on, then strips or decrypts
        /// the header and routes by message type. Later pieces point into a reused receive buffer,
        /// so they are copied into the client's cache here.
        /// </summary>
        protected void tcpServer_DataReceived(object sender, DataReceivedEventArgs e)
        {
            ClientInfo info = null;
            try
            {
                registryLock.AcquireReaderLock(QuickTcpService.ReaderLockTimeout);
                this.clientRegistry.TryGetValue(e.ClientHandle, out info);
                registryLock.ReleaseReaderLock();
            }
            catch (System.ApplicationException ex)
            {
                logger.Warn("接收数据时获取读锁超时", ex);
            }

            if (info != null)
            {
                byte[] targetBuffer;
                int targetStart, targetLen;
                // Piece 0 starts a package and includes the header. A package that arrives whole
                // is used in place; otherwise caching begins.
                if (e.PackageIndex == 0)
                {
                    if (e.RemainSize > 0)
                    {
                        // The full package size is the first piece plus everything still to come.
                        // Example: a 136-byte first piece with 400 bytes remaining expects 536.
                        // The cache starts at the first piece's size and grows as more pieces
                        // arrive.
                        info.DataExpected = e.DataSize + e.RemainSize;
                        info.DataCache = new byte[e.DataSize];
                        Buffer.BlockCopy(e.Data, e.StartOffset, info.DataCache, 0, e.DataSize);
                        info.DataInCache = e.DataSize;
                        return;
                    }
                    else
                    {
                        targetBuffer = e.Data;
                        targetStart = e.StartOffset;
                        targetLen = e.DataSize;
                    }
                }
                else
                {
                    int copyLen = e.DataSize;
                    // Clamps a piece that would pass the expected size, so the copy never writes
                    // beyond DataExpected.
                    if (info.DataInCache + e.DataSize > info.DataExpected)
                    {
                        logger.ErrorFormat("数据长度超出预期大小, 丢弃部分数据. 预期：{0}, 实际：{1}", info.DataExpected, info.DataInCache + e.DataSize);
                        copyLen = info.DataExpected - info.DataInCache;
                    }

                    this.EnsureCacheCapacity(info, (long)info.DataInCache + copyLen);
                    Buffer.BlockCopy(e.Data, e.StartOffset, info.DataCache, info.DataInCache, copyLen);
                    info.DataInCache += copyLen;

                    if (e.RemainSize == 0)
                    {
                        // Makes the cache exactly the expected size, so the package handed on is
                        // full length.
                        this.EnsureCacheCapacity(info, info.DataExpected);
                        targetBuffer = info.DataCache;
                        targetStart = 0;
                        targetLen = info.DataExpected;

                        // The per-client state is reset before processing, so the next package
                        // starts fresh. targetBuffer still holds the assembled array.
                        info.DataInCache = 0;
                        info.DataCache = null;
                    }
                    else
                    {
                        return;
                    }
                }

                // The type, sequence and key index are read from the header at the resolver's
                // offsets; all three sit in the unencrypted header.
                int cmdType = BitConverter.ToInt32(targetBuffer, targetStart + QuickTcpHeaderResolver.HEADER_MSG_TYPE_OFFSET);
                int callSeq = BitConverter.ToInt32(targetBuffer, targetStart + QuickTcpHeaderResolver.HEADER_CALL_SEQ_OFFSET);
                int keyIdx = BitConverter.ToInt32(targetBuffer, targetStart + QuickTcpHeaderResolver.HEADER_KEY_IDX_OFFSET);
                logger.InfoFormat("收到客户端{2}({1})发送信息{0}, seq:{3}, keyIdx:{4}",
                    cmdType, e.ClientSocket.RemoteEndPoint, e.ClientHandle, callSeq, keyIdx);

                // With no keys configured, a message naming a key is answered with InvalidMsg.
                // Otherwise only the header is stripped.
                if (this.KeyList.Count == 0)
                {
                    if (keyIdx >= 0)
                    {
                        this.SendNoneDataPackage(e.ClientHandle, info, QuickTcpMsgType.InvalidMsg, callSeq);
                        return;
                    }

                    targetStart += QuickTcpHeaderResolver.HEADER_LEN;
                    targetLen -= QuickTcpHeaderResolver.HEADER_LEN;
                }
                else
                {
                    if (keyIdx >= 0 && keyIdx < this.KeyList.Count)
                    {
                        byte[] key = this.KeyList[keyIdx];
                        // Only the bytes after the header are decrypted. The result holds the
                        // payload alone, so the offset becomes 0.
                        byte[] decryptedData = CryptoUtils.AesDecrypt(targetBuffer, targetStart + QuickTcpHeaderResolver.HEADER_LEN, targetLen - QuickTcpHeaderResolver.HEADER_LEN, key);
                        if (decryptedData != null)
                        {
                            targetBuffer = decryptedData;
                            targetStart = 0;
                            targetLen = decryptedData.Length;
                        }
                        else
                        {
                            // A failed decryption is tolerated only for a header-only package,
                            // which then goes on with an empty payload.
                            if (targetLen > QuickTcpHeaderResolver.HEADER_LEN)
                            {
                                logger.Warn("解密客户端数据失败");
                                this.SendNoneDataPackage(e.ClientHandle, info, QuickTcpMsgType.InvalidMsg, callSeq);
                                return;
                            }

                            targetStart += QuickTcpHeaderResolver.HEADER_LEN;
                            targetLen -= QuickTcpHeaderResolver.HEADER_LEN;
                        }
                    }
                    else
                    {
                        // An out-of-range key index, including -1, is accepted only for a
                        // header-only package such as a heartbeat.
                        if (targetLen > QuickTcpHeaderResolver.HEADER_LEN)
                        {
                            logger.WarnFormat("指定的keyIdx不正确: {0}", keyIdx);
                            this.SendNoneDataPackage(e.ClientHandle, info, QuickTcpMsgType.InvalidMsg, callSeq);
                            return;
                        }

                        targetStart += QuickTcpHeaderResolver.HEADER_LEN;
                        targetLen -= QuickTcpHeaderResolver.HEADER_LEN;
                    }
                }

                // Until authentication succeeds, every message type except Authenticate is dropped
                // without a reply.
                if (!info.IsAuthenticated)
                {
                    if (cmdType == (int)QuickTcpMsgType.Authenticate)
                    {
                        this.HandleAuthReq(e.ClientHandle, info, targetBuffer, targetStart, targetLen, callSeq);
                    }

                    return;
                }
                else
                {
                    // Every message from an authenticated client refreshes its activity time,
                    // including ignored types, which keeps it from expiring.
                    info.LastUpdateTime = DateTime.Now;

                    switch (cmdType)
                    {
                        case (int)QuickTcpMsgType.Heartbeat:
                            logger.DebugFormat("收到客户端{0}心跳", e.ClientSocket.RemoteEndPoint);
                            info.LastUpdateTime = DateTime.Now;
                            this.SendNoneDataPackage(e.ClientHandle, info, QuickTcpMsgType.HeartbeatAck, callSeq);
                            break;

                        case (int)QuickTcpMsgType.XmlMsg:
                            logger.DebugFormat("处理客户端({0}) XmlMsg", e.ClientSocket.RemoteEndPoint);
                            info.LastUpdateTime = DateTime.Now;
                            this.HandleXmlMsg(e.ClientHandle, info, targetBuffer, targetStart, targetLen, callSeq);
                            break;

                        case (int)QuickTcpMsgType.RawMsg:
                            {
                                logger.DebugFormat("处理客户端({0}) RawMsg", e.ClientSocket.RemoteEndPoint);
                                info.LastUpdateTime = DateTime.Now;
                                this.HandleRawMsg(e.ClientHandle, info, targetBuffer, targetStart, targetLen, callSeq);
                            }
                            break;

                        default:
                            logger.InfoFormat("忽略消息,类型={0}", cmdType);
                            break;
                    }

                    return;
                }
            }

            logger.WarnFormat("没有找到客户端有效信息:{0},{1}", e.ClientHandle, e.ClientSocket.RemoteEndPoint);
        }

        /// <summary>
        /// Grows the cache to the larger of the needed size and double its length, capped at
        /// DataExpected. Example: cache 100, need 150, expected 500 gives 200; cache 400, need 450
        /// gives 500. The cast to int holds because DataExpected is an int.
        /// </summary>
        private void EnsureCacheCapacity(ClientInfo info, long needed)
        {
            if (needed > info.DataCache.Length)
            {
                long newSize = Math.Min(Math.Max(needed, (long)info.DataCache.Length * 2), info.DataExpected);
                byte[] cache = info.DataCache;
                Array.Resize(ref cache, (int)newSize);
                info.DataCache = cache;
            }
        }

        protected void tcpServer_ClientClosed(object sender, NetEventArgs e)
        {
            RemoveClientFromRegistry(e.ClientHandle);
        }

        /// <summary>
        /// Each connection gets an unauthenticated ClientInfo stamped with the current time. If an
        /// earlier entry with the same handle is still present, it is overwritten.
        /// </summary>
        protected void tcpServer_ClientConnected(object sender, NetEventArgs e)
        {
            for (int i = 0; i < QuickTcpService.ModifyRegistryRetryTimes; i++)
            {
                try
                {
                    ClientInfo info = new ClientInfo();
                    info.LastUpdateTime = System.DateTime.Now;

                    registryLock.AcquireWriterLock(QuickTcpService.WriterLockTimeout);

                    this.clientRegistry[e.ClientHandle] = info;

                    registryLock.ReleaseWriterLock();
                }
                catch (System.ApplicationException)
                {
                    logger.WarnFormat("客户端{0}连接：获取写锁超时", e.ClientHandle);
                }
            }
        }

        protected void tcpServer_ServerFull(object sender, NetEventArgs e)
        {
            logger.InfoFormat("服务器可接受的客户已达到上限:{0}", this.tcpServer.Capacity);
        }

        #endregion
    }

    /// <summary>
    /// Type selects which fields are used: XmlEvent uses EvtXmlType and EventXml, RawEvent uses
    /// RawEvent. Source only appears in the log.
    /// </summary>
    public class EventInfo
    {
        public PushEventType Type { get; set; }
        public string Source { get; set; }
        public int EvtXmlType { get; set; }
        public string EventXml { get; set; }
        public byte[] RawEvent { get; set; }
    }

    /// <summary>
    /// Per-connection state. DataCache, DataInCache and DataExpected carry a partly received
    /// package between DataReceived calls. SendSyncRoot orders sends to this client.
    /// </summary>
    public class ClientInfo
    {
        public bool IsAuthenticated { get; set; }
        public DateTime LastUpdateTime { get; set; }

        private object sendSyncRoot = new object();
        public object SendSyncRoot { get { return this.sendSyncRoot; } }

        public byte[] DataCache { get; set; }
        public int DataInCache { get; set; }
        public int DataExpected { get; set; }
    }
}
