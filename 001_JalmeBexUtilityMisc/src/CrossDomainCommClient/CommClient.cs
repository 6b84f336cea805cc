/*
 * Wraps a generated WCF duplex proxy so callers can connect, send coded XML commands and request
 * XML responses from a remote service, while events the service pushes back are raised again as
 * CommunicationEvent. The constructor stores the binding and address and builds the proxy at once.
 * Each forwarding call that throws aborts the proxy, builds a fresh one from the same stored
 * binding and address, and rethrows, so the next call starts on a new channel. Disconnect ends the
 * session and then always aborts the proxy.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using JalmeBex.Utility.Misc.CrossDomainCommReference;
using log4net;

namespace JalmeBex.Utility.Misc.CrossDomainCommClient
{
    public class CommClient : ICommClient , ICommCallback
    {
        private static ILog logger = LogManager.GetLogger(typeof (CommClient));
        private JalmeBex.Utility.Misc.CrossDomainCommReference.CommClient client;
        

        internal CommClient(Binding binding, EndpointAddress address)
        {
            // Both fields must be set before InitializeChannel, which reads them to create the
            // proxy.
            this.binding = binding;
            this.endpointAddress = address;
            InitializeChannel();
        }

        private void InitializeChannel()
        {
            // The instance context wraps this object, so callbacks from the service reach
            // OnCallbackEvent.
            InstanceContext instance = new InstanceContext(this);
            client = new JalmeBex.Utility.Misc.CrossDomainCommReference.CommClient(instance, binding, endpointAddress);
        }


        private Binding binding;
        private EndpointAddress endpointAddress;

        public string Connect()
        {
            try
            {
                // A newly built WCF proxy is in the Created state, not Opened, so this check also
                // replaces it before the call.
                if (client == null || client.State != CommunicationState.Opened)
                {
                    InitializeChannel();
                }
                return client.Connect();
            }
            catch
            {
                client.Abort();
                InitializeChannel();
                throw;
            }
        }

        public void Disconnect()
        {
            try
            {
                try
                {
                    // Any error while telling the service to disconnect is dropped so the Abort
                    // below still runs.
                    client.Disconnect();
                }
                catch (Exception e)
                {

                }
            }
            finally
            {
                try
                {
                    client.Abort();
                    logger.Debug("客户端已关闭");
                }
                catch (Exception e)
                {

                }
            }
        }

        public int SetCommand(int code, string commandXmlText)
        {
            try
            {                
                return client.SetCommand(code, commandXmlText);
            }
            catch
            {
                client.Abort();
                InitializeChannel();
                throw;
            }
        }

        public string GetResponse(int code, string argXmlText)
        {
            try
            {
                return client.GetResponse(code, argXmlText);
            }
            catch
            {
                client.Abort();
                InitializeChannel();
                throw;
            }
        }

        #region ICommCallback Members

        public event Action<string,CommEventArgs> CommunicationEvent;

        public void OnCallbackEvent(string moduleId, int code, string eventXml)
        {
            if (CommunicationEvent != null)
            {
                CommunicationEvent(moduleId,new CommEventArgs {Code = code, EventXml = eventXml});
            }
        }

        #endregion
    }

}
