using System;
using System.Net;
using Lanverio.LibCloud;

namespace Lanverio.LibCommon {
    /// <summary>
    /// The share links for the account and server of the settings.
    /// </summary>
    public class Drive2 : HBShareAPI {
        public Drive2(string user, string password, string serverAddress, string protocol)
            : base(user, password, Drive.GetServerUrl(serverAddress, protocol), null) {
        }

        public void SetProxy(string address, int port) {
            Proxy = new WebProxy(new UriBuilder("http", address, port).Uri);
        }

        /// <summary>
        /// Logs in to the proxy that SetProxy set; without one there is none to log in to.
        /// </summary>
        public void SetProxyAuth(string user, string password) {
            WebProxy webProxy = Proxy as WebProxy;
            if (webProxy != null)
                webProxy.Credentials = new NetworkCredential(user, password);
        }
    }
}
