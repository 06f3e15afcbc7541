/*
 * Creates a share link on the cloud drive for one file and renders it as HTML, either as a single
 * table row or as a complete page. The constructor reads the saved server, credential, proxy and
 * link-limit settings. A CreateShareLink overload then stores the file's name, size and returned
 * share, which GetTableRow and GetHTML read, so a link must be created before any row is rendered.
 * GetHTML ends the page with a comment holding the add-in name and a SHA-256 of the page; IsLink
 * recomputes this to recognise such pages among a mail's attachments.
 */
using System;
using System.Linq;
using System.Text;

using System.IO;
using System.Web;
using System.Text.RegularExpressions;

using System.Net;

using Lanverio.LibCloud;
using Lanverio.LibCommon;

using Microsoft.Office.Interop.Outlook;

using Lanverio.OutlookAddin.Dialogs;
using Lanverio.OutlookAddin.Properties;
using System.Security.Cryptography;

namespace Lanverio.OutlookAddin
{
    class DriveShare : HBShareAPI
    {

        HBShare share;
        /// <summary>
        /// Either a local FileInfo or a drive HBFileInfo; for any other type the name and size keep
        /// their defaults.
        /// </summary>
        object file;
        String fileName;
        long fileSize;


        /// <summary>
        /// Captured once at construction, so both overloads count expiry from the day this object
        /// was created, not the day the link is made.
        /// </summary>
        DateTimeOffset now;
        String downloadPassword;
        bool isSendPassword;
        DateTimeOffset? expirationDate;
        int? maxDownload;

        /// <summary>
        /// Starts at 0.0, so the download limit is shown as unlimited until SetServerVersion parses
        /// a version of 2.5 or later.
        /// </summary>
        Version serverVersion;

        public DriveShare()
        {
            Settings s = Settings.Default;

            User = s.Username;
            Pass = s.Password;
            Server = Lanverio.LibCommon.Drive.GetServerUrl(s.ServerAddress, Settings.Default.Protocol);

            // The system default proxy applies unless a proxy is configured; a configured one is
            // addressed over http, with credentials only when proxy authentication is on.
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            if (s.IsUseProxy)
            {
                UriBuilder ub = new UriBuilder("http", s.ProxyAddress, s.ProxyPort);

                WebProxy webProxy = new WebProxy(ub.Uri);
                if (s.IsAuthProxy)
                {
                    NetworkCredential networkCredential = new NetworkCredential(s.ProxyAuthUsername, s.ProxyAuthPassword);
                    webProxy.Credentials = networkCredential;
                }
                proxy = webProxy;
            }
            Proxy = proxy;

            BasePath = @"index.php/apps/hb_api/libcloud/";

            // A fresh 8-character password is drawn per instance; it stays null when link
            // passwords are off, which the row later shows as no password.
            if (s.IsDownloadPassword)
            {
                downloadPassword = Util.GetRandomPasswordString(8);
            }
            isSendPassword = s.IsSendPassword;

            now = DateTimeOffset.Now; 
            // Expiry is the end of today in local time plus MaxExpirationDay days, e.g. 0 days
            // gives 23:59:59 today; none while expiry is unlimited.
            if (!s.IsUnlimitExpiration)
            {
                expirationDate = new DateTimeOffset(now.Year, now.Month, now.Day, 23, 59, 59, now.Offset).AddDays(s.MaxExpirationDay);
            }
            if (!s.IsUnlimitDownload)
            {
                maxDownload = s.MaxDownloadNumber;
            }

            serverVersion = new Version();
        }

