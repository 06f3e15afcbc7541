/*
 * Plain data carriers and exception types shared by the cloud API classes. An HBResponse pairs an
 * HTTP status with a Data object, whose real type depends on the call. For example, HBWebDAVAPI
 * puts a List<HBFileInfo>, an HBFileInfo or an HBSystemInfo there, and callers must cast it. The
 * exception classes carry only a message, so callers can tell failures apart by type.
 * HBWebDAVAPI.Check throws PathException and PermissionException, and Drive.Exists catches
 * PathException.
 */
using System;
using System.Collections.Generic;

namespace Lanverio.LibCloud
{
    /// <summary>
    /// HTTP status of a call and what it returned.
    /// </summary>
    public class HBResponse
    {
        /// <summary>
        /// The HTTP status cast to int, for example 201 after a successful upload.
        /// </summary>
        public int StatusCode { get; set; }
        /// <summary>
        /// Left null by calls that return nothing, such as CreateDir, Move and Delete, whose
        /// response holds only StatusCode.
        /// </summary>
        public object Data { get; set; }
    }

    public class HBShare
    {
        /// <summary>
        /// Nullable, so a share can exist before the server gives it an id.
        /// </summary>
        public int? Id { get; set; }
        public string Url { get; set; }
        public string Token { get; set; }

        public HBShare(int? id, string url, string token)
        {
            Id = id;
            Url = url;
            Token = token;
        }
    }

    /// <summary>
    /// Adds the link's password, expiry, upload flag and download counts to the base share. Every
    /// field is nullable, so absent values stay null.
    /// </summary>
    public class HBShareDetail : HBShare
    {
        public string Password { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public int? ExpirationMaxDays { get; set; }
        public bool? PublicUpload { get; set; }
        public int? maxDownload { get; set; }
        public int? downloadNumber { get; set; }

        public HBShareDetail(int? id, string url, string token, string password, DateTime? expirationDate, int? expirationMaxDays, bool? publicUpload, int? maxDownload, int? downloadNumber)
            : base(id, url, token)
        {
            Password = password;
            ExpirationDate = expirationDate;
            ExpirationMaxDays = expirationMaxDays;
            PublicUpload = publicUpload;
            // The this. prefix is needed here because the lower-case properties share their names
            // with the parameters.
            this.maxDownload = maxDownload;
            this.downloadNumber = downloadNumber;
        }
    }

    /// <summary>
    /// The server's share policy, read from the share_setting answer.
    /// </summary>
    public class HBShareSetting
    {
        public int? ExpirationMaxDays { get; set; }
        public bool PasswordRequired { get; set; }
        public int? maxDownload { get; set; }
        public bool GlobalSharable { get; set; }
        public bool UserSharable { get; set; }
    }

    public class HBSystemInfo
    {
        /// <summary>
        /// Null for a server before 2.0.2.
        /// </summary>
        public string Version { get; set; }
        public List<string> FilenameFilter { get; set; }
    }

    public class HBFileInfo
    {
        public string Name { get; set; }
        /// <summary>
        /// For a folder this is oc:size; for a file it is getcontentlength. It is 0 when the server
        /// sends neither.
        /// </summary>
        public long Length { get; set; }
        /// <summary>
        /// Path from the cloud's root, starting with "/"; a folder's ends with "/".
        /// </summary>
        public string FullPath { get; set; }
        /// <summary>
        /// DateTime.MinValue when the server sends no getlastmodified.
        /// </summary>
        public DateTime LastModified { get; set; }
        /// <summary>
        /// An empty string when the server sends no oc:permissions.
        /// </summary>
        public string OcPermissions { get; set; }
        public bool IsDirectory { get; set; }
    }

    /// <summary>
    /// Each exception type only carries its message forward to Exception.
    /// </summary>
    public class PathException : Exception { public PathException(string message) : base(message) { } }
    public class PasswordException : Exception { public PasswordException(string message) : base(message) { } }
    public class ShareTypeException : Exception { public ShareTypeException(string message) : base(message) { } }
    public class PermissionException : Exception { public PermissionException(string message) : base(message) { } }
    public class LogTypeException : Exception { public LogTypeException(string message) : base(message) { } }
    public class ExpireDateException : Exception { public ExpireDateException(string message) : base(message) { } }
    public class MaxDownloadException : Exception { public MaxDownloadException(string message) : base(message) { } }
}
