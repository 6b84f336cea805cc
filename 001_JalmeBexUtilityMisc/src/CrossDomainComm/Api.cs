/*
 * Declares the duplex WCF contract a host exposes. Clients call IComm to connect, send commands
 * and fetch responses, and the service pushes events back through ICommCallback. ICommMgr is the
 * host-side object that commands are handed to, and its ServerEvent is the source of those pushed
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;

namespace JalmeBex.Utility.Misc.CrossDomainComm
{
    public enum WcfChannelType
    {
        NamedPipe   = 0x00,
        Tcp         = 0x01
    }

    /// <summary>
    /// SessionMode.Required gives each client its own session, and the service fetches that
    /// client's callback channel from it in Connect.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(ICommCallback))]
    public interface IComm
    {
        [OperationContract]
        string Connect();

        [OperationContract]
        void Disconnect();

        [OperationContract]
        int SetCommand(int code, string commandXmlText);

        [OperationContract]
        string GetResponse(int code, string argXmlText);
    }

    public interface ICommCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnCallbackEvent(string moduleId, int code, string eventXml);
    }

    public interface ICommMgr : IDisposable
    {
        bool Initialize(IDictionary setting);

        string GetHostId();

        int HandleCommand(int code, string commandXmlText);

        string GetResponse(int code, string argXmlText);

        event Action<int, string> ServerEvent;
    }
}
