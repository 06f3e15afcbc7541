using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using Lanverio.LibCloud;
using Lanverio.LibCommon;
using Lanverio.OutlookAddin;
using Lanverio.OutlookAddin.Forms;
using Lanverio.Stubs.CloudServer;
using Lanverio.Stubs.OfficeHost;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Xunit;
using Exception = System.Exception;
using OlApplication = Microsoft.Office.Interop.Outlook.Application;

namespace Lanverio.Tests
{
    /// <summary>
    /// Settings.Default, Console.In/Out and the registry are process-wide, so this collection must
    /// not run beside others; otherwise one test's Settings.Reset or Console.SetIn could land in
    /// the middle of another test's run.
    /// </summary>
    [CollectionDefinition(nameof(OutlookAddinTests), DisableParallelization = true)]
    [Collection(nameof(OutlookAddinTests))]
    public class OutlookAddinTests
    {
        /// <summary>
        /// Values set here persist between tests until the next Settings.Reset, so each test resets
        /// before setting what it needs.
        /// </summary>
        static Lanverio.OutlookAddin.Properties.Settings Settings => Lanverio.OutlookAddin.Properties.Settings.Default;

        /// <summary>
        /// Options pass straight to LibCloudTests.StartServer, as in Server("--readonly",
        /// "/Locked"). Docs/a.txt is written as the three bytes "old": link tests report it as "3
        /// B", and the store test checks that it survives an overwrite answered No.
        /// </summary>
        static CloudServer Server(params string[] options)
        {
            var server = LibCloudTests.StartServer(options);
            Directory.CreateDirectory(Path.Combine(server.Root, "Docs"));
            File.WriteAllText(Path.Combine(server.Root, "Docs", "a.txt"), "old");
            return server;
        }

        /// <summary>
        /// Reset first, so flags such as IsAlwaysAttach or LinkLocationIndex from an earlier test
        /// do not carry over. Then the add-in is pointed at the stub on loopback over plain http,
        /// and the welcome, ask-before-attach and notify-confirm flags are cleared.
        /// </summary>
        static void Configure(CloudServer server)
        {
            Settings.Reset();
            Settings.Username = "alice";
            Settings.Password = "secret";
            Settings.ServerAddress = "127.0.0.1:" + server.Port;
            Settings.Protocol = "http";
            Settings.IsWelcome = false;
            Settings.IsAskBeforeAttach = false;
            Settings.IsNotifyConfirm = false;
        }

