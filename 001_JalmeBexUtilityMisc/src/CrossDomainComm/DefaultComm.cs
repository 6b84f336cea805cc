/*
 * Bridges one ICommMgr host to any number of WCF clients. Connect records the caller's callback
 * channel, and command and response calls go straight to the host. Each host ServerEvent is
 * broadcast to every recorded channel. A channel whose send throws is marked during the broadcast
 * and dropped at the start of the next event. Host failures are logged and reported to callers as
 * -1 or an empty string instead of faults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;

using log4net;

namespace JalmeBex.Utility.Misc.CrossDomainComm
{
    /// <summary>
    /// A single instance serves all clients and calls may run in parallel, so the shared callback
    /// list is guarded by a reader/writer lock.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class DefaultComm : IComm
    {
        private static ILog logger = LogManager.GetLogger(typeof(DefaultComm));

        private ICommMgr commHost;
        private string hostId;

        private List<ICommCallback> callbackList = new List<ICommCallback>();
        private ReaderWriterLock callbackListLock = new ReaderWriterLock();

        /// <summary>
        /// These are callbacks whose send threw during a broadcast. The broadcast holds only a
        /// reader lock while iterating, so they are removed later under the writer lock.
        /// </summary>
        private List<ICommCallback> disconnectedList = new List<ICommCallback>();
        private object disconnectedSyncRoot = new object();

        public DefaultComm(ICommMgr host)
        {
            this.commHost = host;
            this.hostId = this.commHost.GetHostId();
            // The constructor subscribes to the host's event, so broadcasting starts as soon as
            // the service object exists.
            this.commHost.ServerEvent += commHost_ServerEvent;
        }

        public string Connect()
        {
            try
            {
                ICommCallback callback = OperationContext.Current.GetCallbackChannel<ICommCallback>();
                // AcquireWriterLock throws ApplicationException if the lock is not granted within
                // 1000 ms. The catch logs it, and the client still receives the host id even
                // though no callback was recorded.
                callbackListLock.AcquireWriterLock(1000);
                // This check keeps a client that calls Connect again from being added twice, which
                // would deliver each event to it twice.
                if (!callbackList.Contains(callback))
                {
                    callbackList.Add(callback);
                }
                callbackListLock.ReleaseWriterLock();
            }
            catch (Exception ex)
            {
                logger.Error("创建回调通道出错", ex);
            }

            return this.hostId;
        }

        public void Disconnect()
        {
            try
            {
                ICommCallback callback = OperationContext.Current.GetCallbackChannel<ICommCallback>();
                callbackListLock.AcquireWriterLock(1000);
                callbackList.Remove(callback);
                callbackListLock.ReleaseWriterLock();
            }
            catch (Exception ex)
            {
                logger.Error("注销回调通道出错", ex);
            }
        }

        public int SetCommand(int code, string commandXmlText)
        {
            try
            {
                return this.commHost.HandleCommand(code, commandXmlText);
            }
            catch (Exception ex)
            {
                logger.Warn("处理命令错误", ex);
                // -1 tells the caller the host threw, as distinct from whatever code HandleCommand
                // returns.
                return -1;
            }
        }

        public string GetResponse(int code, string argXmlText)
        {
            try
            {
                return this.commHost.GetResponse(code, argXmlText);
            }
            catch (Exception ex)
            {
                logger.Warn("处理响应错误", ex);
                // An empty string stands in for a response when the host throws.
                return string.Empty;
            }
        }

        void commHost_ServerEvent(int eventCode, string eventXml)
        {
            // 回调出错自动注销回调通道
            try
            {
                // disconnectedSyncRoot is held while pruning, so a broadcast on another thread
                // cannot add to disconnectedList while it is being read and cleared.
                lock (disconnectedSyncRoot)
                {
                    if (disconnectedList.Count > 0)
                    {
                        logger.DebugFormat("清除无效回调通道：{0}", this.hostId);
                        callbackListLock.AcquireWriterLock(1000);
                        foreach (var callback in disconnectedList)
                            callbackList.Remove(callback);
                        disconnectedList.Clear();
                        callbackListLock.ReleaseWriterLock();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                logger.Warn("获取回调列表锁超时", ex);
            }

            try
            {
                logger.DebugFormat("发送事件消息", this.hostId);
                // If the reader lock times out, this event reaches no client and only a warning is
                // logged.
                callbackListLock.AcquireReaderLock(1000);
                callbackList.ForEach(c =>
                {
                    try
                    {
                        c.OnCallbackEvent(hostId, eventCode, eventXml);
                    }
                    catch
                    {
                        // A failing callback is only recorded here. Removing it would change
                        // callbackList in the middle of ForEach, and a reader lock does not allow
                        // writes.
                        lock (disconnectedSyncRoot)
                        {
                            disconnectedList.Add(c);
                        }
                    }
                });
                callbackListLock.ReleaseReaderLock();
            }
            catch (ApplicationException ex)
            {
                logger.Warn("获取回调列表锁超时", ex);
            }
        }
    }
}
