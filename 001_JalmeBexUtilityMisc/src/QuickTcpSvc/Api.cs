/*
 * Defines the shared vocabulary of a TCP service: message type codes, push event kinds, client
 * connection states, and the handler interfaces that a client and a server plug in. A server
 * handler receives authentication data, XML commands and raw messages tagged with a client handle.
 * It is also given the QuickTcpService instance it serves.
 */
using System;

namespace JalmeBex.Utility.Misc.QuickTcpSvc
{
    public enum PushEventType
    {
        RawEvent    = 0x00,
        XmlEvent    = 0x01
    }

    public enum QuickTcpClientStatus
    {
        Disconnected        = 0x00,

        Disconnecting       = 0x01,
        Connected           = 0x02,

        SvcConnecting       = 0x04,
        SvcAuthenticating   = 0x05,

        SvcAuthTimeout      = 0x06,
        SvcConnError        = 0x07,

        Error               = 0x13,

        Unknown             = 0x14
    }

    public enum QuickTcpMsgType
    {
        InvalidMsg  = 0x00,

        Heartbeat       = 0x01,

        PushXmlEvent    = 0x02,
        PushRawEvent    = 0x03,

        Authenticate    = 0x04,

        XmlMsg          = 0x05,
        RawMsg          = 0x06,

        /// <summary>
        /// Each ack code is its request code plus 0x64. For example, Heartbeat 0x01 pairs with
        /// HeartbeatAck 0x65, and RawMsg 0x06 pairs with RawMsgAck 0x6A.
        /// </summary>
        HeartbeatAck        = 0x65,
        PushXmlEventAck     = 0x66,
        PushRawEventAck     = 0x67,
        AuthAck             = 0x68,
        XmlMsgAck           = 0x69,
        RawMsgAck           = 0x6A
    }

    public interface ITcpClientMsgHandler
    {
        byte[] GetAuthenticateInfo();
    }

    public interface ITcpSvrMsgHandler : IDisposable
    {
        string HandleXmlCommand(int clientHandle, int code, string commandXmlText);

        /// <summary>
        /// Data arrives as a slice: only length bytes starting at startIndex belong to the message,
        /// in this method and in Authenticate.
        /// </summary>
        byte[] HandleRawMessage(int clientHandle, byte[] data, int startIndex, int length);

        bool Authenticate(int clientHandle, byte[] authicateData, int startIndex, int length);

        void SetServiceInstance(QuickTcpService tcpService);
    }
}
