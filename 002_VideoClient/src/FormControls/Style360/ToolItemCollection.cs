/*
 * Holds a tool bar's items together with the ToolBar that owns them, and finds an item's position
 * by a linear search that returns -1 when the item is absent.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FormControls.Style360
{
  /// <summary>
  /// 工具条项目集合
  /// </summary>
  [ListBindable(false)]
  public class ToolItemCollection : List<ToolItem>
  {
    private ToolBar _owner = null;

    public ToolItemCollection(ToolBar owner)
    {
      this._owner = owner;
    }

    /// <summary>
    /// 取得指定项目的索引
    /// </summary>
    /// <param name="item">工具条项目</param>
    /// <returns>-1:不存在</returns>
    public int GetIndexOfRange(ToolItem item)
    {
      int result = -1;

      for (int i = 0; i < this.Count; i++)
      {
        // With duplicates the loop stops at the first occurrence, so the lowest index is returned.
        if (item == this[i])
        {
          result = i;
          break;
        }
      }

      return result;
    }
  }
}
