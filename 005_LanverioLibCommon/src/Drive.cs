using System;
using System.Net;
using Lanverio.LibCloud;

namespace Lanverio.LibCommon {
    /// <summary>
    /// The cloud's files for the account and server of the settings.
    /// </summary>
    public class Drive : HBWebDAVAPI {
        public Drive(string user, string password, string serverAddress, string protocol)
            : base(user, password, GetServerUrl(serverAddress, protocol), null) {
        }

        /// <summary>
        /// The server URL from the settings' "host[:port]" and protocol: "cloud:8080" with "https"
        /// gives "https://cloud:8080". The form "$http://host[:port]" always gives http.
        /// </summary>
        public static string GetServerUrl(string serverAddress, string protocol) {
            String[] ServerArray = serverAddress.Split(':');
            UriBuilder ub = new UriBuilder(protocol, ServerArray[0]);

            if (serverAddress.StartsWith("$http://")) // 支持3.1以前版本內的http設定
            {
                ServerArray = serverAddress.Replace("$http://", "").Split(':');
                ub = new UriBuilder(Uri.UriSchemeHttp, ServerArray[0]);
            }
            if (ServerArray.Length > 1)
            {
                int port;
                // A non-numeric port parses to 0; out-of-range values become -1, which makes
                // UriBuilder use the scheme's default port.
                int.TryParse(ServerArray[1], out port);
                if (port < 0 || port > 65535)
                    port = -1;
                ub.Port = port;
            }
            // Trailing slash is removed so BasePath can be appended with its own separator.
            return ub.ToString().TrimEnd('/');
        }

        /// <summary>
        /// Whether a file or folder is at the path.
        /// </summary>
        public bool Exists(string path) {
            try {
                GetFolderInfo(path);
                return true;
            }
            catch (PathException) {
                return false;
            }
        }

        /// <summary>
        /// Keeps Server's scheme when the server answers on it, else switches between https and
        /// http and keeps the other one if the server answers there. When neither answers, Server
        /// is put back and the error is thrown.
        /// </summary>
        public void CheckScheme() {
            string server = Server;
            try {
                Answer();
            }
            catch (WebException) {
                Uri uri = new Uri(server);
                UriBuilder ub = new UriBuilder(uri);
                ub.Scheme = uri.Scheme == Uri.UriSchemeHttps ? Uri.UriSchemeHttp : Uri.UriSchemeHttps;
                ub.Port = uri.IsDefaultPort ? -1 : uri.Port;
                Server = ub.ToString().TrimEnd('/');
                try {
                    Answer();
                }
                catch (WebException) {
                    Server = server;
                    throw;
                }
            }
        }

        /// <summary>
        /// Any HTTP answer, a refusal too, shows that the server is there; a WebException that it is not.
        /// </summary>
        private void Answer() {
            using (syncHTTPRequest(getServerUrl(SYSTEM_INFO_PATH, false), "GET")) {
            }
        }
    }
}
