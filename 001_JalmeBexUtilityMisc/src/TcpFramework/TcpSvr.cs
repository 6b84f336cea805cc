using log4net;
using System;
using System.Collections.Concurrent;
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
            this.ClientHandle = (clientSocket != null) ? clientSocket.Handle.ToInt32() : 0;
            this.SocketError = code;
        }

        public Socket ClientSocket { get; private set; }
        public int ClientHandle { get; private set; }
        public SocketError SocketError { get; private set; }
    }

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
}
