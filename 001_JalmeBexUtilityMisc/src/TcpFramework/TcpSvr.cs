/*
 * Runs an asynchronous TCP listener on SocketAsyncEventArgs. Each accepted connection gets a
 * pooled receive args carrying its own PackageReader, and a full pool rejects the connection.
 * PackageReader cuts the byte stream into packages using IDataResolver.ResolveHeader and hands
 * them on as DataReceived events. A zero-byte receive, a socket error, a header that does not
 * resolve, or an exception closes the connection. Closing removes the client, raises ClientClosed,
 * closes the socket and returns the args to the pool. Callers address clients by socket handle,
 * and Raise logs handler exceptions.
 */
using log4net;
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;

namespace JalmeBex.Utility.Misc.TcpFramework
{
    public class NetEventArgs : EventArgs
    {
        public NetEventArgs(Socket clientSocket)
            : this(clientSocket, SocketError.Success)
        {
        }

        public NetEventArgs(Socket clientSocket, SocketError code)
        {
            this.ClientSocket = clientSocket;
            // The handle is the socket's OS handle as an int, or 0 when there is no socket; both
            // services use it as the client key.
            this.ClientHandle = (clientSocket != null) ? clientSocket.Handle.ToInt32() : 0;
            this.SocketError = code;
        }

        public Socket ClientSocket { get; private set; }
        public int ClientHandle { get; private set; }
        public SocketError SocketError { get; private set; }
    }

    /// <summary>
    /// For a first piece, Data is a fresh array holding header and data. For later pieces it is the
    /// connection's receive buffer, which the next receive overwrites, so a handler must copy what
    /// it keeps.
    /// </summary>
    public class DataReceivedEventArgs : NetEventArgs
    {
        public DataReceivedEventArgs(Socket clientSocket, byte[] receiveBuffer, int startOffset, int dataSize, int remainSize, int packageIndex)
            : base(clientSocket, SocketError.Success)
        {
            this.Data = receiveBuffer;
            this.DataSize = dataSize;
            this.StartOffset = startOffset;
            this.RemainSize = remainSize;
            this.PackageIndex = packageIndex;
        }

        public byte[] Data { get; private set; }
        public int StartOffset { get; private set; }
        public int DataSize { get; private set; }
        public int RemainSize { get; private set; }
        public int PackageIndex { get; private set; }
    }

    public class DataSentEventArgs : NetEventArgs
    {
        public DataSentEventArgs(Socket clientSocket, Int32 dataSent)
            : this(clientSocket, dataSent, SocketError.Success)
        {
        }

        public DataSentEventArgs(Socket clientSocket, Int32 dataSent, SocketError errorCode)
            : base(clientSocket, errorCode)
        {
            this.DataSize = dataSent;
        }

        public Int32 DataSize { get; private set; }
    }

    /// <summary>
    /// Tcp server: accepts up to maxClient clients (ServerFull past that) and hands each client's
    /// stream on as packages cut by the IDataResolver. Clients are known by their socket handle.
    /// </summary>
    public class TcpSvr
    {
        private static ILog logger = LogManager.GetLogger(typeof(TcpSvr));

        private IPEndPoint localEndPoint;
        private IDataResolver dataResolver;
        private int concurrentLevel;
        private Socket listenSocket;
        private SocketAsyncEventArgsPool readPool;

        //clientHandle, client socket
        private ConcurrentDictionary<int, Socket> clients = new ConcurrentDictionary<int, Socket>();

        /// <summary>
        /// Preallocates maxClient receive args, each with its own buffer. The pool size is the cap
        /// on simultaneous clients.
        /// </summary>
        public TcpSvr(IPAddress address, ushort port, IDataResolver dataResolver, int maxClient, int receiveBufferSize, int concurrentLevel)
        {
            this.localEndPoint = new IPEndPoint(address, port);
            this.dataResolver = dataResolver;
            this.concurrentLevel = concurrentLevel;
            this.Capacity = maxClient;

            this.readPool = new SocketAsyncEventArgsPool(maxClient);
            for (int i = 0; i < maxClient; i++)
            {
                SocketAsyncEventArgs readArgs = new SocketAsyncEventArgs();
                readArgs.SetBuffer(new byte[receiveBufferSize], 0, receiveBufferSize);
                readArgs.Completed += PackageReader.ReceiveCompleted;
                this.readPool.Push(readArgs);
            }
        }

