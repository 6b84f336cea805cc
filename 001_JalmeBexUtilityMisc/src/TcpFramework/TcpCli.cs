using log4net;
using System;
using System.Net.Sockets;

namespace JalmeBex.Utility.Misc.TcpFramework
{
    /// <summary>
    /// Tcp client: one connection at a time, its stream handed on as packages cut by the IDataResolver.
    /// Connected is raised with the SocketError also when the connection fails; Disconnected when
    /// the server ends the connection (not on Disconnect).
    /// </summary>
    public class TcpCli
    {
        private static ILog logger = LogManager.GetLogger(typeof(TcpCli));

        private IDataResolver dataResolver;
        private int receiveBufferSize;
        private Socket socket;
        private object syncRoot = new object();

        public TcpCli(IDataResolver dataResolver, int receiveBufferSize)
        {
            this.dataResolver = dataResolver;
            this.receiveBufferSize = receiveBufferSize;
        }

        public event EventHandler<NetEventArgs> Connected;
        public event EventHandler<NetEventArgs> Disconnected;
        public event EventHandler<DataReceivedEventArgs> DataReceived;
        public event EventHandler<DataSentEventArgs> DataSent;

        public bool BeginConnect(string host, int port)
        {
            this.Disconnect();
            try
            {
                Socket client = new Socket(SocketType.Stream, ProtocolType.Tcp);
                lock (this.syncRoot)
                {
                    this.socket = client;
                }

                client.BeginConnect(host, port, this.EndConnect, client);
                return true;
            }
            catch (Exception ex)
            {
                logger.Warn("连接服务器异常", ex);
                return false;
            }
        }

        public void Disconnect()
        {
            Socket client;
            lock (this.syncRoot)
            {
                client = this.socket;
                this.socket = null;
            }

            if (client != null)
            {
                client.Close();
            }
        }

        public SocketError SendAsync(byte[] data)
        {
            Socket client = this.socket;
            if (client == null || !client.Connected)
            {
                return SocketError.NotConnected;
            }

            return PackageReader.SendAsync(client, data, e => PackageReader.Raise(this, this.DataSent, e));
        }

        private void EndConnect(IAsyncResult ar)
        {
            Socket client = (Socket)ar.AsyncState;
            SocketError error = SocketError.Success;
            try
            {
                client.EndConnect(ar);
            }
            catch (SocketException ex)
            {
                error = ex.SocketErrorCode;
            }
            catch (ObjectDisposedException)
            {
                logger.Debug("连接已取消");
                return;
            }

            PackageReader.Raise(this, this.Connected, new NetEventArgs(client, error));
            if (error != SocketError.Success)
            {
                return;
            }

            SocketAsyncEventArgs readArgs = new SocketAsyncEventArgs();
            readArgs.SetBuffer(new byte[this.receiveBufferSize], 0, this.receiveBufferSize);
            readArgs.AcceptSocket = client;
            readArgs.UserToken = new PackageReader(this.dataResolver, e => PackageReader.Raise(this, this.DataReceived, e), this.CloseSocket);
            readArgs.Completed += PackageReader.ReceiveCompleted;
            PackageReader.StartReceive(readArgs);
        }

        private void CloseSocket(SocketAsyncEventArgs readArgs)
        {
            Socket client = readArgs.AcceptSocket;
            bool isCurrent;
            lock (this.syncRoot)
            {
                isCurrent = (this.socket == client);
                if (isCurrent)
                {
                    this.socket = null;
                }
            }

            if (isCurrent)
            {
                PackageReader.Raise(this, this.Disconnected, new NetEventArgs(client, readArgs.SocketError));
            }
            client.Close();
            readArgs.Dispose();
        }
    }
}
