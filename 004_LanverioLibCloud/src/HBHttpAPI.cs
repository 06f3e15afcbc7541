using System;
using System.IO;
using System.Net;
using System.Text;

namespace Lanverio.LibCloud
{
    /// <summary>
    /// Base of the cloud calls: holds the account, server and proxy, builds route URLs and sends
    /// one authenticated HTTP request at a time.
    /// </summary>
    public class HBHttpAPI
    {
        protected string user;
        protected string pass;
        protected string server;
        protected IWebProxy proxy;

        public string User { get { return user; } set { user = value; } }
        public string Pass { get { return pass; } set { pass = value; } }
        public string Server { get { return server; } set { server = value; } }
        public IWebProxy Proxy { get { return proxy; } set { proxy = value; } }

        /// <summary>
        /// Route prefix under the server address, such as "index.php/apps/hb_api/libcloud/".
        /// </summary>
        public string BasePath { get; set; }

        public HBHttpAPI()
        {
        }

        public HBHttpAPI(string user, string pass, string server, IWebProxy proxy, string basePath)
        {
            this.user = user;
            this.pass = pass;
            this.server = server;
            this.proxy = proxy;
            BasePath = basePath;
        }

        public void SetProxy(string address, int port)
        {
            proxy = new WebProxy(new UriBuilder("http", address, port).Uri);
        }

        /// <summary>
        /// Logs in to the proxy that SetProxy set; without one there is none to log in to.
        /// </summary>
        public void SetProxyAuth(string user, string password)
        {
            WebProxy webProxy = proxy as WebProxy;
            if (webProxy != null)
                webProxy.Credentials = new NetworkCredential(user, password);
        }

        /// <summary>
        /// The URL of a route: the server address, then BasePath unless useBasePath is false, then
        /// the name.
        /// </summary>
        protected string getServerUrl(string name, bool useBasePath = true)
        {
            return server.TrimEnd('/') + "/" + (useBasePath ? BasePath : "") + name;
        }

        /// <summary>
        /// Sends one request with the user's credentials through the proxy. The body is the bytes
        /// given, else the stream given; progress hears the bytes sent so far and may throw to stop.
        /// A refusal (4xx/5xx) comes back as its response, so callers can read its status and body.
        /// </summary>
        protected HttpWebResponse syncHTTPRequest(string url, string method, WebHeaderCollection headers = null, byte[] body = null, Stream bodyStream = null, string contentType = null, Action<long> progress = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            if (proxy != null)
            {
                request.Proxy = proxy;
            }
            request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + pass));
            if (headers != null)
            {
                request.Headers.Add(headers);
            }
            if (contentType != null)
            {
                request.ContentType = contentType;
            }

            try
            {
                if (body != null)
                {
                    bodyStream = new MemoryStream(body);
                }
                if (bodyStream != null)
                {
                    request.AllowWriteStreamBuffering = false;
                    request.ContentLength = bodyStream.Length - bodyStream.Position;
                    using (Stream requestStream = request.GetRequestStream())
                    {
                        CopyStream(bodyStream, requestStream, progress);
                    }
                }
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                return (HttpWebResponse)e.Response;
            }
        }

        protected static void CopyStream(Stream from, Stream to, Action<long> progress)
        {
            byte[] buffer = new byte[81920];
            long done = 0;
            int read;
            while ((read = from.Read(buffer, 0, buffer.Length)) > 0)
            {
                to.Write(buffer, 0, read);
                done += read;
                progress?.Invoke(done);
            }
        }
    }
}
