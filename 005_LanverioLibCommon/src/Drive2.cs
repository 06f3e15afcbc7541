using Lanverio.LibCloud;

namespace Lanverio.LibCommon {
    /// <summary>
    /// The share links for the account and server of the settings.
    /// </summary>
    public class Drive2 : HBShareAPI {
        public Drive2(string user, string password, string serverAddress, string protocol)
            : base(user, password, Drive.GetServerUrl(serverAddress, protocol), null) {
        }
    }
}
