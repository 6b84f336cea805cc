/*
 * Connection settings for a Tutk camera channel: the device ID is fixed at construction, Type
 * always reports Tutk, and cszUID, Account and Password are set freely afterward.
 */
using System;

namespace VideoClient.IPCameraManager.IPCameraChannel
{
    public class IPCameraChannelConfigTutk : IPCameraChannelConfig
    {
        public IPCameraChannelConfigTutk(string deviceID)
        {
            DeviceID = deviceID;
        }

        public string cszUID { get; set; }
        public override string DeviceID { get; protected set; }        
        public override IPCameraChannelTypeEnum Type
        {
            get { return IPCameraChannelTypeEnum.Tutk; }
        }
        public string Account { get; set; }
        public string Password { get; set; }
    }
}
