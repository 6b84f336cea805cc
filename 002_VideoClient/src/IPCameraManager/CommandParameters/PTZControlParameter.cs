/*
 * Holds the settings of a PTZ control command: a PTZ type, a pan direction and an X/Y zoom centre,
 * each stored exactly as set with no validation.
 */
using System;
using VideoClient.IPCameraManager.Enumeration;

namespace VideoClient.IPCameraManager.CommandParameters
{
    public class PTZControlParameter:CommandParameter
    {
        private PTZTypeEnum type;
        private PanDirectionEnum direction;
        private uint zoomCenterX;
        private uint zoomCenterY;

        public PTZTypeEnum Type
        {
            get => type;
            set => type = value;
        }

        public PanDirectionEnum Direction
        {
            get => direction;
            set => direction = value;
        }

        /// <summary>
        /// Coordinates are unsigned, so negative positions cannot be stored, and no range is
        /// enforced on either axis.
        /// </summary>
        public uint ZoomCenterX
        {
            get => zoomCenterX;
            set => zoomCenterX = value;
        }

        public uint ZoomCenterY
        {
            get => zoomCenterY;
            set => zoomCenterY = value;
        }
    }
}
