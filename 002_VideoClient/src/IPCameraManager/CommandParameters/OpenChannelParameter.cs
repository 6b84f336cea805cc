/*
 * Holds an account and password pair as a command parameter, with no checks on either value.
 */
namespace VideoClient.IPCameraManager.CommandParameters
{
    public class OpenChannelParameter:CommandParameter
    {
        private string account;
        private string password;

        /// <summary>
        /// The setter accepts null or empty strings unchanged.
        /// </summary>
        public string Account
        {
            get => account;
            set => account = value;
        }

        public string Password
        {
            get => password;
            set => password = value;
        }
    }
}
