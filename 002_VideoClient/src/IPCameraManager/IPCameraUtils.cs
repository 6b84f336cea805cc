/*
 * Hands out voice call session and phone IDs from two separate static counters, starting at 1;
 * Interlocked.Increment keeps concurrent callers from receiving the same number.
 */
using System.Threading;

namespace VideoClient.IPCameraManager
{
    public class IPCameraUtils
    {
        private static long VoiceCallSessionID = 0;
        public static uint GetVoiceCallSessionID()
        {
            return (uint)Interlocked.Increment(ref VoiceCallSessionID);
        }
        private static long VoiceCallPhoneID = 0;
        public static uint GetVoiceCallPhoneID()
        {
            return (uint)Interlocked.Increment(ref VoiceCallPhoneID);
        }
    }
}
