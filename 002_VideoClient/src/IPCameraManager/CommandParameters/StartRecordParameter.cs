namespace VideoClient.IPCameraManager.CommandParameters
{
    /// <summary>
    /// 开始录像参数
    /// </summary>
    public class StartRecordParameter : CommandParameter
    {
    }
}
