/*
 * Wraps the server's share endpoints. It can create multi-shares and ordinary shares, read a
 * shared link, change one property of a share, delete a share and fetch share settings. Each call
 * goes through the inherited syncHTTPRequest with a URL from getServerUrl and stores the status
 * code in an HBResponse. A successful reply puts a result object into that response; a failed one
 * throws an exception chosen by the server's errorType text. CreateMultiShare validates its
 * arguments, checks the server's system info and picks the XML-based or JSON-based request. The
 * five public update methods all send a single-property PUT through UpdateShare.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Newtonsoft.Json;

namespace Lanverio.LibCloud
{
    /// <summary>
    /// This class extends the WebDAV Class for SHARES
    /// </summary>
    public class HBShareAPI : HBHttpAPI
    {
        /// <summary>
        /// Initialize webdav access but don't connect
        /// If not called method InitProperties has to be used before calling any webdav method
        /// </summary>
        public HBShareAPI()
        {
        }

        /// <summary>
        /// Initialize webdav access but don't connect
        /// If not called method InitProperties has to be used before calling any webdav method
        /// </summary>
        /// <param name="user">Credential Option: Username.</param>
        /// <param name="pass">Credential Option: Password</param>
        /// <param name="server">Server address, aka libcloud URI.</param>
        /// <param name="proxy">Optional WebProxy Server which will be used.</param>
        public HBShareAPI(string user, string pass, string server, IWebProxy proxy)
            : base(user, pass, server, proxy, "index.php/apps/hb_api/libcloud/")
        {
        }

        #region Before 2.0.2

        /// <summary>
        /// Create multi-share before 2.0.2
        /// </summary>
        /// <param name="path"></param>
        /// <param name="shareType"></param>
        /// <param name="logType"></param>
        /// <param name="pass"></param>
        /// <param name="expireDate"></param>
        /// <param name="permissions"></param>
        /// <returns></returns>
        private HBResponse CreateMultiShareBefore2_0_2(string path, int shareType, int logType, DateTimeOffset? expireDate, string pass = null, int permissions = 1)
        {
            // Saves the inherited BasePath because getServerUrl builds URLs from it. This endpoint
            // lives under a different OCS prefix, so the prefix is swapped for this call only and
            // restored in the finally block, even when a typed exception is thrown.
            string baseUrl = BasePath;
            BasePath = "ocs/v1.php/apps/hb_api/controller/v1/libcloud/";

            try
            {
                // The body is assembled by hand as JSON text. Every member line ends with a comma
                // except expirationDate, so expirationDate has to stay the last member or the text
                // stops being valid JSON.
                StringBuilder json = new StringBuilder();
                json.AppendLine("{");
                // JsonConvert.ToString adds the surrounding quotes and escapes the content, so a
                // path such as a"b is written as "a\"b" in the body.
                json.AppendLine("\"path\":" + JsonConvert.ToString(path) + ",");
                json.AppendLine("\"shareType\":" + shareType.ToString() + ",");

                // Only 0 and 1 produce a logType member; any other value leaves the key out
                // entirely. CreateMultiShare already rejects other values before reaching here.
                if (logType == 0)
                {
                    json.AppendLine("\"logType\":\"local\",");
                }
                else if (logType == 1)
                {
                    json.AppendLine("\"logType\":\"remote\",");
                }

                json.AppendLine("\"permissions\":" + permissions.ToString() + ",");

                // The share password travels in the shareWith member. Null is written as the JSON
                // null literal rather than as a quoted string.
                if (pass == null)
                {
                    json.AppendLine("\"shareWith\":null,");
                }
                else
                {
                    json.AppendLine("\"shareWith\":" + JsonConvert.ToString(pass) + ",");
                }

                if (expireDate == null)
                {
                    json.AppendLine("\"expirationDate\":null");
                }
                else
                {
                    // The offset is converted to UTC before formatting, so a time of 09:30 at
                    // offset +02:00 is written as 07:30:00Z. The invariant culture keeps the
                    // digits and separators fixed whatever the machine's culture.
                    json.AppendLine("\"expirationDate\":\"" + expireDate.Value.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) + "\"");
                }

                json.AppendLine("}");

                HBResponse hbResponse = new HBResponse();
                // Posts the UTF-8 bytes to multiSharedLink under the swapped prefix. Unlike the
                // JSON-based create below, the reply is read as an XML document.
                using (var response = syncHTTPRequest(getServerUrl("multiSharedLink"), "POST", null, Encoding.UTF8.GetBytes(json.ToString()), null, "application/x-www-form-urlencoded"))
                {
                    // The status code is stored before the body is parsed. When the body reports
                    // failure nothing is returned, since every failure branch throws.
                    hbResponse.StatusCode = (int)response.StatusCode;

                    using (Stream responseStream = response.GetResponseStream())
                    {
                        XmlDocument xml = new XmlDocument();
                        xml.Load(responseStream);
                        // Both nodes are looked up once. resultNode is dereferenced directly, so
                        // the reply is expected to contain ocs/data/result, while errorTypeNode
                        // may be absent.
                        var resultNode = xml.SelectSingleNode("ocs/data/result");
                        var errorTypeNode = xml.SelectSingleNode("ocs/data/errorType");

                        // Success is the literal text "1"; any other text, such as "0" or "true",
                        // is handled as a failure.
                        if (resultNode.InnerText.Equals("1"))
                        {
                            // shareid is parsed with int.Parse, so non-numeric text throws a
                            // FormatException here.
                            int shareId = int.Parse(xml.SelectSingleNode("ocs/data/shareid").InnerXml);
                            // The older server returns the URL HTML-encoded inside XML, so "&amp;"
                            // must be decoded before the token is cut out.
                            string url = System.Web.HttpUtility.HtmlDecode(xml.SelectSingleNode("ocs/data/url").InnerXml);
                            // The token is everything after the first "t=" in the decoded URL. For
                            // a URL ending in ?t=abc123, the index of "t=" plus 2 points at "a",
                            // giving "abc123".
                            string token = url.Substring(url.IndexOf("t=") + 2);
                            hbResponse.Data = new HBShare(shareId, url, token);
                        }
                        else
                        {
                            // With no errorType node, or one not listed below, the message is
                            // raised as a plain Exception.
                            if (errorTypeNode != null)
                            {
                                string xmlErrorType = errorTypeNode.InnerXml;
                                string xmlMsg = xml.SelectSingleNode("ocs/data/msg").InnerXml;

                                // The errorType text picks the exception type. "shareWith" maps to
                                // PasswordException because the share password is sent in that
                                // member.
                                if (xmlErrorType.Equals("path"))
                                {
                                    throw new PathException(xmlMsg);
                                }
                                else if (xmlErrorType.Equals("shareWith"))
                                {
                                    throw new PasswordException(xmlMsg);
                                }
                                else if (xmlErrorType.Equals("shareType"))
                                {
                                    throw new ShareTypeException(xmlMsg);
                                }
                                else if (xmlErrorType.Equals("expirationDate"))
                                {
                                    // ParseExpirationDateException always throws, so this branch
                                    // never continues to the return below.
                                    ParseExpirationDateException(xmlMsg);
                                }
                                else
                                {
                                    throw new Exception(xmlMsg);
                                }
                            }
                            else
                            {
                                throw new Exception(xml.SelectSingleNode("ocs/data/msg").InnerXml);
                            }
                        }
                    }
                }

                return hbResponse;
            }
            finally
            {
                // Restores the saved prefix whether the request succeeded or threw, so later calls
                // on this instance use the constructor's path again.
                BasePath = baseUrl;
            }
        }

        #endregion

        #region From 2.0.2

        /// <summary>
        /// Request body for the JSON-based create. path, shareType and shareWith (the share
        /// password) come from SharesRequest, and these members add the log type, permission value,
        /// UTC expiry text and optional download limit. Json.NET writes property names as declared,
        /// so these lowercase names are what the server receives.
        /// </summary>
        private class MultiShareRequest : SharesRequest
        {
            public string logType
            {
                get;
                set;
            }

            public int permissions
            {
                get;
                set;
            }

            public string expirationDate
            {
                get;
                set;
            }

            /// <summary>
            /// Left null when no limit is given, which serializes as JSON null.
            /// </summary>
            public int? downloadNumber
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Adds the server's maximum download count, which is copied into a MaxDownloadException
        /// when the server rejects the requested number.
        /// </summary>
        private class MultiShareResponse : BaseSharesResponse
        {
            public int? maxDownload
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Create multi-share from 2.0.2
        /// </summary>
        /// <param name="path"></param>
        /// <param name="shareType"></param>
        /// <param name="logType"></param>
        /// <param name="pass"></param>
        /// <param name="expireDate"></param>
        /// <param name="permissions"></param>
        /// <param name="downloadNumber"></param>
        /// <returns></returns>
        private HBResponse CreateMultiShareAfter2_0_2(string path, int shareType, int logType, DateTimeOffset? expireDate, string pass = null, int permissions = 1, int? downloadNumber = null)
        {
            // The body is built as an object and serialized by Json.NET, so escaping and member
            // punctuation are handled by the serializer instead of by hand.
            MultiShareRequest request = new MultiShareRequest();
            request.path = path;
            request.shareType = shareType;

            // Same mapping as the hand-built body: 0 gives "local" and 1 gives "remote". Any other
            // value leaves logType null, which is serialized as JSON null rather than omitted.
            if (logType == 0)
            {
                request.logType = "local";
            }
            else if (logType == 1)
            {
                request.logType = "remote";
            }

            request.permissions = permissions;
            request.shareWith = pass;

            if (expireDate == null)
            {
                request.expirationDate = null;
            }
            else
            {
                // Same UTC formatting as the XML-based create, e.g. 09:30 at offset +02:00 becomes
                // 07:30:00Z.
                request.expirationDate = expireDate.Value.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            }

            request.downloadNumber = downloadNumber;

            string json = JsonConvert.SerializeObject(request);

            HBResponse hbResponse = new HBResponse();
            // The endpoint is multi_shared_link under the BasePath set by the constructor, and the
            // reply is JSON.
            using (var response = syncHTTPRequest(getServerUrl("multi_shared_link"), "POST", null, Encoding.UTF8.GetBytes(json), null, "application/x-www-form-urlencoded"))
            {
                hbResponse.StatusCode = (int)response.StatusCode;

                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    // Json.NET matches JSON names to properties without regard to case, so members
                    // named result or shareId fill Result and ShareId.
                    MultiShareResponse resp = JsonConvert.DeserializeObject<MultiShareResponse>(sr.ReadToEnd());
                    if (resp.Result)
                    {
                        // ShareId arrives as a string and is parsed to int; null or non-numeric
                        // text throws.
                        int shareId = int.Parse(resp.ShareId);
                        string url = resp.Url;
                        // Extract token from url to Token
                        string token = url.Substring(url.IndexOf("t=") + 2);
                        hbResponse.Data = new HBShare(shareId, url, token);
                    }
                    else
                    {
                        string msg = resp.Msg;
                        // Maps errorType to a typed exception. expirationDate is delegated to
                        // ParseExpirationDateException, and maxDownload carries the server's
                        // limit, possibly null, in Data["maxDownload"]. globalDisable and
                        // userDisable share the default plain Exception.
                        switch (resp.ErrorType)
                        {
                            case "path":
                                throw new PathException(msg);
                            case "shareWith":
                                throw new PasswordException(msg);
                            case "shareType":
                                throw new ShareTypeException(msg);
                            case "expirationDate":
                                ParseExpirationDateException(msg);
                                // Never reached at run time because the helper always throws. The
                                // compiler cannot see that, so C# still needs the break to end the
                                // case.
                                break;
                            case "maxDownload":
                                MaxDownloadException e = new MaxDownloadException(resp.Msg);
                                e.Data.Add("maxDownload", resp.maxDownload);
                                throw e;
                            case "globalDisable":
                            case "userDisable":
                            default:
                                throw new Exception(msg);
                        }
                    }
                }
            }
            // Reached only when Result was true, so Data always holds an HBShare here.
            return hbResponse;
        }

        #endregion

        /// <summary>
        /// Create multi-share
        /// </summary>
        /// <param name="path"></param>
        /// <param name="shareType"></param>
        /// <param name="logType"></param>
        /// <param name="passwd"></param>
        /// <param name="expireDate"></param>
        /// <param name="permissions"></param>
        /// <param name="downloadNumber"></param>
        /// <returns></returns>
        public HBResponse CreateMultiShare(string path, int shareType, int logType, DateTimeOffset? expireDate, string passwd = null, int permissions = 1, int? downloadNumber = null)
        {
            // Arguments are checked before any network traffic, so invalid values throw without
            // contacting the server. Only 998 and 999 pass this check.
            if (shareType != 999 && shareType != 998)
                throw new ShareTypeException("ShareType should be 998 or 999.");

            // Only permission values 1 and 7 pass; the int is forwarded unchanged to either
            // builder.
            if (!(permissions == 1 || permissions == 7))
                throw new PermissionException("Permissions should be 1 or 7.");

            // Rejecting anything outside 0..1 means the private builders always produce a logType
            // value when called from here.
            if (logType > 1 || logType < 0)
                throw new LogTypeException("LogType should be 0 or 1.");

            // Check server version
            HBWebDAVAPI hbAPI = new HBWebDAVAPI(user, pass, server, proxy);
            // A separate HBWebDAVAPI is built from the inherited user, pass, server and proxy,
            // which are the account credentials, whereas passwd is the share's own password. Its
            // Data is cast to HBSystemInfo, so any other type there throws an
            // InvalidCastException.
            HBResponse hbResponse = hbAPI.SystemInfo();
            HBSystemInfo info = (HBSystemInfo)hbResponse.Data;
            string version = info.Version;

            // A null Version selects the XML endpoint under the OCS prefix, and downloadNumber is
            // dropped on that path. Any non-null version selects the JSON endpoint, which also
            // sends downloadNumber.
            if (version == null)
            {
                return CreateMultiShareBefore2_0_2(path, shareType, logType, expireDate, passwd, permissions);
            }
            else
            {
                return CreateMultiShareAfter2_0_2(path, shareType, logType, expireDate, passwd, permissions, downloadNumber);
            }
        }

        /// <summary>
        /// Common request members: path and shareType describe what is shared and how. shareWith
        /// carries the CreateShares argument or, for multi-shares, the share password.
        /// </summary>
        private class SharesRequest
        {
            public string path
            {
                get;
                set;
            }

            public int shareType
            {
                get;
                set;
            }

            public string shareWith
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Members common to every JSON reply. DeleteShares and SharesSetting read only Result and
        /// Msg, while the create calls also read ShareId and Url.
        /// </summary>
        private class BaseSharesResponse
        {
            public bool Result
            {
                get;
                set;
            }

            public string Msg
            {
                get;
                set;
            }

            public string ErrorType
            {
                get;
                set;
            }

            public string ShareId
            {
                get;
                set;
            }

            public string Url
            {
                get;
                set;
            }

            public string Token
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Superset used by CreateShares, GetShares and UpdateShare. Nullable members stay null
        /// when the reply omits them, and those nulls pass straight into HBShareDetail.
        /// </summary>
        private class SharesResponse : BaseSharesResponse
        {
            public string Password
            {
                get;
                set;
            }

            public string ExpirationDate
            {
                get;
                set;
            }

            public int? ExpirationMaxDays
            {
                get;
                set;
            }

            public bool? PublicUpload
            {
                get;
                set;
            }

            public int? maxDownload
            {
                get;
                set;
            }

            public int? downloadNumber
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Create shares.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="shareType"></param>
        /// <param name="shareWith"></param>
        /// <returns></returns>
        public HBResponse CreateShares(string path, int shareType, string shareWith = null)
        {
            SharesRequest sharesRequest = new SharesRequest();
            sharesRequest.path = path;
            sharesRequest.shareType = shareType;
            // Without a shareWith argument, the property keeps its default null and is serialized
            // as JSON null.
            if (shareWith != null)
            {
                sharesRequest.shareWith = shareWith;
            }

            string json = JsonConvert.SerializeObject(sharesRequest);

            HBResponse hbResponse = new HBResponse();
            using (var response = syncHTTPRequest(getServerUrl("shares", false), "POST", null, Encoding.UTF8.GetBytes(json), null, "application/x-www-form-urlencoded"))
            {
                hbResponse.StatusCode = (int)response.StatusCode;

                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    SharesResponse resp = JsonConvert.DeserializeObject<SharesResponse>(sr.ReadToEnd());
                    if (resp.Result)
                    {
                        // ShareId and ExpirationDate are optional in the reply. Each stays null
                        // when absent instead of failing the parse.
                        int? shareId = null;
                        if (resp.ShareId != null)
                        {
                            shareId = int.Parse(resp.ShareId);
                        }

                        DateTime? expireDate = null;
                        if (resp.ExpirationDate != null)
                        {
                            // Parsed with en-US rules, so numeric month and day order follows
                            // en-US regardless of the machine's culture.
                            expireDate = DateTime.Parse(resp.ExpirationDate, new CultureInfo("en-US"));
                        }

                        hbResponse.Data = new HBShareDetail(shareId, resp.Url, resp.Token, resp.Password, expireDate, resp.ExpirationMaxDays, resp.PublicUpload, resp.maxDownload, resp.downloadNumber);
                    }
                    else
                    {
                        // Only path and shareType get typed exceptions here. Any other errorType
                        // becomes a plain Exception carrying the server's message.
                        switch (resp.ErrorType)
                        {
                            case "path":
                                throw new PathException(resp.Msg);
                            case "shareType":
                                throw new ShareTypeException(resp.Msg);
                            default:
                                throw new Exception(resp.Msg);
                        }
                    }
                }
            }

            return hbResponse;
        }

        /// <summary>
        /// Get shares of an object (read online)
        /// </summary>
        /// <param name="path">Path to the object item</param>
        /// <param name="shareType">Type of shares</param>
        /// <returns>Empty HBResponse.Data if there is not shares</returns>
        /// <exception cref="System.Exception">While response with failed</exception>
        public HBResponse GetShares(string path, int shareType)
        {
            string requestType = WebRequestMethods.Http.Get;
            // The path is percent-encoded as one query value, e.g. "a b/c" becomes a%20b%2Fc.
            string queryString = "?path=" + Uri.EscapeDataString(path);
            HBResponse hbResponse = new HBResponse();


            // Only share type 3 issues a request. For any other type nothing is sent, and the
            // returned HBResponse keeps its default StatusCode and null Data.
            if (shareType == 3)
            {
                using (var response = syncHTTPRequest(getServerUrl("shared_link" + queryString), requestType))
                {
                    hbResponse.StatusCode = (int)response.StatusCode;

                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        SharesResponse resp = JsonConvert.DeserializeObject<SharesResponse>(sr.ReadToEnd());
                        // Any failure throws a plain Exception here, whatever errorType the server
                        // sent.
                        if (!resp.Result)
                        {
                            throw new Exception(resp.Msg);
                        }

                        // Same optional handling as in CreateShares: a missing id or expiry
                        // becomes null.
                        int? shareId = null;
                        if (resp.ShareId != null)
                        {
                            shareId = int.Parse(resp.ShareId);
                        }

                        DateTime? expireDate = null;
                        if (resp.ExpirationDate != null)
                        {
                            expireDate = DateTime.Parse(resp.ExpirationDate, new CultureInfo("en-US"));
                        }

                        hbResponse.Data = new HBShareDetail(shareId, resp.Url, resp.Token, resp.Password, expireDate, resp.ExpirationMaxDays, resp.PublicUpload, resp.maxDownload, resp.downloadNumber);
                    }
                }
            }

            return hbResponse;
        }

        #region UpdatePermission

        /// <summary>
        /// Call this method to update share's permission.
        /// </summary>
        /// <param name="shareItem"></param>
        /// <param name="permission"></param>
        /// <returns></returns>
        public HBResponse UpdatePermission(HBShare shareItem, int permission)
        {
            // The int is sent as its decimal text, e.g. 7 becomes "7".
            return UpdateShare(shareItem, ShareProp.Permissions, permission.ToString());
        }
        #endregion

        #region UpdatePassword

        /// <summary>
        /// Call this method to update share's password.
        /// </summary>
        /// <param name="shareItem"></param>
        /// <param name="pass"></param>
        /// <returns></returns>
        public HBResponse UpdatePassword(HBShare shareItem, string pass)
        {
            // A null pass is not rejected; UpdateShare turns it into an empty string.
            return UpdateShare(shareItem, ShareProp.Password, pass);
        }
        #endregion

        #region ExpireDate

        /// <summary>
        /// Call this method to set share's expire date. While expireDate equals to null, it stands for always use.
        /// </summary>
        /// <param name="shareItem"></param>
        /// <param name="expireDate"></param>
        /// <returns></returns>
        public HBResponse UpdateExpireDate(HBShare shareItem, DateTimeOffset? expireDate)
        {
            // Null is passed through, and UpdateShare sends it as an empty string for the
            // always-use case described above.
            if (expireDate == null)
            {
                return UpdateShare(shareItem, ShareProp.ExpireDate, null);
            }

            // UTC text in the same format the create calls use.
            return UpdateShare(shareItem, ShareProp.ExpireDate, expireDate.Value.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
        }
        #endregion

        #region MaxDownload

        /// <summary>
        /// Call this method to update share's MAX download number
        /// </summary>
        /// <param name="shareItem"></param>
        /// <param name="downloadNumber">Null stands for always use</param>
        /// <returns></returns>
        public HBResponse UpdateMaxDownload(HBShare shareItem, string downloadNumber)
        {
            // The count is passed as text unchanged; null becomes an empty string in UpdateShare.
            return UpdateShare(shareItem, ShareProp.MaxDownload, downloadNumber);
        }
        #endregion

        #region IsPublicUpload

        /// <summary>
        /// Call this method to set whether the share allows public upload.
        /// </summary>
        /// <param name="shareItem"></param>
        /// <param name="isPublicUpload"></param>
        /// <returns></returns>
        public HBResponse UpdateIsPublicUpload(HBShare shareItem, bool isPublicUpload)
        {
            // bool.ToString yields "True" or "False" with a capital first letter, and that exact
            // text is sent.
            return UpdateShare(shareItem, ShareProp.PublicUpload, isPublicUpload.ToString());
        }
        #endregion

        /// <summary>
        /// Selects which single member of UpdatePropRequest UpdateShare fills.
        /// </summary>
        private enum ShareProp
        {
            Permissions,
            Password,
            ExpireDate,
            PublicUpload,
            MaxDownload
        }

        /// <summary>
        /// All members are strings, so each can be sent as text or left null. UpdateShare fills
        /// exactly one of them, and Json.NET by default writes the others as JSON null.
        /// </summary>
        private class UpdatePropRequest
        {
            public string permissions
            {
                get;
                set;
            }

            public string password
            {
                get;
                set;
            }

            public string publicUpload
            {
                get;
                set;
            }

            public string expirationDate
            {
                get;
                set;
            }

            public string downloadNumber
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Update share by specific property
        /// </summary>
        /// <param name="shareItem">ShareItem which wants to update</param>
        /// <param name="prop">Enum ShareProp which wants to update</param>
        /// <param name="value">Value of ShareProp</param>
        /// <returns></returns>
        private HBResponse UpdateShare(HBShare shareItem, ShareProp prop, string value)
        {
            string requestType = WebRequestMethods.Http.Put;
            UpdatePropRequest updateReq = new UpdatePropRequest();

            // For password, expiry and download limit, null is replaced by "", so a cleared value
            // goes out as an empty string while the untouched members stay JSON null. Permissions
            // and publicUpload pass null through unchanged.
            switch (prop)
            {
                case ShareProp.Permissions:
                    updateReq.permissions = value;
                    break;

                case ShareProp.Password:
                    if (value == null)
                    {
                        value = "";
                    }
                    updateReq.password = value;
                    break;

                case ShareProp.PublicUpload:
                    updateReq.publicUpload = value;
                    break;

                case ShareProp.ExpireDate:
                    if (value == null)
                    {
                        value = "";
                    }
                    updateReq.expirationDate = value;
                    break;

                case ShareProp.MaxDownload:
                    if (value == null)
                    {
                        value = "";
                    }
                    updateReq.downloadNumber = value;
                    break;

                default: break;
            }

            string json = JsonConvert.SerializeObject(updateReq);

            HBResponse hbResponse = new HBResponse();
            // The share id goes into the path as shares/{Id}, and the body is sent with PUT and a
            // text/plain content type.
            using (var response = syncHTTPRequest(getServerUrl("shares/" + shareItem.Id), requestType, null, Encoding.UTF8.GetBytes(json), null, "text/plain"))
            {
                hbResponse.StatusCode = (int)response.StatusCode;

                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    SharesResponse resp = JsonConvert.DeserializeObject<SharesResponse>(sr.ReadToEnd());
                    if (!resp.Result)
                    {
                        // expirationDate and maxDownload are handled as in the multi-share create.
                        // shareid, publicUpload and the disable types fall into a plain Exception.
                        switch (resp.ErrorType)
                        {
                            case "permissions":
                                throw new PermissionException(resp.Msg);
                            case "password":
                                throw new PasswordException(resp.Msg);
                            case "expirationDate":
                                ParseExpirationDateException(resp.Msg);
                                break;
                            case "maxDownload":
                                MaxDownloadException e = new MaxDownloadException(resp.Msg);
                                e.Data.Add("maxDownload", resp.maxDownload);
                                throw e;
                            case "shareid":
                            case "publicUpload":
                            case "globalDisable":
                            case "userDisable":
                            default:
                                throw new Exception(resp.Msg);
                        }
                    }
                }
            }

            // On success the caller's own HBShare instance is returned as Data; its fields are not
            // refreshed from the reply.
            hbResponse.Data = shareItem;
            return hbResponse;
        }

        /// <summary>
        /// Delete share
        /// </summary>
        /// <param name="shareItem">Share item which want to delete</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">While reponse with result=false.</exception>
        public HBResponse DeleteShares(HBShare shareItem)
        {
            HBResponse hbResponse = new HBResponse();
            // The DELETE request carries no body. On success Data stays unset and only StatusCode
            // is filled.
            using (var response = syncHTTPRequest(getServerUrl("shares/" + shareItem.Id.ToString()), "DELETE"))
            {
                hbResponse.StatusCode = (int)response.StatusCode;
                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    BaseSharesResponse resp = JsonConvert.DeserializeObject<BaseSharesResponse>(sr.ReadToEnd());
                    if (!resp.Result)
                    {
                        throw new Exception(resp.Msg);
                    }
                }
            }
            return hbResponse;
        }

        /// <summary>
        /// Reads the share settings. The body is read once into a string and deserialized twice:
        /// first as BaseSharesResponse to check Result and Msg, then as HBShareSetting for the
        /// payload. This is done because the response stream can be consumed only once.
        /// </summary>
        public HBResponse SharesSetting()
        {
            string requestType = WebRequestMethods.Http.Get;

            HBResponse hbResponse = new HBResponse();
            using (var response = syncHTTPRequest(getServerUrl("share_setting"), requestType))
            {
                hbResponse.StatusCode = (int)response.StatusCode;

                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    string jsonString = sr.ReadToEnd();
                    BaseSharesResponse resp = JsonConvert.DeserializeObject<BaseSharesResponse>(jsonString);

                    if (resp.Result)
                    {
                        HBShareSetting setting = JsonConvert.DeserializeObject<HBShareSetting>(jsonString);
                        hbResponse.Data = setting;
                    }
                    else
                    {
                        throw new Exception(resp.Msg);
                    }
                }
            }

            return hbResponse;
        }

        /// <summary>
        /// Turns an expiration-date error message into an exception by matching the end of its
        /// text. It always throws, so control never returns to the caller.
        /// </summary>
        private void ParseExpirationDateException(string msg)
        {
            if (msg.EndsWith("Expire date is in the past"))
            {
                // A fixed message replaces the server's text, and errorCode 402 is attached in
                // Data.
                ExpireDateException e = new ExpireDateException("Can not set expire date. Expire date is in the past.");
                e.Data.Add("errorCode", 402);
                throw e;
            }
            else if (msg.EndsWith("before they where shared"))
            {
                ExpireDateException e = new ExpireDateException("Can not set expire date. INFINITY is not allowed.");
                e.Data.Add("errorCode", 401);
                // The first run of digits in the message becomes maxDays, e.g. a message whose
                // first number is 30 gives 30.
                e.Data.Add("maxDays", int.Parse(System.Text.RegularExpressions.Regex.Match(msg, @"\d+").Value));
                throw e;
            }
            else if (msg.EndsWith("after they where shared"))
            {
                // Unlike the two cases above, the server's own message is kept; errorCode 400 and
                // maxDays are added the same way.
                ExpireDateException e = new ExpireDateException(msg);
                e.Data.Add("errorCode", 400);
                e.Data.Add("maxDays", int.Parse(System.Text.RegularExpressions.Regex.Match(msg, @"\d+").Value));
                throw e;
            }
            // Any other ending becomes a plain Exception carrying the original message.
            throw new Exception(msg);
        }
    }
}