        public event EventHandler<NetEventArgs> ServerFull;
        public event EventHandler<NetEventArgs> ClientConnected;
        public event EventHandler<NetEventArgs> ClientClosed;
        public event EventHandler<DataReceivedEventArgs> DataReceived;
        public event EventHandler<DataSentEventArgs> DataSent;

        public int Capacity { get; private set; }

        public void Start()
        {
            this.listenSocket = new Socket(this.localEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            this.listenSocket.Bind(this.localEndPoint);
            this.listenSocket.Listen(this.concurrentLevel);

            SocketAsyncEventArgs acceptArgs = new SocketAsyncEventArgs();
            acceptArgs.UserToken = this.listenSocket;
            // Runs when an accept completes asynchronously: it handles that socket and then goes
            // back to accepting with the same args.
            acceptArgs.Completed += (sender, e) =>
            {
                this.ProcessAccept(e);
                this.StartAccept(e);
            };
            this.StartAccept(acceptArgs);
        }

        /// <summary>
        /// Closing the listener ends the accept loop. Each client is only shut down here; its
        /// receive loop then raises ClientClosed and releases its args.
        /// </summary>
        public void Stop()
        {
            if (this.listenSocket != null)
            {
                this.listenSocket.Close();
                this.listenSocket = null;
            }

            foreach (int clientHandle in this.clients.Keys)
            {
                this.CloseClient(clientHandle);
            }
        }

        /// <summary>
        /// Shuts the client's connection down; its receive loop then raises ClientClosed and closes the socket.
        /// </summary>
        public void CloseClient(int clientHandle)
        {
            Socket client;
            if (this.clients.TryGetValue(clientHandle, out client))
            {
                try
                {
                    client.Shutdown(SocketShutdown.Both);
                }
                catch (Exception ex)
                {
                    logger.Debug("关闭客户端连接异常:" + clientHandle, ex);
                }
            }
        }

        /// <summary>
        /// Returns NotConnected for an unknown handle. Success means the send was started; DataSent
        /// reports the outcome.
        /// </summary>
        public SocketError SendAsync(int clientHandle, byte[] data)
        {
            Socket client;
            if (!this.clients.TryGetValue(clientHandle, out client))
            {
                return SocketError.NotConnected;
            }

            return PackageReader.SendAsync(client, data, e => PackageReader.Raise(this, this.DataSent, e));
        }

        /// <summary>
        /// AcceptAsync returns false when it completed synchronously, in which case Completed does
        /// not fire, so the socket is handled inline and the loop accepts again. AcceptSocket must
        /// be null before each call so a new socket is created.
        /// </summary>
        private void StartAccept(SocketAsyncEventArgs acceptArgs)
        {
            Socket listener = (Socket)acceptArgs.UserToken;
            try
            {
                acceptArgs.AcceptSocket = null;
                while (!listener.AcceptAsync(acceptArgs))
                {
                    this.ProcessAccept(acceptArgs);
                    acceptArgs.AcceptSocket = null;
                }
            }
            catch (ObjectDisposedException)
            {
                logger.Debug("侦听已停止");
            }
        }

        private void ProcessAccept(SocketAsyncEventArgs acceptArgs)
        {
            Socket client = acceptArgs.AcceptSocket;
            if (acceptArgs.SocketError != SocketError.Success)
            {
                logger.DebugFormat("接受连接失败: {0}", acceptArgs.SocketError);
                return;
            }

            // When every receive args is in use, the connection is announced through ServerFull
            // and then closed at once.
            if (this.readPool.Count == 0)
            {
                PackageReader.Raise(this, this.ServerFull, new NetEventArgs(client));
                client.Close();
                return;
            }

            SocketAsyncEventArgs readArgs = this.readPool.Pop();
            readArgs.AcceptSocket = client;
            readArgs.UserToken = new PackageReader(this.dataResolver, e => PackageReader.Raise(this, this.DataReceived, e), this.CloseClientSocket);

            NetEventArgs args = new NetEventArgs(client);
            // The client is registered and announced before receiving starts, so ClientConnected
            // always precedes its first DataReceived and SendAsync can reach it.
            this.clients[args.ClientHandle] = client;
            PackageReader.Raise(this, this.ClientConnected, args);
            PackageReader.StartReceive(readArgs);
        }

        /// <summary>
        /// ClientClosed is raised before the socket is closed, so handlers still see a usable
        /// socket and handle. The args go back to the pool last, after the socket is closed.
        /// </summary>
        private void CloseClientSocket(SocketAsyncEventArgs readArgs)
        {
            Socket client = readArgs.AcceptSocket;
            NetEventArgs args = new NetEventArgs(client);
            this.clients.TryRemove(args.ClientHandle, out client);
            PackageReader.Raise(this, this.ClientClosed, args);
            args.ClientSocket.Close();
            this.readPool.Push(readArgs);
        }
    }

