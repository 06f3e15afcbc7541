/*
 * Tests the LibCloud share and WebDAV clients against a real CloudServer. Each test starts the
 * server with StartServer, which gives it a new temporary root holding report.txt and the user
 * alice, then adds the test's own flags. Most tests loop twice, once with --version 2.5.0 and once
 * with no version, so both server routes are exercised and must behave the same way. Every server
 * is stopped in a finally block, so a failed assertion does not leave it running.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Lanverio.LibCloud;
using Lanverio.Stubs.CloudServer;
using Xunit;

namespace Lanverio.Tests
{
    public class LibCloudTests
    {
        internal static CloudServer StartServer(params string[] options)
        {
            // Guid format "N" gives 32 hex digits with no hyphens, so each server gets its own
            // root and no test sees another test's files.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "report.txt"), "quarterly report");
            // The caller's options are appended after the fixed arguments, so a test only lists
            // the flags it needs.
            return CloudServer.Start(new[] { "--port", "0", "--root", root, "--user", "alice:secret" }.Concat(options).ToArray());
        }

        /// <summary>
        /// These credentials must match the --user alice:secret passed to every server above.
        /// </summary>
        static HBShareAPI Shares(CloudServer server) => new HBShareAPI("alice", "secret", server.Url, null);

        [Fact]
        public void MailAttachmentLinkTakesTheRouteOfTheServerVersion()
        {
            // The same share call must produce a link ending in "t=" plus the token on both
            // routes: first with version 2.5.0, then with no version flag.
            foreach (var options in new[] { new[] { "--version", "2.5.0" }, new string[0] })
            {
                var server = StartServer(options);
                try
                {
                    var share = (HBShare)Shares(server).CreateMultiShare("/report.txt", 999, 0, DateTimeOffset.Now.AddDays(2), "abcd1234", 1, 5).Data;
                    Assert.NotNull(share.Id);
                    Assert.EndsWith("t=" + share.Token, share.Url);
                }
                finally { server.Stop(); }
            }
        }

        [Fact]
        public void PublicLinkIsCreatedReadChangedAndDeleted()
        {
            var server = StartServer("--version", "2.5.0");
            try
            {
                var api = Shares(server);
                var created = (HBShareDetail)api.CreateShares("/report.txt", 3).Data;
                var link = (HBShareDetail)api.GetShares("/report.txt", 3).Data;
                Assert.Equal(created.Id, link.Id);
                Assert.Equal(created.Url, link.Url);

                // The expiry is noon four days ahead. It is read back as a UTC instant with a
                // one-second tolerance, so only the moment must survive the round trip, not its
                // offset or sub-second part.
                DateTimeOffset expiry = new DateTimeOffset(DateTime.Today.AddDays(4).AddHours(12));
                api.UpdatePermission(link, 7);
                api.UpdatePassword(link, "pass5678");
                api.UpdateExpireDate(link, expiry);
                // The download limit is sent as the string "9" and read back as the integer 9.
                api.UpdateMaxDownload(link, "9");
                api.UpdateIsPublicUpload(link, true);
                link = (HBShareDetail)api.GetShares("/report.txt", 3).Data;
                Assert.Equal("pass5678", link.Password);
                Assert.Equal(expiry.UtcDateTime, link.ExpirationDate.Value.ToUniversalTime(), TimeSpan.FromSeconds(1));
                Assert.Equal(9, link.downloadNumber);
                Assert.True(link.PublicUpload);

                // Passing null clears the password and the expiry. The password may come back as
                // null or as empty, so both are accepted.
                api.UpdatePassword(link, null);
                api.UpdateExpireDate(link, null);
                link = (HBShareDetail)api.GetShares("/report.txt", 3).Data;
                Assert.True(string.IsNullOrEmpty(link.Password));
                Assert.Null(link.ExpirationDate);

                api.DeleteShares(link);
                // Once the link is deleted, GetShares still returns a detail object, but its Id is
                // null.
                Assert.Null(((HBShareDetail)api.GetShares("/report.txt", 3).Data).Id);
                // xUnit's Assert.Throws matches the exact type, so a second delete must throw a
                // plain Exception, not a subclass.
                Assert.Throws<Exception>(() => api.DeleteShares(link));
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void SharePolicyIsRead()
        {
            // Each flag maps to one field of HBShareSetting. Turning sharing off for alice makes
            // UserSharable false, while GlobalSharable stays true.
            var server = StartServer("--max-expire-days", "7", "--password-required", "--max-download", "20", "--user-share-off", "alice");
            try
            {
                var setting = (HBShareSetting)Shares(server).SharesSetting().Data;
                Assert.Equal(7, setting.ExpirationMaxDays);
                Assert.True(setting.PasswordRequired);
                Assert.Equal(20, setting.maxDownload);
                Assert.True(setting.GlobalSharable);
                Assert.False(setting.UserSharable);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void WebDavFilesAndFolders()
        {
            var server = StartServer("--version", "2.5.0", "--filter", "*.tmp");
            try
            {
                var dav = new HBWebDAVAPI("alice", "secret", server.Url, null);
                var info = (HBSystemInfo)dav.SystemInfo().Data;
                Assert.Equal("2.5.0", info.Version);
                // The --filter pattern passed at start-up is reported back in the system info's
                // FilenameFilter list.
                Assert.Equal(new List<string> { "*.tmp" }, info.FilenameFilter);

                dav.CreateDir("New folder");
                string local = Path.GetTempFileName();
                File.WriteAllText(local, "draft text");
                long reported = 0;
                // The callback keeps the last total it receives. "draft text" is 10 characters, so
                // the expected total is 10 bytes.
                dav.Upload(local, "/New folder/draft.txt", (done, total) => reported = total);
                Assert.Equal(10, reported);

                // Listing a folder path with a trailing slash returns only its children: the
                // single uploaded file, not the folder itself.
                var children = (List<HBFileInfo>)dav.List("/New folder/").Data;
                var draft = Assert.Single(children);
                Assert.Equal("/New folder/draft.txt", draft.FullPath);
                Assert.Equal(10, draft.Length);
                Assert.False(draft.IsDirectory);

                dav.Move("/New folder", "/Renamed");
                // The lookup is given "Renamed" with no leading slash, yet the folder comes back
                // as "/Renamed/" with both slashes.
                var folder = (HBFileInfo)dav.GetFolderInfo("Renamed").Data;
                Assert.Equal("/Renamed/", folder.FullPath);
                Assert.True(folder.IsDirectory);
                Assert.Contains("CK", folder.OcPermissions);

                string copy = Path.GetTempFileName();
                dav.Download("/Renamed/draft.txt", copy);
                Assert.Equal("draft text", File.ReadAllText(copy));

                dav.Delete("/Renamed");
                // The folder still holds draft.txt, so this check shows that deleting a folder
                // removes its contents too. It is checked on the server's disk.
                Assert.False(Directory.Exists(Path.Combine(server.Root, "Renamed")));
                Assert.Throws<PathException>(() => dav.GetFolderInfo("/Renamed"));
                // After the delete, a missing folder gives a PathException, both when read and
                // when uploaded into.
                Assert.Throws<PathException>(() => dav.Upload(local, "/Missing/draft.txt"));
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void BadArgumentsAreRefusedBeforeAnyRequest()
        {
            // Nothing listens here, so a request would fail with a WebException.
            var api = new HBShareAPI("alice", "secret", "http://127.0.0.1:1", null);
            // Each call changes one argument from the accepted form used elsewhere (999, 0, …).
            // Getting these exact types, rather than a WebException, shows the checks run before
            // any request is sent.
            Assert.Throws<ShareTypeException>(() => api.CreateMultiShare("/a", 3, 0, null));
            Assert.Throws<PermissionException>(() => api.CreateMultiShare("/a", 999, 0, null, null, 3));
            Assert.Throws<LogTypeException>(() => api.CreateMultiShare("/a", 999, 2, null));
        }

        [Fact]
        public void ServerRefusalsBecomeTheirExceptions()
        {
            foreach (var options in new[] { new[] { "--version", "2.5.0" }, new string[0] })
            {
                var server = StartServer(options.Concat(new[] { "--password-required" }).ToArray());
                try
                {
                    var api = Shares(server);
                    // With a password required, a missing path is still reported as a
                    // PathException even though a password is given. A missing password gives a
                    // PasswordException, on both routes.
                    Assert.Throws<PathException>(() => api.CreateMultiShare("/missing.txt", 999, 0, null, "abcd1234"));
                    Assert.Throws<PasswordException>(() => api.CreateMultiShare("/report.txt", 999, 0, null));
                }
                finally { server.Stop(); }
            }

            var limited = StartServer("--version", "2.5.0", "--max-download", "5", "--password-required");
            try
            {
                var api = Shares(limited);
                // The refusal carries the server's limit in Data["maxDownload"]. A limit equal to
                // it, 5, is accepted just below.
                var e = Assert.Throws<MaxDownloadException>(() => api.CreateMultiShare("/report.txt", 999, 1, null, "abcd1234", 1, 50));
                Assert.Equal(5, e.Data["maxDownload"]);

                var link = (HBShare)api.CreateMultiShare("/report.txt", 999, 1, null, "abcd1234", 1, 5).Data;
                // Updates meet the same policy as creation: clearing a required password and
                // raising the limit from 5 to 6 are both refused.
                Assert.Throws<PasswordException>(() => api.UpdatePassword(link, null));
                Assert.Throws<MaxDownloadException>(() => api.UpdateMaxDownload(link, "6"));
            }
            finally { limited.Stop(); }

            foreach (var options in new[] { new[] { "--version", "2.5.0" }, new string[0] })
            {
                var closed = StartServer(options.Concat(new[] { "--global-share", "off" }).ToArray());
                try
                {
                    // With global sharing off, creation must fail with a plain Exception of
                    // exactly that type on both routes.
                    Assert.Throws<Exception>(() => Shares(closed).CreateMultiShare("/report.txt", 999, 0, null));
                }
                finally { closed.Stop(); }
            }
        }

        [Fact]
        public void ExpiryRefusalsCarryTheirCodeAndMaxDays()
        {
            foreach (var options in new[] { new[] { "--version", "2.5.0" }, new string[0] })
            {
                var server = StartServer(options.Concat(new[] { "--max-expire-days", "7" }).ToArray());
                try
                {
                    var api = Shares(server);
                    // With a maximum of seven days, each kind of bad expiry gives its own
                    // errorCode: a past date gives 402, no date gives 401 and thirty days ahead
                    // gives 400. The two too-far or missing cases also carry maxDays 7.
                    var past = Assert.Throws<ExpireDateException>(() => api.CreateMultiShare("/report.txt", 999, 0, DateTimeOffset.Now.AddDays(-2)));
                    Assert.Equal(402, past.Data["errorCode"]);
                    var none = Assert.Throws<ExpireDateException>(() => api.CreateMultiShare("/report.txt", 999, 0, null));
                    Assert.Equal(401, none.Data["errorCode"]);
                    Assert.Equal(7, none.Data["maxDays"]);
                    var far = Assert.Throws<ExpireDateException>(() => api.CreateMultiShare("/report.txt", 999, 0, DateTimeOffset.Now.AddDays(30)));
                    Assert.Equal(400, far.Data["errorCode"]);
                    Assert.Equal(7, far.Data["maxDays"]);

                    // Under a culture with another calendar the dates still go out in the server's form.
                    CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                    // th-TH uses the Thai Buddhist calendar by default, which counts years 543
                    // ahead of the Gregorian one. These dates, two and three days ahead, lie
                    // within the seven-day limit, so they are only accepted if they go out in the
                    // server's form and not in the culture's.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
                    try
                    {
                        var link = (HBShare)api.CreateMultiShare("/report.txt", 999, 0, DateTimeOffset.Now.AddDays(2)).Data;
                        api.UpdateExpireDate(link, DateTimeOffset.Now.AddDays(3));
                    }
                    finally { Thread.CurrentThread.CurrentCulture = culture; }
                }
                finally { server.Stop(); }
            }
        }
    }
}
