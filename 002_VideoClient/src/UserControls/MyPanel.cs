/*
 * A WinForms panel that registers itself as a drop target through WinformDragDropHelper. It offers
 * a Move effect for every drag that passes over it and forwards each drop to DropAction
 * subscribers. MyInvoke and MyBeginInvoke run an action on the panel's UI thread, either blocking
 * or queued.
 */
using System;
using System.Windows.Forms;
using VideoClient.FormBase;
using VideoClient.DragDrop;
using System.Windows;

namespace VideoClient.UserControls
{
    public class MyPanel : Panel, IDropHandler
    {
        #region 自定义属性


        /// <summary>
        /// 鼠标拖动
        /// </summary>
        public event Action<DropInfo> DropAction;

        #endregion

        #region 构造函数

        public MyPanel()
        {
            WinformDragDropHelper.RegisterDropHandler(this);
            this.CreateControl();
        }
        #endregion

        public virtual void OnDragOver(DropInfo dropInfo)
        {
            // Every drag is accepted as a Move, whatever data it carries.
            dropInfo.Effects = System.Windows.DragDropEffects.Move;
        }

        #region IDropHandler Members

        public virtual void OnDrop(DropInfo dropInfo)
        {
            // Without subscribers, a drop is accepted but nothing happens.
            if (DropAction != null)
            {
                DropAction(dropInfo);
            }
        }
        #endregion

        #region 我的invoke和begininvoke
        /// <summary>
        /// invoke的时候允许外部线程进入
        /// </summary>
        /// <param name="action"></param>
        public void MyInvoke(Action action)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks the calling thread until the action has finished on the UI thread.
                this.Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// beginInvoke的时候，允许外部线程进入
        /// </summary>
        /// <param name="action"></param>
        public void MyBeginInvoke(Action action)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the action and returns immediately. Only on the UI thread, in
                // the else branch, has the action finished when this method returns.
                this.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
        #endregion
    }
}
