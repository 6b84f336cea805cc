namespace FormControls.Style360
{
  /// <summary>
  /// 工具条项目
  /// </summary>
  public class ToolItem
  {
  }
}
