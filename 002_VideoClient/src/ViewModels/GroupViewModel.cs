/*
 * A tree node for a device group. It always reports that it has children and identifies itself
 * with the GroupViewModel item type.
 */
using System.Windows;
using VideoClient.ViewModels.Enumeration;

namespace VideoClient.ViewModels
{
    /// <summary>
    /// 设备组
    /// </summary>
    public class GroupViewModel : TreeItemViewModel
    {
        #region ItemType

        public override bool HasChildren
        {
            // Fixed at true, whatever the group actually holds.
            get { return true; }
        }

        public override TreeItemTypeEnum ItemType
        {
            get { return TreeItemTypeEnum.GroupViewModel; }
        }
        #endregion
    }
}