        /// <summary>
        /// Keeps the previous version when the string can't be parsed, so a bad or empty version
        /// leaves the limit column on its fallback.
        /// </summary>
        public void SetServerVersion(string version)
        {
            try
            {
                serverVersion = Version.Parse(version);
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Uses the current settings rather than per-attachment choices. With link passwords on,
        /// the server gets the generated password when it is to be sent in the mail, otherwise the
        /// configured default link password; expiry and download count are left out when set to
        /// unlimited.
        /// </summary>
        public void CreateShareLink(string remoteFilePath, object fileInfo, int logType)
        {
            file = fileInfo;
            if (file is FileInfo)
            {
                FileInfo f = (FileInfo)file;
                fileName = f.Name;
                fileSize = f.Length;
            }
            else if (file is HBFileInfo)
            {
                HBFileInfo f = (HBFileInfo)file;
                fileName = f.Name;
                fileSize = f.Length;
            }
            Settings s = Settings.Default;

            String qPassword = null;
            DateTimeOffset? qExpirationDate = null;
            if (s.IsDownloadPassword)
            {
                qPassword = downloadPassword;
                if (!s.IsSendPassword)
                {
                    qPassword = s.DefaultLinkPassword;
                }
            }
            if (!s.IsUnlimitExpiration)
            {
                qExpirationDate = expirationDate;
            }

            int? qDownloadCount = null;
            if (!s.IsUnlimitDownload)
            {
                qDownloadCount = s.MaxDownloadNumber;
            }

            HBResponse response = CreateMultiShare(remoteFilePath, 999, logType, qExpirationDate, qPassword, 1, qDownloadCount);
            share = response.Data as HBShare;
        }

        /// <summary>
        /// Takes password, expiry and limit from the MetaAttachment and also writes them back into
        /// the fields, so the later table row shows the same values that were sent to the server.
        /// </summary>
        public void CreateShareLink(string remoteFilePath, object fileInfo, int logType, MetaAttachment meta)
        {
            file = fileInfo;
            if (file is FileInfo)
            {
                FileInfo f = (FileInfo)file;
                fileName = f.Name;
                fileSize = f.Length;
            }
            else if (file is HBFileInfo)
            {
                HBFileInfo f = (HBFileInfo)file;
                fileName = f.Name;
                fileSize = f.Length;
            }

            DateTimeOffset? qExpirationDate = null;
            if (meta.MaxExpirationDay != null)
            {
                double day = meta.MaxExpirationDay.Value;
                // Same end-of-day rule as the constructor: with 3 days the deadline is 23:59:59
                // three days after the creation day.
                qExpirationDate = new DateTimeOffset(now.Year, now.Month, now.Day, 23, 59, 59, now.Offset).AddDays(day);
            }

            downloadPassword = meta.Password;
            isSendPassword = meta.IsSendPassword;
            expirationDate = qExpirationDate;
            maxDownload = meta.MaxDownloadNumber;

            HBResponse response = CreateMultiShare(remoteFilePath, 999, logType, qExpirationDate, meta.Password, 1, meta.MaxDownloadNumber);
            share = response.Data as HBShare;
        }

        /// <summary>
        /// Switches the LibCommon text resources to English for this call only when the English
        /// option is set, then restores the previous culture. Its five columns match the cells of
        /// GetTableRow.
        /// </summary>
        public static String GetTableHead()
        {
            Settings setting = Settings.Default;
            System.Globalization.CultureInfo ci = Lanverio.LibCommon.TextResource.Culture;
            if (setting.IsUseEnglish)
            {
                Lanverio.LibCommon.TextResource.Culture = new System.Globalization.CultureInfo("en");
            }

            String th = String.Format("<tr><th>{0}<th>{1}<th>{2}<th>{3}<th>{4}\n",
                               Lanverio.LibCommon.TextResource.Filename, Lanverio.LibCommon.TextResource.Size, Lanverio.LibCommon.TextResource.Password,
                               Lanverio.LibCommon.TextResource.ExpirationDate, Lanverio.LibCommon.TextResource.DownloadNumber);
            Lanverio.LibCommon.TextResource.Culture = ci;
            return th;
        }

        /// <summary>
        /// The cell after the size keeps the real password in data-password and the send flag as
        /// "True" or "False" in data-send, while its visible text is the password, a later-notice
        /// text or a no-password text; the mail-send handler reads these attributes back.
        /// Unqualified TextResource here is this add-in's own resource class.
        /// </summary>
        public String GetTableRow()
        {
            Settings setting = Settings.Default;
            System.Globalization.CultureInfo ci = TextResource.Culture;
            if (setting.IsUseEnglish)
            {
                TextResource.Culture = new System.Globalization.CultureInfo("en");
            }
            
            String tr = "<tr><td><a href='{5}'>{0}</a><td>{1}<td data-password='{3}' data-send='{7}'>{2}<td>{4}<td>{6}\n";
            String date = TextResource.NoLimit;
            if (expirationDate != null)
            {
                date = expirationDate.ToString();
                // The default DateTimeOffset text ends in a six-character offset, so text ending
                // in " +08:00" becomes "... UTC+08:00".
                date = date.Insert(date.Length - 6, "UTC");
            }

            String password = string.Empty;
            String showPassword = TextResource.NoPassword;
            if (downloadPassword != null)
            {
                password = downloadPassword;
                showPassword = downloadPassword; 
                if (!isSendPassword)
                {
                    password = downloadPassword;
                    showPassword = TextResource.NoticeLater;
                }
            }

            String limit = TextResource.NoLimit;

            if (maxDownload != null)
            {
                limit = maxDownload.ToString();
            }

            // Servers older than 2.5 get "no limit" shown regardless of the stored count.
            Version sinceVersion = new Version(2, 5);
            if (serverVersion < sinceVersion)
                limit = TextResource.NoLimit;

            // File name, both passwords and the URL are HTML-encoded; the size and date text go in
            // as they are.
            String result = String.Format(tr, HttpUtility.HtmlEncode(fileName), Util.GetFileSizeString(fileSize), HttpUtility.HtmlEncode(showPassword), HttpUtility.HtmlEncode(password), date, HttpUtility.HtmlEncode(share.Url), limit, isSendPassword);
            TextResource.Culture = ci;
            return result;
        }

        public static String GetTable(String th, String tr)
        {
            String table = "<table width='100%' border='1' cellpadding='5' cellspacing='0'>\n{0}{1}</table>";
            table = String.Format(table, th, tr);
            return table;
        }

        public String GetHTML()
        {
            Settings setting = Settings.Default;
            System.Globalization.CultureInfo ci = TextResource.Culture;
            if (setting.IsUseEnglish)
            {
                TextResource.Culture = new System.Globalization.CultureInfo("en");
            }

            string html = "<!DOCTYPE html>\r\n<html>\r\n<head>\r\n<meta http-equiv='Content-Type' content='text/html;charset=utf-8'>\r\n<title>{0}</title>\r\n</head>\r\n<body>\r\n<div>{1}</div>\r\n{2}\r\n</body>\r\n</html>";

            html = String.Format(html, HttpUtility.HtmlEncode(fileName), TextResource.AttachOneMessage, GetTable(GetTableHead(), GetTableRow()));
            // The hash covers the page exactly as built, before the newline. IsLink splits at the
            // last newline and rebuilds this same trailer, so any change to the page text or to
            // the add-in name makes the check fail.
            string result = String.Format("{0}\n<!--{1}:{2}-->", html, AddinModule.CurrentInstance.AddinName, GetSHA256String(html));

            TextResource.Culture = ci;
            return result;
        }

        public static String GetSHA256String(String input)
        {
            StringBuilder sb = new StringBuilder();
            using (SHA256 hash = SHA256.Create())
            {
                byte[] data = hash.ComputeHash(Encoding.UTF8.GetBytes(input));
                for (int i = 0; i < data.Length; i++)
                {
                    sb.Append(data[i].ToString("x2"));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Only names ending in ".html" are read, and the text after the last newline must equal
        /// the trailer rebuilt from the rest. On success row receives the first line starting with
        /// "&lt;tr&gt;&lt;td&gt;", which is the data row because the header begins with
        /// "&lt;tr&gt;&lt;th&gt;"; if no such line exists, row keeps its passed value and the
        /// method still returns true.
        /// </summary>
        public static bool IsLink(Microsoft.Office.Interop.Outlook.Attachment attachment, ref string row)
        {
            if (!attachment.FileName.EndsWith(".html"))
                return false;

            string content = Util.GetAttachContent(attachment.MAPIOBJECT);
            int index = content.LastIndexOf('\n');
            if (index < 0)
                return false;
            String getHash = content.Substring(index + 1, content.Length - index - 1);
            content = content.Substring(0, index);
            String hash = string.Format("<!--{0}:{1}-->", AddinModule.CurrentInstance.AddinName, GetSHA256String(content));
            if (getHash != hash)
                return false;

            Regex regex = new Regex("<tr><td>.*");
            Group group = regex.Match(content).Groups[0];
            if (group.Success)
            {
                row = group.Value;
            }
            return true;
        }
    }
}