    /// <summary>
    /// Cuts a connection's stream into packages: the header (IDataResolver.HeaderSize bytes) gives the
    /// data size that follows. A package is handed on with its header, in pieces when it spans
    /// several receives: PackageIndex 0 is the first piece, RemainSize the bytes still to come.
    /// </summary>
    internal class PackageReader
    {
        private static ILog logger = LogManager.GetLogger(typeof(PackageReader));

        private IDataResolver dataResolver;
        private Action<DataReceivedEventArgs> handOn;
        private Action<SocketAsyncEventArgs> close;
        /// <summary>
        /// header collects a header split across receives. remainSize is the data of the current
        /// package still to hand on. packageIndex numbers its pieces.
        /// </summary>
        private byte[] header;
        private int headerReceived;
        private int remainSize;
        private int packageIndex;

        /// <param name="handOn">gets each package or piece</param>
        /// <param name="close">closes the connection when it ends</param>
        internal PackageReader(IDataResolver dataResolver, Action<DataReceivedEventArgs> handOn, Action<SocketAsyncEventArgs> close)
        {
            this.dataResolver = dataResolver;
            this.header = new byte[dataResolver.HeaderSize];
            this.handOn = handOn;
            this.close = close;
        }

        /// <summary>
        /// Receives on readArgs.AcceptSocket (its UserToken a PackageReader) until the connection ends.
        /// </summary>
        internal static void StartReceive(SocketAsyncEventArgs readArgs)
        {
            // ReceiveAsync returns false on synchronous completion, when Completed will not fire,
            // so the data is processed here and the loop receives again. True leaves the rest to
            // ReceiveCompleted. An exception, such as on a socket already closed, closes the
            // connection.
            PackageReader reader = (PackageReader)readArgs.UserToken;
            try
            {
                while (!readArgs.AcceptSocket.ReceiveAsync(readArgs))
                {
                    if (!reader.ProcessReceive(readArgs))
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Debug("接收数据异常", ex);
                reader.close(readArgs);
            }
        }

        /// <summary>
        /// Continues the receive loop only when processing did not close the connection.
        /// </summary>
        internal static void ReceiveCompleted(object sender, SocketAsyncEventArgs readArgs)
        {
            if (((PackageReader)readArgs.UserToken).ProcessReceive(readArgs))
            {
                StartReceive(readArgs);
            }
        }

        /// <summary>
        /// Hands the received data on; closes the connection and returns false when it ends.
        /// </summary>
        private bool ProcessReceive(SocketAsyncEventArgs readArgs)
        {
            // Zero bytes transferred means the peer closed its side.
            if (readArgs.BytesTransferred > 0 && readArgs.SocketError == SocketError.Success &&
                this.Read(readArgs.AcceptSocket, readArgs.Buffer, readArgs.Offset, readArgs.BytesTransferred))
            {
                return true;
            }

            this.close(readArgs);
            return false;
        }

        /// <summary>
        /// Returns false when a header does not resolve.
        /// </summary>
        private bool Read(Socket socket, byte[] buffer, int offset, int count)
        {
            // Example with a 20-byte header and a 100-byte package. A 50-byte receive completes
            // the header and hands on piece 0 (50 bytes, RemainSize 70). A later 80-byte receive
            // hands on piece 1 (70 bytes, RemainSize 0), and its last 10 bytes begin the next
            // header.
            while (count > 0)
            {
                if (this.remainSize > 0)
                {
                    int size = Math.Min(count, this.remainSize);
                    this.remainSize -= size;
                    this.packageIndex++;
                    // Later pieces reference the receive buffer directly, with no copy.
                    handOn(new DataReceivedEventArgs(socket, buffer, offset, size, this.remainSize, this.packageIndex));
                    offset += size;
                    count -= size;
                    continue;
                }

                int headerPart = Math.Min(count, this.header.Length - this.headerReceived);
                Buffer.BlockCopy(buffer, offset, this.header, this.headerReceived, headerPart);
                this.headerReceived += headerPart;
                offset += headerPart;
                count -= headerPart;
                if (this.headerReceived < this.header.Length)
                {
                    // A partial header is kept in the header field and completed by the next
                    // receive.
                    break;
                }

                int dataSize = this.dataResolver.ResolveHeader(this.header, 0);
                if (dataSize < 0)
                {
                    return false;
                }

                int firstPart = Math.Min(count, dataSize);
                // The first piece is copied into its own array together with the header, so it
                // does not depend on the receive buffer. A data size of 0 gives a header-only
                // package with RemainSize 0.
                byte[] package = new byte[this.header.Length + firstPart];
                Buffer.BlockCopy(this.header, 0, package, 0, this.header.Length);
                Buffer.BlockCopy(buffer, offset, package, this.header.Length, firstPart);
                offset += firstPart;
                count -= firstPart;

                this.headerReceived = 0;
                this.remainSize = dataSize - firstPart;
                this.packageIndex = 0;
                handOn(new DataReceivedEventArgs(socket, package, 0, package.Length, this.remainSize, 0));
            }

            return true;
        }

        /// <summary>
        /// Raises an event of sender; a handler's exception is logged, not passed to the socket callback.
        /// </summary>
        internal static void Raise<T>(object sender, EventHandler<T> handler, T e) where T : EventArgs
        {
            try
            {
                if (handler != null)
                {
                    handler(sender, e);
                }
            }
            catch (Exception ex)
            {
                logger.Error("事件处理异常", ex);
            }
        }

        /// <summary>
        /// Uses new args for each send. If the send goes pending, the Completed handler raises
        /// DataSent and disposes the args later. If it completed synchronously, Completed will not
        /// fire, so DataSent is raised and the args disposed here. A closed socket returns
        /// NotConnected without raising DataSent.
        /// </summary>
        internal static SocketError SendAsync(Socket socket, byte[] data, Action<DataSentEventArgs> sent)
        {
            SocketAsyncEventArgs sendArgs = new SocketAsyncEventArgs();
            sendArgs.SetBuffer(data, 0, data.Length);
            sendArgs.Completed += (sender, e) =>
            {
                sent(new DataSentEventArgs(socket, e.BytesTransferred, e.SocketError));
                e.Dispose();
            };

            try
            {
                if (socket.SendAsync(sendArgs))
                {
                    return SocketError.Success;
                }
            }
            catch (ObjectDisposedException)
            {
                return SocketError.NotConnected;
            }

            SocketError result = sendArgs.SocketError;
            sent(new DataSentEventArgs(socket, sendArgs.BytesTransferred, result));
            sendArgs.Dispose();
            return result;
        }
    }
}