        /// <summary>
        /// Each call makes its own GUID-named temp directory, so two files with the same name never
        /// collide. It returns the full path to a file of size bytes of 'x'; Local("a.txt", 5)
        /// holds "xxxxx". Local("x", 0) is also used only to get a fresh directory.
        /// </summary>
        static string Local(string name, int size)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, name), Enumerable.Repeat((byte)'x', size).ToArray());
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// Runs the stand-in Outlook with the add-in and typed lines, as a person would; returns what it printed.
        /// </summary>
        static string Host(string script, params string[] files)
        {
            var output = new StringWriter();
            // The real console streams are kept so they can be put back after the host thread
            // ends.
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            // The host reads the script line by line from standard input. The appended wait and
            // quit lines make it finish even when the script itself does not end the session.
            Console.SetIn(new StringReader(script + "\nwait 300\nquit\n"));
            Console.SetOut(output);
            // The host runs on a background thread so that a hung host cannot keep the test
            // process alive. It receives the add-in assembly's path and any files to open.
            var thread = new Thread(() => OutlookHost.Run(typeof(AddinModule).Assembly.Location, files)) { IsBackground = true };
            thread.Start();
            // Join returns false if the host has not ended within 150 seconds.
            bool ended = thread.Join(TimeSpan.FromSeconds(150));
            // The streams are restored before the assertion, so a timeout cannot leave later tests
            // writing into this StringWriter.
            Console.SetIn(stdin);
            Console.SetOut(stdout);
            // On timeout the failure message is everything the host printed, which shows how far
            // the script got.
            Assert.True(ended, output.ToString());
            return output.ToString();
        }

        /// <summary>The add-in's UI language comes from its registry key: zh-TW before zh-CN, else the system's.</summary>
        internal static void CultureFollowsRegistry(string key, Func<System.Globalization.CultureInfo> culture)
        {
            // CreateSubKey opens the key, or creates it if it is missing.
            using (var k = Registry.CurrentUser.CreateSubKey(key))
            {
                k.SetValue("zh-CN", 1);
                Assert.Equal("zh-CN", culture().Name);
                // With both values present, zh-TW wins even though zh-CN was set first.
                k.SetValue("zh-TW", 1);
                Assert.Equal("zh-TW", culture().Name);
            }
            Registry.CurrentUser.DeleteSubKeyTree(key);
            // Once the key is deleted the expected Name is the empty string, which is the
            // invariant culture's name.
            Assert.Equal("", culture().Name);
        }

        /// <summary>
        /// Returns the block the host prints for one sent mail, or "" if there is none. Because
        /// whitespace must follow the escaped subject, Sent(output, "Report") skips a mail titled
        /// "Report(2)". The lazy match stops at the first "--- end ---".
        /// </summary>
        static string Sent(string output, string subject) => Regex.Match(output, "--- sent mail ---\\s+To: .*\\s+Subject: " + Regex.Escape(subject) + "\\s+(?s:.*?)--- end ---").Value;

        // Answered dialogs stay referenced and lose their owner: Mono's finalizer of an undisposed owned form fails.
        static readonly HashSet<Form> answered = new HashSet<Form>();

        /// <summary>
        /// Answers the dialogs that the add-in opens while a test waits in one: each form named in
        /// answers gets its button with that result clicked; message boxes get their first button.
        /// </summary>
        static System.Windows.Forms.Timer Answer(Dictionary<string, DialogResult> answers, List<string> seen)
        {
            // A WinForms timer ticks through the UI thread's message loop, so it keeps firing
            // while a modal dialog's own loop is running.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The list is copied first because clicking a button closes its form and changes
                // OpenForms during the loop.
                foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    var buttons = f.Controls.OfType<Button>();
                    // A dialog that stays open across several ticks is recorded once per tick, so
                    // callers test membership rather than counts.
                    seen.Add(f.GetType().Name);
                    // HashSet.Add returns false for a form already held, so the FormClosed handler
                    // is attached once per form.
                    if (answered.Add(f))
                        f.FormClosed += (sender, closed) => f.Owner = null;
                    (answers.ContainsKey(f.GetType().Name) ? buttons.First(b => b.DialogResult == answers[f.GetType().Name]) : buttons.First()).PerformClick();
                }
            };
            // Callers dispose the returned timer through using, which stops the answering once the
            // awaited call returns.
            timer.Start();
            return timer;
        }

        /// <summary>A module joined to a stand-in Outlook as the host joins it.</summary>
        static AddinModule Module(OlApplication app)
        {
            var module = new AddinModule();
            // The same two arguments the host passes at startup; tests that never call this have
            // no module joined to the application.
            module.Startup(app, "Microsoft.Outlook.Explorer");
            return module;
        }

        /// <summary>A link file as AttachOlForm makes it, attached to a new mail.</summary>
        static Attachment LinkAttachment(MailItem mail, string remotePath, MetaAttachment meta)
        {
            var share = new DriveShare();
            // The server version is set before CreateShareLink. Length 3 matches the seeded "old"
            // file, so rows show "3 B".
            share.SetServerVersion("2.5.0");
            share.CreateShareLink(remotePath, new HBFileInfo { Name = Path.GetFileName(remotePath), Length = 3 }, 1, meta);
            // The link file sits in a fresh temp directory, named after the remote file plus
            // ".html"; "/Docs/a.txt" becomes "a.txt.html".
            string path = Path.Combine(Path.GetDirectoryName(Local("x", 0)), Path.GetFileName(remotePath) + ".html");
            File.WriteAllText(path, share.GetHTML());
            return mail.Attachments.Add(path, OlAttachmentType.olByValue);
        }

        [Fact]
        public void AttachUploadsLargeFilesAndSendGathersTheLinksAndMailsThePasswords()
        {
            var server = Server();
            try
            {
                // This test skips Configure and enters the account in the settings dialog through
                // the script. It sets AttachmentThreshold to 1, so the 10-byte file stays attached
                // and the 1 MiB file becomes a link.
                Settings.Reset();
                string small = Local("small.txt", 10), large = Local("large.bin", 1024 * 1024);
                // The first send happens while the upload is still running and is refused with a
                // notice. Closing the status window is refused too, until the script views it. The
                // second send asks for confirmation and is answered Yes.
                string output = Host("click OK\nbutton 設定\nset Username alice\nset Password secret\nset ServerAddress 127.0.0.1:" + server.Port
                    + "\nset Protocol http\nset AttachmentThreshold 1\nclick button1\n"
                    + "new\nto bob@example.com\nsubject Report\nbody Hello\nbutton 附件上傳\ntype \"" + small + "\" \"" + large + "\"\nclick Open\n"
                    + "set passwordCheckBox true\nset passwordTextBox abcd1234\nset noticeLaterCheckBox true\nclick button1\n"
                    + "send\nclick OK\nclose\nclick OK\nclick 關閉\nsend\nclick OK\nclick Yes");
                // Uploads land in an "ArkEase Pro for Outlook" folder at the server root at full
                // size.
                Assert.Equal(1024 * 1024, new FileInfo(Path.Combine(server.Root, "ArkEase Pro for Outlook", "large.bin")).Length);
                Assert.Contains("有檔案正在上傳，請等待附件狀態完成後再傳送郵件。", output);
                Assert.Contains("檢視附件狀態後才可關閉視窗。", output);
                string mail = Sent(output, "Report");
                Assert.Contains("Attachments: small.txt, large.bin.html", mail);
                // The link row's href starts with the server URL. The size reads "1 MB", and the
                // password cell states that the password is not shown.
                Assert.Matches("Hello</div>\\s*<div>1 個附件已成功上傳。</div><table .*\n<tr><th>.*\n<tr><td><a href='" + Regex.Escape(server.Url) + ".*'>large.bin</a><td>1 MB<td>連結密碼並未", mail);
                Assert.DoesNotContain("abcd1234", mail);
                // The password goes out as a separate mail with the same recipient and the subject
                // suffixed "(2)". It holds a plain file-name row and no links.
                string passwords = Sent(output, "Report(2)");
                Assert.Contains("To: bob@example.com", passwords);
                Assert.Contains("<tr><td>large.bin<td>1 MB<td>abcd1234<td>", passwords);
                Assert.DoesNotContain("href", passwords);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void AttachFromCloudLinksTheFileWhereItIsAndAlwaysAttachLinksSmallFiles()
        {
            var server = Server();
            try
            {
                Configure(server);
                // With IsAlwaysAttach set, even the 3-byte tiny.txt is uploaded and linked, which
                // a threshold alone would not cause.
                Settings.IsAlwaysAttach = true;
                // Index 1 puts the link table at the top of the body, ahead of the typed text, as
                // the next assertion checks.
                Settings.LinkLocationIndex = 1;
                string output = Host("new\nto carol@example.com\nsubject Cloud\nbody First line<br>Second line\nbutton 附件上傳\ntype " + Local("tiny.txt", 3) + "\nclick Open\nclick 關閉\n"
                    + "button 從雲端附加\nexpand /Docs/\ncheck /Docs/a.txt\nclick OK\nclick 關閉\nsend");
                Assert.Contains("Attachments: tiny.txt.html, a.txt.html", Sent(output, "Cloud"));
                // The links' table goes at the top of the body.
                Assert.Matches("<body>\\s*<div>2 個附件已成功上傳。</div><table (?s:.*)</table><div>First line<br>Second line</div>", Sent(output, "Cloud"));
                Assert.True(File.Exists(Path.Combine(server.Root, "ArkEase Pro for Outlook", "tiny.txt")));
                // A share exists on /Docs/a.txt itself, so a file picked from the cloud is linked
                // where it lives instead of being copied into the upload folder.
                Assert.NotNull(((HBShareDetail)new HBShareAPI("alice", "secret", server.Url, null).GetShares("/Docs/a.txt", 3).Data).Id);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void StoreCopiesSelectedAttachmentsAskingBeforeOverwritingAndRefusingReadOnlyFolders()
        {
            var server = Server("--readonly", "/Locked");
            Directory.CreateDirectory(Path.Combine(server.Root, "Locked"));
            try
            {
                Configure(server);
                // Tries /Locked twice (new folder, then OK), and each try shows the read-only
                // refusal. It then targets /Docs, answers No to overwriting a.txt, and finally
                // stores into a new folder renamed Reports. Only a.txt is ever selected.
                string output = Host("open\nselect a.txt\nmenu 存到雲端\npick /Locked/\nclick button4\nclick OK\nclick button1\nclick OK\n"
                    + "expand /Docs/\npick /Docs/\nclick button1\nclick No\nclick 關閉\n"
                    + "menu 存到雲端\nexpand /Docs/\npick /Docs/\nclick button4\nrename /Docs/新資料夾/ Reports\npick /Docs/Reports/\nclick button1\nclick 關閉\nclose",
                    Local("a.txt", 5), Local("b.txt", 1));
                Assert.Equal(2, Regex.Matches(output, "檔案匣助理無法使用於唯讀的資料夾。").Count);
                Assert.Contains("檔案已存在，是否要覆蓋現存的檔案?", output);
                // Answering No leaves the seeded content in place.
                Assert.Equal("old", File.ReadAllText(Path.Combine(server.Root, "Docs", "a.txt")));
                Assert.Equal("xxxxx", File.ReadAllText(Path.Combine(server.Root, "Docs", "Reports", "a.txt")));
                // b.txt was opened but never selected, so it is not copied.
                Assert.False(File.Exists(Path.Combine(server.Root, "Docs", "Reports", "b.txt")));
            }
            finally { server.Stop(); }
        }

        /// <summary>
        /// The table is inserted before the first match. At index 0 that is a quoted-reply div with
        /// border:none, or else the add-in's marker div, or else &lt;/body&gt;. Index 2 goes
        /// straight to &lt;/body&gt;, even when the body has none of those divs.
        /// </summary>
        [Theory]
        [InlineData(0, "<html><body>Hi<div><div style='border:none;'>quoted</div></div></body></html>", "Hi", "<div><div style='border:none;'>")]
        [InlineData(0, "<html><body>Hi<div id=\"#OUTLOOK-ADDIN-ATTACHMENTS\">sig</div></body></html>", "Hi", "<div id=\"#OUTLOOK-ADDIN-ATTACHMENTS\">")]
        [InlineData(0, "<html><body>Hi</body></html>", "Hi", "</body>")]
        [InlineData(2, "<html><body>Hi</body></html>", "Hi", "</body>")]
        public void SendPlacesTheLinkTableAtTheChosenPlace(int location, string body, string before, string after)
        {
            var server = Server();
            try
            {
                Configure(server);
                Settings.LinkLocationIndex = location;
                var app = new OlApplication("16.0");
                var module = Module(app);
                var mail = (MailItem)app.CreateItem(OlItemType.olMailItem);
                mail.HTMLBody = body;
                LinkAttachment(mail, "/Docs/a.txt", new MetaAttachment("a"));
                // Connecting the events class to the item and calling ProcessSend drives the send
                // path without any host script.
                var events = new OutlookItemEventsClass1(module);
                events.ConnectTo(mail, true);
                events.ProcessSend(new ADXCancelEventArgs());
                Assert.Matches(Regex.Escape(before) + "<div>1 個附件已成功上傳。</div><table [^\n]*\n<tr><th>[^\n]*\n<tr><td><a href=[^\n]*</table>" + Regex.Escape(after), mail.HTMLBody);

                // A plain-text mail goes out as it is.
                mail.HTMLBody = body;
                // With a plain-text format, ProcessSend leaves HTMLBody exactly as it was set.
                mail.BodyFormat = OlBodyFormat.olFormatPlain;
                events.ProcessSend(new ADXCancelEventArgs());
                Assert.Equal(body, mail.HTMLBody);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void PasswordMailGoesOutOnlyForHiddenPasswordsAndOnlyWhenAnsweredYes()
        {
            var server = Server();
            try
            {
                Configure(server);
                // With confirmation on, every case shows SendDialog before any password prompt.
                Settings.IsNotifyConfirm = true;
                var app = new OlApplication("16.0");
                var sent = new List<MailItem>();
                // Collects the mails the add-in itself sends, so each case can count its password
                // mails.
                app.ItemSend += (object item, ref bool cancel) => sent.Add((MailItem)item);
                var module = Module(app);
                var events = new OutlookItemEventsClass1(module);
                var seen = new List<string>();
                // password, shown in the mail, answer: the password mail goes out only for a hidden password answered Yes.
                foreach (var c in new[] { Tuple.Create("pw12", false, DialogResult.Yes, 1), Tuple.Create("pw12", false, DialogResult.No, 0),
                    Tuple.Create("pw12", true, DialogResult.Yes, 0), Tuple.Create((string)null, false, DialogResult.Yes, 0) })
                {
                    var mail = (MailItem)app.CreateItem(OlItemType.olMailItem);
                    mail.To = "'Bob' <bob@example.com>";
                    mail.Subject = "S";
                    LinkAttachment(mail, "/Docs/a.txt", new MetaAttachment("a") { Password = c.Item1, IsSendPassword = c.Item2 });
                    events.ConnectTo(mail, true);
                    // The lists are cleared per case so counts and dialog names come only from
                    // this send.
                    sent.Clear();
                    seen.Clear();
                    using (Answer(new Dictionary<string, DialogResult> { { "SendPasswordDialog", c.Item3 } }, seen))
                        events.ProcessSend(new ADXCancelEventArgs());
                    Assert.Equal(c.Item4, sent.Count);
                    Assert.Contains("SendDialog", seen);
                    if (c.Item4 == 1)
                    {
                        Assert.Equal("S(2)", sent[0].Subject);
                        Assert.Equal("Bob <bob@example.com>", sent[0].To);
                        Assert.Contains("<td>a.txt<td>3 B<td>pw12<td>", sent[0].HTMLBody);
                    }
                }

                // A mail whose recipients are all in CC and BCC sends them the password mail.
                var copied = (MailItem)app.CreateItem(OlItemType.olMailItem);
                copied.CC = "'Carol' <carol@example.com>";
                copied.BCC = "dave@example.com";
                LinkAttachment(copied, "/Docs/a.txt", new MetaAttachment("a") { Password = "pw12", IsSendPassword = false });
                events.ConnectTo(copied, true);
                sent.Clear();
                using (Answer(new Dictionary<string, DialogResult> { { "SendPasswordDialog", DialogResult.Yes } }, seen))
                    events.ProcessSend(new ADXCancelEventArgs());
                Assert.Equal("Carol <carol@example.com>", Assert.Single(sent).CC);
                Assert.Equal("dave@example.com", sent[0].BCC);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void LinkFileIsReadBackOnlyWhenUnchangedAndShowsEnglishTextsWhenAsked()
        {
            var server = Server();
            try
            {
                Configure(server);
                Settings.IsUseEnglish = true;
                var app = new OlApplication("16.0");
                Module(app);
                var mail = (MailItem)app.CreateItem(OlItemType.olMailItem);
                Attachment link = LinkAttachment(mail, "/Docs/a.txt", new MetaAttachment("a") { Password = "pw12", IsSendPassword = false, MaxDownloadNumber = 4 });
                string row = "";
                // IsLink fills row through ref with the table row for the link it recognizes.
                Assert.True(DriveShare.IsLink(link, ref row));
                // Row cells hold name with href, size, a password cell with data attributes,
                // "Unlimited" expiry and the download limit 4.
                Assert.Matches("^<tr><td><a href='.*'>a.txt</a><td>3 B<td data-password='pw12' data-send='False'>The link password is not shown.*<td>\"Unlimited\"<td>4$", row);
                Assert.Contains("<th>File Name<th>Size<th>Password<th>Expiration Date<th>Download Limit", Util.GetAttachContent(link.MAPIOBJECT));

                string changed = Path.Combine(Path.GetDirectoryName(Local("x", 0)), "a.txt.html");
                // A copy with one character changed in its content is not accepted as a link.
                File.WriteAllText(changed, Util.GetAttachContent(link.MAPIOBJECT).Replace("pw12", "pw13"));
                row = "";
                Assert.False(DriveShare.IsLink(mail.Attachments.Add(changed, OlAttachmentType.olByValue), ref row));
                // The uppercase-extension copy still holds the edited content; row stays "" across
                // both refusals.
                File.Move(changed, changed.Replace(".html", ".HTML"));
                Assert.False(DriveShare.IsLink(mail.Attachments.Add(changed.Replace(".html", ".HTML"), OlAttachmentType.olByValue), ref row));
                Assert.Equal("", row);

                // A link made from the settings alone: no expiry while it is unlimited, and the password shown as set.
                Settings.IsDownloadPassword = true;
                var share = new DriveShare();
                share.CreateShareLink("/Docs/a.txt", new HBFileInfo { Name = "a.txt", Length = 3 }, 1);
                Assert.Matches("<td data-password='(\\w{8})' data-send='True'>\\1<td>\"Unlimited\"<td>", share.GetTableRow());
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void FolderBrowserRefusesBadNamesAndReadOnlyFoldersAndNumbersNewFolders()
        {
            var server = Server("--readonly", "/Locked");
            Directory.CreateDirectory(Path.Combine(server.Root, "Locked"));
            Directory.CreateDirectory(Path.Combine(server.Root, "Docs", "Old"));
            try
            {
                Configure(server);
                Module(new OlApplication("16.0"));
                using (var form = new FolderBrowserForm())
                using (Answer(new Dictionary<string, DialogResult>(), new List<string>()))
                {
                    form.Show();
                    var tree = (DriveTreeView)form.Controls.Find("treeView1", true)[0];
                    var newFolder = (Button)form.Controls.Find("button4", true)[0];
                    // The edit is typed into the tree's label TextBox and committed with
                    // EndEdit(false), as a user would do it.
                    Action<TreeNode, string> rename = (node, label) =>
                    {
                        tree.SelectedNode = node;
                        node.BeginEdit();
                        tree.Controls.OfType<TextBox>().First().Text = label;
                        node.EndEdit(false);
                    };
                    tree.Nodes.Find("/Docs/", true)[0].Expand();
                    TreeNode old = tree.Nodes.Find("/Docs/Old/", true)[0];
                    foreach (string label in new[] { "a:b", "  ", new string('名', 74), "a.TXT", "old" })
                    {
                        rename(old, label);
                        Assert.Equal("/Docs/Old/", old.Name);
                    }
                    rename(old, new string('名', 73));
                    Assert.True(Directory.Exists(Path.Combine(server.Root, "Docs", new string('名', 73))));

                    // Neither the root node nor the read-only /Locked node enters edit mode.
                    foreach (TreeNode node in new[] { tree.Nodes[0], tree.Nodes.Find("/Locked/", true)[0] })
                    {
                        tree.SelectedNode = node;
                        node.BeginEdit();
                        Assert.False(node.IsEditing);
                    }
                    // With /Locked still selected, new folder creates nothing there.
                    newFolder.PerformClick();
                    Assert.Empty(Directory.GetDirectories(Path.Combine(server.Root, "Locked")));

                    // Two new folders under /Docs; the second gets the suffix " (2)".
                    for (int i = 0; i < 2; i++)
                    {
                        tree.SelectedNode = tree.Nodes.Find("/Docs/", true)[0];
                        newFolder.PerformClick();
                    }
                    Assert.True(Directory.Exists(Path.Combine(server.Root, "Docs", "新資料夾 (2)")));
                }

                // With no folder listed (the server is gone), OK warns and the dialog stays open.
                server.Stop();
                var seen = new List<string>();
                using (Answer(new Dictionary<string, DialogResult>(), seen))
                using (var form = new FolderBrowserForm())
                {
                    form.Show();
                    // Cleared after Show so that only dialogs raised by the OK click are checked.
                    seen.Clear();
                    ((Button)form.Controls.Find("button1", true)[0]).PerformClick();
                    // DialogResult stays None, which keeps the dialog open after the warning.
                    Assert.Equal(DialogResult.None, form.DialogResult);
                    Assert.Contains("MessageBoxForm", seen);
                }
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void AccountCultureAndUnregisterRules()
        {
            Settings.Reset();
            var module = Module(new OlApplication("16.0"));
            // CheckAccountSettings is private, so it is reached by reflection, which wraps any
            // exception in TargetInvocationException.
            var check = typeof(AddinModule).GetMethod("CheckAccountSettings", BindingFlags.NonPublic | BindingFlags.Instance);
            // Username and password are set, but the server address keeps its reset value, and the
            // check refuses with the ConfigureFirst text.
            Settings.Username = "alice";
            Settings.Password = "secret";
            var refusal = Assert.Throws<TargetInvocationException>(() => check.Invoke(module, null)).InnerException;
            Assert.IsType<NotSupportedException>(refusal);
            Assert.Equal(Lanverio.LibCommon.TextResource.ConfigureFirst, refusal.Message);

            CultureFollowsRegistry(@"Software\Lanverio\ArkEase Pro for Outlook", module.GetUICulture);

            // Unregistering removes the host's add-in key, the user config named by UserConfigPath and the help pages.
            OfficeAddinTests.InstallAndUninstall(typeof(AddinModule), "ArkEase Pro for Outlook", "Outlook");
        }
    }
}
