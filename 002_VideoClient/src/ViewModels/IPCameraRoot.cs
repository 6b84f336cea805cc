/*
 * Tree node for the IP camera root folder; it always reports having children and identifies its
 * item type as IPCameraRoot.
 */
using VideoClient.ViewModels.Enumeration;

namespace VideoClient.ViewModels
{
    /// <summary>
    /// 网络摄像头文件夹根
    /// </summary>
    public class IPCameraRoot : TreeItemViewModel
    {
        public override bool HasChildren
        {
            get
            {
                return true;
            }
        }

        public override TreeItemTypeEnum ItemType
        {
            get
            {
                return TreeItemTypeEnum.IPCameraRoot;
            }
        }
    }
}
