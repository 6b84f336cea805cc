namespace JalmeBex.Utility.Misc.CrossDomainCommReference {
    using System;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CrossDomainCommReference.IComm", CallbackContract=typeof(ICommCallback), SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IComm {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IComm/Connect", ReplyAction="http://tempuri.org/IComm/ConnectResponse")]
        string Connect();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IComm/Disconnect", ReplyAction="http://tempuri.org/IComm/DisconnectResponse")]
        void Disconnect();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IComm/SetCommand", ReplyAction="http://tempuri.org/IComm/SetCommandResponse")]
        int SetCommand(int code, string commandXmlText);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IComm/GetResponse", ReplyAction="http://tempuri.org/IComm/GetResponseResponse")]
        string GetResponse(int code, string argXmlText);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ICommCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IComm/OnCallbackEvent")]
        void OnCallbackEvent(string moduleId, int code, string eventXml);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CommClient : System.ServiceModel.DuplexClientBase<IComm>, IComm {
        
        public CommClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public string Connect() {
            return base.Channel.Connect();
        }
        
        public void Disconnect() {
            base.Channel.Disconnect();
        }
        
        public int SetCommand(int code, string commandXmlText) {
            return base.Channel.SetCommand(code, commandXmlText);
        }
        
        public string GetResponse(int code, string argXmlText) {
            return base.Channel.GetResponse(code, argXmlText);
        }
    }
}
