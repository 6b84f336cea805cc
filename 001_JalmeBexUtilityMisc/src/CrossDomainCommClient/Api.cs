/*
 * Client-side mirror of the cross-domain contract: ICommClient exposes the same four calls as the
 * service and raises CommunicationEvent for pushed events.
 */
using System;
using System.Security;
using System.ServiceModel;

namespace JalmeBex.Utility.Misc.CrossDomainCommClient
{
    public enum WcfChannelType
    {
        NamedPipe = 0x00,
        Tcp = 0x01
    }

    public interface ICommClient
    {
        string Connect();
        void Disconnect();
        int SetCommand(int code, string commandXmlText);
        string GetResponse(int code, string argXmlText);

        event Action<string, CommEventArgs> CommunicationEvent;
    }
}
