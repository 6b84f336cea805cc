namespace VideoClient.IPCameraManager.CommandParameters
{
    /// <summary>
    /// 打开音频参数
    /// </summary>
    public class OpenAudioParameter : CommandParameter
    {
    }
}
