/*
 * Pairs an unsignalled ManualResetEvent with slots for an XML or raw reply, so a waiting sender
 * can be woken once its response is stored.
 */
using System.Threading;



namespace JalmeBex.Utility.Misc.QuickTcpSvc
{
    public class SyncComuni
    {
        public SyncComuni()
        {
            ResetEvent = new ManualResetEvent(false);
        }

        public string ResponseXml { get; set; }

        public byte[] ResponseData { get; set; }       
 
        public ManualResetEvent ResetEvent { get; set; }
    }
}
