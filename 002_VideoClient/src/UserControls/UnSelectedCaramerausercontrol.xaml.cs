/*
 * Acts as a drop target. Dragging over it always offers a Move effect, and a drop passes the
 * DropInfo unchanged to DropAction subscribers, doing nothing when none are attached.
 */
using VideoClient.DragDrop;
using System;
using System.Windows.Controls;
using System.Windows;
using VideoClient.ViewModels;

namespace VideoClient.UserControls
{
    /// <summary>
    /// UnSelectedCaramerausercontrol.xaml 的交互逻辑
    /// </summary>
    public partial class UnSelectedCarameraUserControl : IDropHandler
    {
        public UnSelectedCarameraUserControl()
        {
            InitializeComponent();
        }

        public event Action<DropInfo> DropAction;

        public void OnDragOver(DropInfo dropInfo)
        {
            dropInfo.Effects = DragDropEffects.Move;
        }

        public void OnDrop(DropInfo dropInfo)
        {
            if (DropAction != null)
            {
                DropAction(dropInfo);
            }
        }

    }
}
