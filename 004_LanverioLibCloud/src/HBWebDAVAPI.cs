/*
 * Issues WebDAV requests (PROPFIND, MKCOL, MOVE, DELETE, PUT, GET) through
 * HBHttpAPI.syncHTTPRequest under the remote.php/webdav/ base path. It also reads the system_info
 * JSON, which sits outside that base path. Every file call sends its path through EscapePath and
 * getServerUrl, then through Check, which turns refusals into typed exceptions. PropFind parses
 * the multistatus XML into HBFileInfo entries, and List and GetFolderInfo cut that list down for
 * their callers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using Newtonsoft.Json;

namespace Lanverio.LibCloud
{
    /// <summary>
    /// The cloud's files over WebDAV, and the server's system info. Paths are taken from the
    /// cloud's root, with or without a leading "/".
    /// </summary>
    public class HBWebDAVAPI : HBHttpAPI
    {
        private const string WEBDAV_PATH = "remote.php/webdav/";
        /// <summary>
        /// Protected so Drive can reach it. It is used with useBasePath false because it does not
        /// sit under the WebDAV path.
        /// </summary>
        protected const string SYSTEM_INFO_PATH = "index.php/apps/hb_api/libcloud/system_info";

        public HBWebDAVAPI(string user, string pass, string server, IWebProxy proxy)
            : base(user, pass, server, proxy, WEBDAV_PATH)
        {
        }

        /// <summary>
        /// The JSON shape of the answer. Json.NET matches keys to these names without regard to
        /// case. A missing filter list stays null.
        /// </summary>
        private class SystemInfoResponse
        {
            public bool Result { get; set; }
            public string Msg { get; set; }
            public string Version { get; set; }
            public List<string> FilenameFilter { get; set; }
        }

        /// <summary>
        /// Data is an HBSystemInfo: the server's version (null before 2.0.2) and its file-name filters.
        /// </summary>
        public HBResponse SystemInfo()
        {
            HBResponse hbResponse = new HBResponse();
            // A 4xx or 5xx answer also arrives here as a response rather than an exception, so the
            // status is always recorded.
            using (var response = syncHTTPRequest(getServerUrl(SYSTEM_INFO_PATH, false), "GET"))
            {
                hbResponse.StatusCode = (int)response.StatusCode;
                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    SystemInfoResponse resp = JsonConvert.DeserializeObject<SystemInfoResponse>(sr.ReadToEnd());
                    // A body that is not JSON throws inside DeserializeObject before this check. A
                    // body of "null" gives resp null.
                    if (resp == null || !resp.Result)
                    {
                        throw new Exception(resp?.Msg ?? response.StatusDescription);
                    }
                    // An absent filter list becomes an empty list, so callers can enumerate it
                    // without a null check.
                    hbResponse.Data = new HBSystemInfo { Version = resp.Version, FilenameFilter = resp.FilenameFilter ?? new List<string>() };
                }
            }
            return hbResponse;
        }

        /// <summary>
        /// Data is a List&lt;HBFileInfo&gt; of the folder's children.
        /// </summary>
        public HBResponse List(string path)
        {
            HBResponse hbResponse = PropFind(path, "1");
            // Depth 1 answers with the folder itself first, then its children. Skip(1) drops the
            // folder, so an empty folder gives an empty list.
            hbResponse.Data = ((List<HBFileInfo>)hbResponse.Data).Skip(1).ToList();
            return hbResponse;
        }

        /// <summary>
        /// Data is the HBFileInfo of the folder (or file) itself.
        /// </summary>
        public HBResponse GetFolderInfo(string path)
        {
            HBResponse hbResponse = PropFind(path, "0");
            // Depth 0 answers only for the path itself. An answer without entries would make [0]
            // throw ArgumentOutOfRangeException.
            hbResponse.Data = ((List<HBFileInfo>)hbResponse.Data)[0];
            return hbResponse;
        }

        public HBResponse CreateDir(string path)
        {
            return Send(path, "MKCOL", null);
        }

        public HBResponse Move(string from, string to)
        {
            WebHeaderCollection headers = new WebHeaderCollection();
            // WebDAV needs the full target URL, escaped the same way as the request path. With
            // Overwrite "F", the server refuses an existing target, and Check then throws because
            // the status is at least 400.
            headers.Add("Destination", getServerUrl(EscapePath(to)));
            headers.Add("Overwrite", "F");
            return Send(from, "MOVE", headers);
        }

        public HBResponse Delete(string path)
        {
            return Send(path, "DELETE", null);
        }

        /// <summary>
        /// Writes a local file to the cloud, creating or replacing it. progress hears the bytes sent
        /// and the total; an exception it throws stops the upload.
        /// </summary>
        public HBResponse Upload(string localPath, string remotePath, Action<long, long> progress = null)
        {
            // The file stays open until the response has been checked. syncHTTPRequest streams it
            // unbuffered with ContentLength set from the file's length.
            using (FileStream fs = File.OpenRead(localPath))
            {
                long total = fs.Length;
                using (var response = syncHTTPRequest(getServerUrl(EscapePath(remotePath)), "PUT", null, null, fs, "application/octet-stream", done => progress?.Invoke(done, total)))
                {
                    return Check(response);
                }
            }
        }

        /// <summary>
        /// Reads a cloud file into a local file. progress hears the bytes read and the total; an
        /// exception it throws stops the download.
        /// </summary>
        public HBResponse Download(string remotePath, string localPath, Action<long, long> progress = null)
        {
            using (var response = syncHTTPRequest(getServerUrl(EscapePath(remotePath)), "GET"))
            {
                // Checked before the local file is created, so a missing remote path throws
                // PathException and leaves no local file.
                HBResponse hbResponse = Check(response);
                // This is -1 when the server sends no length, and progress then hears -1 as the
                // total.
                long total = response.ContentLength;
                using (Stream rs = response.GetResponseStream())
                using (FileStream fs = File.Create(localPath))
                {
                    // File.Create replaces an existing local file. An exception from progress
                    // stops the copy and leaves the bytes written so far.
                    CopyStream(rs, fs, done => progress?.Invoke(done, total));
                }
                return hbResponse;
            }
        }

        private static string EscapePath(string path)
        {
            // Each segment is escaped and the slashes are kept. The leading "/" is dropped so the
            // path does not double BasePath's trailing slash. For example, "/My Docs/a#1.txt"
            // becomes "My%20Docs/a%231.txt".
            return string.Join("/", path.TrimStart('/').Split('/').Select(Uri.EscapeDataString));
        }

        private HBResponse Send(string path, string method, WebHeaderCollection headers)
        {
            using (var response = syncHTTPRequest(getServerUrl(EscapePath(path)), method, headers))
            {
                return Check(response);
            }
        }

        /// <summary>
        /// A missing path (404, 409) throws PathException, a refused write (403)
        /// PermissionException, any other failure Exception.
        /// </summary>
        private static HBResponse Check(HttpWebResponse response)
        {
            // The order matters: 404 and 409 come first, then 403, then any other status of 400 or
            // above. Statuses below 400 return a response carrying only StatusCode.
            int status = (int)response.StatusCode;
            if (status == 404 || status == 409)
                throw new PathException(status + " " + response.StatusDescription);
            if (status == 403)
                throw new PermissionException(status + " " + response.StatusDescription);
            if (status >= 400)
                throw new Exception(status + " " + response.StatusDescription);
            return new HBResponse { StatusCode = status };
        }

        /// <summary>
        /// Data is the list of entries that PROPFIND answers, the path itself first.
        /// </summary>
        private HBResponse PropFind(string path, string depth)
        {
            WebHeaderCollection headers = new WebHeaderCollection();
            headers.Add("Depth", depth);
            // Requests only the five properties that the parser reads, in the DAV and ownCloud
            // namespaces.
            string body = "<?xml version=\"1.0\"?><d:propfind xmlns:d=\"DAV:\" xmlns:oc=\"http://owncloud.org/ns\"><d:prop>"
                + "<d:getlastmodified/><d:getcontentlength/><d:resourcetype/><oc:size/><oc:permissions/></d:prop></d:propfind>";
            using (var response = syncHTTPRequest(getServerUrl(EscapePath(path)), "PROPFIND", headers, Encoding.UTF8.GetBytes(body), null, "application/xml"))
            {
                HBResponse hbResponse = Check(response);
                XmlDocument xml = new XmlDocument();
                using (Stream rs = response.GetResponseStream())
                {
                    xml.Load(rs);
                }
                XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
                ns.AddNamespace("d", "DAV:");
                ns.AddNamespace("oc", "http://owncloud.org/ns");
                // The local path of the WebDAV base, for example "/remote.php/webdav/", which is
                // cut from each href.
                string root = new Uri(getServerUrl("")).AbsolutePath;

                List<HBFileInfo> list = new List<HBFileInfo>();
                foreach (XmlNode node in xml.SelectNodes("/d:multistatus/d:response", ns))
                {
                    string href = node.SelectSingleNode("d:href", ns).InnerText;
                    // A server may send a full URL as the href, so it is reduced to its path
                    // first.
                    if (href.StartsWith("http"))
                        href = new Uri(href).AbsolutePath;
                    // For example, the href "/remote.php/webdav/My%20Docs/" gives "/My Docs/".
                    string fullPath = "/" + Uri.UnescapeDataString(href.Substring(root.Length));
                    XmlNode prop = node.SelectSingleNode("d:propstat/d:prop", ns);
                    // A folder is recognised by its collection element, and that choice picks
                    // which length property is read. The Name "/My Docs/" trims to "My Docs", and
                    // the root "/" gives "". The date is parsed with the invariant culture so
                    // English day and month names parse in any locale.
                    bool isDirectory = prop.SelectSingleNode("d:resourcetype/d:collection", ns) != null;
                    string length = prop.SelectSingleNode(isDirectory ? "oc:size" : "d:getcontentlength", ns)?.InnerText;
                    string modified = prop.SelectSingleNode("d:getlastmodified", ns)?.InnerText;
                    list.Add(new HBFileInfo
                    {
                        Name = fullPath.TrimEnd('/').Split('/').Last(),
                        FullPath = fullPath,
                        IsDirectory = isDirectory,
                        Length = string.IsNullOrEmpty(length) ? 0 : long.Parse(length),
                        LastModified = string.IsNullOrEmpty(modified) ? DateTime.MinValue : DateTime.Parse(modified, CultureInfo.InvariantCulture),
                        OcPermissions = prop.SelectSingleNode("oc:permissions", ns)?.InnerText ?? "",
                    });
                }
                // The entries keep the server's order, which List relies on to drop the first one.
                hbResponse.Data = list;
                return hbResponse;
            }
        }
    }
}
