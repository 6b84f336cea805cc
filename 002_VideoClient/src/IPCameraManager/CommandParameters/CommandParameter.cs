/*
 * Abstract base that gives every command parameter set a target device identifier.
 */
namespace VideoClient.IPCameraManager.CommandParameters
{
    public abstract class CommandParameter
    {
        public string DeviceID { get; set; }
    }
}
