// Stand-in for the product's cloud server (WebDAV, system info and the hb_api share routes), written for tests and local runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lanverio.Stubs.CloudServer
{
    /// <summary>
    /// A cloud server on 127.0.0.1: files under Root, users, version and share policy from the
    /// command line, share links kept in memory.
    /// </summary>
    public class CloudServer
    {
        private const string DavPrefix = "/remote.php/webdav";
        private const string ApiPrefix = "/index.php/apps/hb_api/libcloud/";
        private const string OcsRoute = "/ocs/v1.php/apps/hb_api/controller/v1/libcloud/multiSharedLink";
        private const string PasswordMsg = "Passwords are enforced for link shares";
        private static readonly XNamespace d = "DAV:", oc = "http://owncloud.org/ns";
        private static readonly string[] Options = { "--port", "--root", "--user", "--version", "--filter", "--max-expire-days",
            "--password-required", "--max-download", "--global-share", "--user-share-off", "--readonly" };

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> users = new Dictionary<string, string>();
        private readonly List<string> filters = new List<string>(), readOnly = new List<string>(), userShareOff = new List<string>();
        private readonly List<Link> links = new List<Link>();
        private string version;
        private int? maxExpireDays, maxDownload;
        private bool passwordRequired, globalShare;
        private int lastId;

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }
        public string Root { get; private set; }

        private class Link
        {
            public int Id, Permissions;
            public string Path, Token, Password;
            public DateTime? Expiry;
            public int? Downloads;
        }

        /// <summary>A refused request: HTTP status, errorType, msg and the download limit if any.</summary>
        private class Refusal : Exception
        {
            public readonly int Status;
            public readonly string Type;
            public readonly int? Max;

            public Refusal(int status, string type, string msg, int? max = null) : base(msg)
            {
                Status = status; Type = type; Max = max;
            }
        }

        /// <summary>Starts a server from command-line arguments (port 0 or none picks a free port).</summary>
        public static CloudServer Start(string[] args)
        {
            var opts = new Dictionary<string, List<string>>();
            List<string> values = null;
            foreach (string arg in args)
            {
                if (!arg.StartsWith("--") && values == null)
                    throw new ArgumentException("Unexpected argument " + arg);
                if (!arg.StartsWith("--"))
                    values.Add(arg);
                else if (!Options.Contains(arg))
                    throw new ArgumentException("Unknown option " + arg);
                else if (!opts.TryGetValue(arg, out values))
                    opts[arg] = values = new List<string>();
            }
            Func<string, List<string>> all = name => opts.TryGetValue(name, out var v) ? v : new List<string>();
            Func<string, int?> number = name =>
            {
                string text = all(name).LastOrDefault();
                if (text != null && (!int.TryParse(text, out int n) || n < 0))
                    throw new ArgumentException(name + " needs a number");
                return text == null ? (int?)null : int.Parse(text);
            };

            CloudServer server = new CloudServer();
            string root = all("--root").LastOrDefault() ?? throw new ArgumentException("--root DIR is required");
            server.Root = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar);
            foreach (string[] user in all("--user").Select(u => u.Split(new[] { ':' }, 2)))
                server.users[user[0]] = user.Length == 2 ? user[1] : throw new ArgumentException("--user needs name:pass");
            if (server.users.Count == 0)
                throw new ArgumentException("--user name:pass is required");
            server.version = all("--version").LastOrDefault();
            server.filters.AddRange(all("--filter"));
            server.maxExpireDays = number("--max-expire-days");
            server.passwordRequired = opts.ContainsKey("--password-required");
            server.maxDownload = number("--max-download");
            server.globalShare = all("--global-share").LastOrDefault() != "off";
            server.userShareOff.AddRange(all("--user-share-off"));
            Directory.CreateDirectory(server.Root);
            foreach (string folder in all("--readonly"))
            {
                server.readOnly.Add(Norm(folder));
                Directory.CreateDirectory(server.Map(Norm(folder)));
            }

            server.Port = number("--port") ?? 0;
            if (server.Port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                server.Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            server.listener.Prefixes.Add(server.Url + "/");
            server.listener.Start();
            new Thread(server.Listen) { IsBackground = true }.Start();
            return server;
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                try
                {
                    HttpListenerContext ctx = listener.GetContext();
                    new Thread(() => Handle(ctx)) { IsBackground = true }.Start();
                }
                catch (Exception)
                {
                    // GetContext throws once Stop closes the listener (under Mono it still says it listens).
                    return;
                }
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            try
            {
                string route = req.RawUrl.Split('?')[0];
                string user = Authenticate(req.Headers["Authorization"]);
                if (user == null)
                {
                    ctx.Response.AddHeader("WWW-Authenticate", "Basic realm=\"cloud\"");
                    throw new Refusal(401, "auth", "Wrong user name or password");
                }
                if (route == DavPrefix || route.StartsWith(DavPrefix + "/"))
                    WebDav(ctx, Uri.UnescapeDataString(route.Substring(DavPrefix.Length)));
                else if (route == OcsRoute && req.HttpMethod == "POST")
                    OcsCreate(ctx, user);
                else
                    SendJson(ctx, 200, Api(req, user, route));
            }
            catch (Refusal r)
            {
                SendJson(ctx, r.Status, Fail(r));
            }
            catch (Exception e)
            {
                SendJson(ctx, 500, Fail(new Refusal(500, "server", e.Message)));
            }
        }

        private string Authenticate(string header)
        {
            try
            {
                string[] pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(new[] { ':' }, 2);
                return header.StartsWith("Basic ") && users.TryGetValue(pair[0], out string pass) && pair.Length == 2 && pass == pair[1] ? pair[0] : null;
            }
            catch (Exception)
            {
                return null; // missing or malformed header
            }
        }

        private void WebDav(HttpListenerContext ctx, string path)
        {
            HttpListenerRequest req = ctx.Request;
            string rel = Norm(path), full = Map(rel), method = req.HttpMethod;
            bool isDir = Directory.Exists(full), isFile = File.Exists(full);
            bool parentOk = rel != "/" && Directory.Exists(Path.GetDirectoryName(full));
            if (method == "PROPFIND" && (isDir || isFile))
            {
                XElement ms = new XElement(d + "multistatus", new XAttribute(XNamespace.Xmlns + "d", d.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "oc", oc.NamespaceName), Entry(rel, full, isDir));
                // Any Depth value other than "0", including "infinity" or a missing header, lists
                // only the folder's direct children. WebDAV treats a missing Depth as infinity.
                if (isDir && req.Headers["Depth"] != "0")
                {
                    foreach (string child in Directory.GetFileSystemEntries(full).OrderBy(c => c, StringComparer.Ordinal))
                        ms.Add(Entry(rel.TrimEnd('/') + "/" + Path.GetFileName(child), child, Directory.Exists(child)));
                }
                Send(ctx, 207, "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + ms.ToString(SaveOptions.DisableFormatting), "application/xml; charset=utf-8");
                return;
            }
            if (method == "GET" && isFile)
            {
                using (FileStream fs = File.OpenRead(full))
                {
                    ctx.Response.ContentType = "application/octet-stream";
                    ctx.Response.ContentLength64 = fs.Length;
                    fs.CopyTo(ctx.Response.OutputStream);
                }
                ctx.Response.Close();
                return;
            }
            // OPTIONS and COPY fall to 405 here, and OPTIONS also needs the login checked in
            // Handle. A WebDAV server answers OPTIONS with a DAV header and supports COPY.
            int status = method switch
            {
                "PROPFIND" or "GET" => 404,
                "MKCOL" => isDir || isFile ? 405 : !parentOk ? 409 : ReadOnly(rel) ? 403 : 201,
                "PUT" => isDir ? 405 : !parentOk ? 409 : ReadOnly(rel) ? 403 : isFile ? 204 : 201,
                "DELETE" => !isDir && !isFile ? 404 : rel == "/" || ReadOnly(rel) ? 403 : 204,
                "MOVE" => Move(req, rel, full, isDir, isFile),
                _ => 405
            };
            if (status < 300 && method == "MKCOL")
                Directory.CreateDirectory(full);
            if (status < 300 && method == "DELETE")
                Remove(rel, full);
            // A refused upload's body is read too: a reply sent before it can break the client's sending.
            if (method == "PUT")
            {
                using (Stream to = status < 300 ? File.Create(full) : Stream.Null)
                    req.InputStream.CopyTo(to);
            }
            Send(ctx, status, "", null);
        }

        private int Move(HttpListenerRequest req, string rel, string full, bool isDir, bool isFile)
        {
            if (!Uri.TryCreate(req.Headers["Destination"] ?? "", UriKind.Absolute, out Uri dest) || !(dest.AbsolutePath + "/").StartsWith(DavPrefix + "/"))
                return 400;
            string toRel = Norm(Uri.UnescapeDataString(dest.AbsolutePath.Substring(DavPrefix.Length))), to = Map(toRel);
            if (!isDir && !isFile)
                return 404;
            if (rel == "/" || Under(toRel, rel) || ReadOnly(rel) || ReadOnly(toRel))
                return 403;
            if (toRel == "/" || !Directory.Exists(Path.GetDirectoryName(to)))
                return 409;
            bool exists = !string.Equals(full, to, StringComparison.OrdinalIgnoreCase) && (File.Exists(to) || Directory.Exists(to));
            if (exists && string.Equals(req.Headers["Overwrite"], "F", StringComparison.OrdinalIgnoreCase))
                return 412;
            if (exists)
                Remove(toRel, to);
            if (isDir)
                Directory.Move(full, to);
            else
                File.Move(full, to);
            lock (links)
            {
                foreach (Link link in links.Where(l => Under(l.Path, rel)))
                    link.Path = toRel + link.Path.Substring(rel.Length);
            }
            return exists ? 204 : 201;
        }

        private void Remove(string rel, string full)
        {
            if (Directory.Exists(full))
                Directory.Delete(full, true);
            else
                File.Delete(full);
            lock (links)
                links.RemoveAll(l => Under(l.Path, rel));
        }

        private XElement Entry(string rel, string full, bool dir)
        {
            FileSystemInfo info = dir ? (FileSystemInfo)new DirectoryInfo(full) : new FileInfo(full);
            string href = DavPrefix + string.Join("/", rel.Split('/').Select(Uri.EscapeDataString)) + (dir && rel != "/" ? "/" : "");
            long size = dir ? Directory.EnumerateFiles(full, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) : ((FileInfo)info).Length;
            return new XElement(d + "response", new XElement(d + "href", href),
                new XElement(d + "propstat",
                    new XElement(d + "prop",
                        new XElement(d + "getlastmodified", info.LastWriteTimeUtc.ToString("r")),
                        new XElement(dir ? oc + "size" : d + "getcontentlength", size),
                        new XElement(d + "resourcetype", dir ? new XElement(d + "collection") : null),
                        new XElement(oc + "permissions", ReadOnly(rel) ? "R" : dir ? "RDNVCK" : "RDNVW")),
                    new XElement(d + "status", "HTTP/1.1 200 OK")));
        }

        /// <summary>"/a/b" from any path form; ".." and "." are refused.</summary>
        private static string Norm(string path)
        {
            string[] parts = (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Any(p => p == ".." || p == "."))
                throw new Refusal(403, "path", "Path leaves the root");
            return "/" + string.Join("/", parts);
        }

        private string Map(string rel)
        {
            string full = Path.GetFullPath(Path.Combine(Root, rel.Substring(1).Replace('/', Path.DirectorySeparatorChar)));
            if (full != Root && !full.StartsWith(Root + Path.DirectorySeparatorChar))
                throw new Refusal(403, "path", "Path leaves the root");
            return full;
        }

        private static bool Under(string path, string folder)
        {
            return path == folder || path.StartsWith(folder + "/");
        }

        private bool ReadOnly(string rel)
        {
            return readOnly.Any(r => Under(rel, r));
        }

        private JObject Api(HttpListenerRequest req, string user, string route)
        {
            string name = route.StartsWith(ApiPrefix) ? route.Substring(ApiPrefix.Length) : route;
            switch (req.HttpMethod + " " + name)
            {
                case "POST /shares":
                    return Detail(Create(Body(req), user, "shares"));
                case "POST multi_shared_link":
                    Link link = Create(Body(req), user, "multi");
                    return new JObject { ["result"] = true, ["shareId"] = link.Id.ToString(), ["url"] = LinkUrl(link) };
                case "GET shared_link":
                    string path = ExistingPath(req.QueryString["path"]);
                    return Detail(Find(l => l.Path == path));
                case "GET system_info":
                    JObject info = new JObject { ["result"] = true };
                    if (version != null)
                        info["version"] = version;
                    info["filenameFilter"] = new JArray(filters);
                    return info;
                case "GET share_setting":
                    return new JObject
                    {
                        ["result"] = true, ["expirationMaxDays"] = maxExpireDays, ["passwordRequired"] = passwordRequired,
                        ["maxDownload"] = maxDownload, ["globalSharable"] = globalShare, ["userSharable"] = !userShareOff.Contains(user)
                    };
            }
            if (name.StartsWith("shares/") && (req.HttpMethod == "PUT" || req.HttpMethod == "DELETE"))
            {
                Link link = Find(l => "shares/" + l.Id == name) ?? throw new Refusal(404, "shareid", "Wrong share ID, share doesn't exist");
                if (req.HttpMethod == "PUT")
                    return Update(link, Body(req), user);
                lock (links)
                    links.Remove(link);
                return new JObject { ["result"] = true };
            }
            throw new Refusal(404, "route", "No route " + req.HttpMethod + " " + route);
        }

        private void OcsCreate(HttpListenerContext ctx, string user)
        {
            XElement data;
            try
            {
                Link link = Create(Body(ctx.Request), user, "ocs");
                data = new XElement("data", new XElement("result", 1), new XElement("shareid", link.Id), new XElement("url", LinkUrl(link)));
            }
            catch (Refusal r)
            {
                data = new XElement("data", new XElement("result", 0), new XElement("errorType", r.Type), new XElement("msg", r.Message));
            }
            Send(ctx, 200, new XElement("ocs", new XElement("meta", new XElement("status", "ok")), data).ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8");
        }

        /// <summary>
        /// Creates the link of a path, or updates the one it has. mode "shares" (public link, type 3:
        /// policy values are filled in), "multi" (mail-attachment link, 998/999) or "ocs" (the same,
        /// with no downloadNumber read: the policy's limit, if any, applies).
        /// </summary>
        private Link Create(JObject body, string user, string mode)
        {
            string path = ExistingPath((string)body["path"]);
            int type = (int?)body["shareType"] ?? 0;
            if (mode == "shares" ? type != 3 : type != 998 && type != 999)
                throw new Refusal(400, "shareType", mode == "shares" ? "Share type must be 3" : "Share type must be 998 or 999");
            CheckSharable(user);
            string password = (string)body["shareWith"];
            if (string.IsNullOrEmpty(password))
            {
                if (passwordRequired && mode != "shares")
                    throw new Refusal(400, "shareWith", PasswordMsg);
                password = passwordRequired ? Guid.NewGuid().ToString("N").Substring(0, 10) : null;
            }
            DateTime? expiry = mode != "shares" ? Expiry((string)body["expirationDate"])
                : maxExpireDays == null ? (DateTime?)null : DateTime.Today.AddDays(maxExpireDays.Value + 1).AddSeconds(-1);
            int? downloads = mode == "multi" ? Downloads((int?)body["downloadNumber"]) : maxDownload;
            int permissions = Permissions((string)body["permissions"] ?? "1");
            lock (links)
            {
                Link link = links.FirstOrDefault(l => l.Path == path);
                if (link == null)
                {
                    link = new Link { Id = ++lastId, Path = path, Token = Guid.NewGuid().ToString("N").Substring(0, 15) };
                    links.Add(link);
                }
                link.Password = password;
                link.Expiry = expiry;
                link.Downloads = downloads;
                link.Permissions = permissions;
                return link;
            }
        }

        private JObject Update(Link link, JObject body, string user)
        {
            CheckSharable(user);
            JProperty[] given = body.Properties().Where(p => p.Value.Type != JTokenType.Null).ToArray();
            string value = given.Length == 1 ? (string)given[0].Value : null;
            lock (links)
            {
                switch (value == null ? null : given[0].Name)
                {
                    case "permissions":
                        link.Permissions = Permissions(value);
                        break;
                    case "password":
                        if (value == "" && passwordRequired)
                            throw new Refusal(400, "password", PasswordMsg);
                        link.Password = value == "" ? null : value;
                        break;
                    case "publicUpload":
                        if (!bool.TryParse(value, out bool upload))
                            throw new Refusal(400, "publicUpload", "publicUpload must be True or False");
                        link.Permissions = upload ? 7 : 1;
                        break;
                    case "expirationDate":
                        link.Expiry = Expiry(value);
                        break;
                    case "downloadNumber":
                        link.Downloads = Downloads(value == "" ? (int?)null : int.TryParse(value, out int n) ? n : 0);
                        break;
                    default:
                        throw new Refusal(400, "param", "Give exactly one of permissions, password, publicUpload, expirationDate, downloadNumber");
                }
                return Detail(link);
            }
        }

        private JObject Detail(Link link)
        {
            lock (links)
            {
                return new JObject
                {
                    ["result"] = true, ["shareId"] = link?.Id.ToString(), ["url"] = link == null ? null : LinkUrl(link),
                    ["token"] = link?.Token, ["password"] = link?.Password,
                    ["expirationDate"] = link?.Expiry?.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                    ["expirationMaxDays"] = maxExpireDays, ["publicUpload"] = link?.Permissions == 7,
                    ["maxDownload"] = maxDownload, ["downloadNumber"] = link?.Downloads
                };
            }
        }

        private string LinkUrl(Link link)
        {
            return Url + "/index.php/apps/hb_api/s?t=" + link.Token;
        }

        private Link Find(Func<Link, bool> match)
        {
            lock (links)
                return links.FirstOrDefault(match);
        }

        private string ExistingPath(string path)
        {
            string rel = Norm(path);
            if (path == null || !File.Exists(Map(rel)) && !Directory.Exists(Map(rel)))
                throw new Refusal(404, "path", "Wrong path, file/folder doesn't exist");
            return rel;
        }

        private void CheckSharable(string user)
        {
            if (!globalShare)
                throw new Refusal(400, "globalDisable", "You are not allowed to share: sharing is disabled on this server");
            if (userShareOff.Contains(user))
                throw new Refusal(400, "userDisable", "You are not allowed to share: sharing is disabled for " + user);
        }

        private static int Permissions(string value)
        {
            if (value != "1" && value != "7")
                throw new Refusal(400, "permissions", "Permissions must be 1 or 7");
            return int.Parse(value);
        }

        /// <summary>An expiry from "yyyy-MM-ddTHH:mm:ssZ" ("" or null = none), checked against the policy; kept in local time.</summary>
        private DateTime? Expiry(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                if (maxExpireDays != null)
                    throw new Refusal(400, "expirationDate", "Cannot clear expiration date. Shares are required to expire at most " + maxExpireDays + " days before they where shared");
                return null;
            }
            if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime utc))
                throw new Refusal(400, "expirationDate", "Invalid date, the format must be yyyy-MM-ddTHH:mm:ssZ");
            DateTime date = utc.ToLocalTime();
            if (date < DateTime.Now)
                throw new Refusal(400, "expirationDate", "Cannot set expiration date. Expire date is in the past");
            if (maxExpireDays != null && date.Date > DateTime.Today.AddDays(maxExpireDays.Value))
                throw new Refusal(400, "expirationDate", "Cannot set expiration date more than " + maxExpireDays + " days after they where shared");
            return date;
        }

        private int? Downloads(int? number)
        {
            if (number == null ? maxDownload != null : number < 1 || number > maxDownload)
                throw new Refusal(400, "maxDownload", maxDownload == null ? "Download number must be at least 1" : "Download number must be between 1 and " + maxDownload, maxDownload);
            return number;
        }

        private static JObject Body(HttpListenerRequest req)
        {
            using (StreamReader sr = new StreamReader(req.InputStream, Encoding.UTF8))
            {
                try
                {
                    return JObject.Parse(sr.ReadToEnd());
                }
                catch (JsonException)
                {
                    throw new Refusal(400, "body", "The request body is not a JSON object");
                }
            }
        }

        private static JObject Fail(Refusal r)
        {
            JObject fail = new JObject { ["result"] = false, ["errorType"] = r.Type, ["msg"] = r.Message };
            if (r.Max != null)
                fail["maxDownload"] = r.Max;
            return fail;
        }

        private static void SendJson(HttpListenerContext ctx, int status, JObject json)
        {
            Send(ctx, status, json.ToString(Formatting.None), "application/json; charset=utf-8");
        }

        private static void Send(HttpListenerContext ctx, int status, string body, string contentType)
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = contentType;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
                // The client has gone or the answer was already under way: drop the connection.
                try { ctx.Response.Abort(); } catch (Exception) { }
            }
        }
    }
}
