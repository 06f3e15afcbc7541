/*
 * Tests the shared helpers: the text box validators, drive address resolution against a local test
 * server, the folder tree control, localized texts and images, attachment reading, the trace log,
 * and size formatting. Tests that use a server start it with LibCloudTests.StartServer and stop it
 * in a finally block, so it also stops when an assertion fails.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Lanverio.LibCloud;
using Lanverio.LibCommon;
using Xunit;

namespace Lanverio.Tests
{
    public class LibCommonTests
    {
        /// <summary>
        /// Runs a Validating handler on a new TextBox that holds the text and reports whether the
        /// handler set Cancel, meaning it refused the input.
        /// </summary>
        static bool Refused(CancelEventHandler check, string text)
        {
            var e = new CancelEventArgs();
            check(new TextBox { Text = text }, e);
            return e.Cancel;
        }

        [Fact]
        public void ValidationChecksAndTheirEdgeCases()
        {
            CancelEventHandler integer = Validation.uintTextBox_Validating;
            // Surrounding spaces and "-0" pass. 2147483648, one above int.MaxValue, fails, so the
            // accepted range ends at int.MaxValue.
            Assert.False(Refused(integer, " 12 "));
            Assert.False(Refused(integer, "-0"));
            Assert.True(Refused(integer, "-1"));
            Assert.True(Refused(integer, "2147483648"));
            Assert.True(Refused(integer, "1a"));

            CancelEventHandler folder = Validation.folderNameTextBox_Validating;
            // An empty folder name passes. Each character in the next list fails on its own,
            // including a newline.
            Assert.False(Refused(folder, ""));
            Assert.False(Refused(folder, "Plans 2024"));
            foreach (string bad in new[] { "a\\b", "a/b", "<", ">", "a:b", "\"", "|", "?", "*", "a\nb" })
                Assert.True(Refused(folder, bad), bad);

            CancelEventHandler password = Validation.passwordTextBox_Validating;
            // A hyphen fails. Lengths 3 and 12 fail while 4 passes, so the accepted length lies
            // between them.
            Assert.True(Refused(password, "ab-12345"));
            Assert.True(Refused(password, "abc"));
            Assert.False(Refused(password, "abcd"));
            Assert.True(Refused(password, "abcdefghij12"));
            // A generated 8-character password has the requested length and passes the same
            // password check.
            string generated = Util.GetRandomPasswordString(8);
            Assert.Equal(8, generated.Length);
            Assert.False(Refused(password, generated));
        }

        [Fact]
        public void DriveBuiltFromSettingsReachesTheServer()
        {
            var server = LibCloudTests.StartServer("--version", "2.5.0");
            try
            {
                string host = "127.0.0.1:" + server.Port;
                foreach (var drive in new[] { new Drive("alice", "secret", host, "http"), new Drive("alice", "secret", "$http://" + host, "https") })
                {
                    Assert.Equal(server.Url, drive.Server);
                    Assert.Contains(((System.Collections.Generic.List<HBFileInfo>)drive.List("/").Data), f => f.FullPath == "/report.txt");
                }
                var shares = new Drive2("alice", "secret", host, "http");
                // Drive2 creates a share link for the server's file, and the reply has to carry a
                // URL.
                Assert.NotNull(((HBShareDetail)shares.CreateShares("/report.txt", 3).Data).Url);

                // The server answers on http only: CheckScheme turns https into http.
                var https = new Drive("alice", "secret", host, "https");
                https.CheckScheme();
                Assert.Equal(server.Url, https.Server);
            }
            finally { server.Stop(); }

            // A plain host takes the scheme argument, and a "$"-prefixed address keeps its own
            // scheme. A port above 65535 is dropped from the URL.
            Assert.Equal("https://cloud.test", Drive.GetServerUrl("cloud.test", "https"));
            Assert.Equal("http://cloud.test", Drive.GetServerUrl("$http://cloud.test", "https"));
            Assert.Equal("https://cloud.test:0", Drive.GetServerUrl("cloud.test:port", "https"));
            Assert.Equal("https://cloud.test", Drive.GetServerUrl("cloud.test:70000", "https"));
        }

        [Fact]
        public void DriveTreeViewListsFoldersAndReportsCheckedFiles()
        {
            var server = LibCloudTests.StartServer();
            Directory.CreateDirectory(Path.Combine(server.Root, "Docs"));
            File.WriteAllText(Path.Combine(server.Root, "Docs", "a.txt"), "a");
            string status = null;
            int changes = 0;
            // The status delegate keeps the last text the tree reported, so the test can check for
            // the ready message or an error.
            var tree = new DriveTreeView { AddinName = "Cloud", CheckBoxes = true, StatusLabelTextDel = text => status = text };
            var form = new Form();
            form.Controls.Add(tree);
            try
            {
                form.Show();
                // The drive factory is set after the form is shown. Each list or refresh builds
                // its Drive through it, which is how later steps swap in a wrong password.
                tree.GetDriveInstance = () => new Drive("alice", "secret", "127.0.0.1:" + server.Port, "http");
                tree.CheckedFileNamesChanged += (s, e) => changes++;
                tree.ListRootDir();
                TreeNode root = tree.Nodes[0];
                Assert.Equal(new[] { "/", "Cloud" }, new[] { root.Name, root.Text });
                // Child nodes are keyed by full server path, and folder keys end in "/".
                Assert.Equal(new[] { "/Docs/", "/report.txt" }, root.Nodes.Cast<TreeNode>().Select(n => n.Name).OrderBy(n => n));
                Assert.Equal(TextResource.ReadyMessage, status);

                TreeNode docs = root.Nodes["/Docs/"];
                // Expanding the folder fills its children. Only a.txt is there at this point.
                docs.Expand();
                TreeNode file = docs.Nodes["/Docs/a.txt"];
                Assert.Single(docs.Nodes);
                file.Checked = true;
                // Checking a folder is undone. Only the file counts as checked, and the change
                // event fires once, for the file.
                docs.Checked = true;
                Assert.False(docs.Checked);
                Assert.Equal("/Docs/a.txt", tree.CheckedFileNames.Single().FullPath);
                Assert.Equal(1, changes);

                // b.txt is added on the server before the refresh. The refresh clears the checks,
                // lists both files, and selects the same file node again by its name.
                File.WriteAllText(Path.Combine(server.Root, "Docs", "b.txt"), "b");
                tree.SelectedNode = file;
                tree.RefreshRootDir();
                Assert.Empty(tree.CheckedFileNames);
                Assert.Equal(2, tree.Nodes.Find("/Docs/", true)[0].Nodes.Count);
                Assert.Equal("/Docs/a.txt", tree.SelectedNode.Name);

                // With folders only, the root keeps just "/Docs/".
                tree.ShowFolderOnly = true;
                tree.ListRootDir();
                Assert.Equal("/Docs/", tree.Nodes[0].Nodes.Cast<TreeNode>().Single().Name);

                // With bad credentials, listing leaves the tree empty and shows a status other
                // than ready.
                tree.GetDriveInstance = () => new Drive("alice", "wrong", "127.0.0.1:" + server.Port, "http");
                tree.ListRootDir();
                Assert.Empty(tree.Nodes);
                Assert.NotEqual(TextResource.ReadyMessage, status);
            }
            finally
            {
                form.Dispose();
                server.Stop();
            }
        }

        /// <summary>
        /// An in-memory attachment whose data stream and size both come from the byte array.
        /// </summary>
        class Attachment : IMAPIAttach
        {
            public byte[] Data;
            public Stream OpenAttachDataBin() => new MemoryStream(Data);
            public int AttachSize => Data.Length;
        }

        [Fact]
        public void TextsImagesAttachmentsAndTraceLog()
        {
            Assert.Equal("檔案名稱", TextResource.Filename);
            // After the switch to the English culture, Filename is translated but OK keeps the
            // default text.
            TextResource.Culture = new CultureInfo("en");
            try
            {
                Assert.Equal("File Name", TextResource.Filename);
                Assert.Equal("確定", TextResource.OK);
            }
            finally { TextResource.Culture = null; }
            Assert.Equal(16, ImageResource.help_16x16.Width);
            Assert.Equal(64, ImageResource.setting_64x64.Height);

            // Multi-byte characters, a newline and an HTML comment all come back unchanged.
            var attachment = new Attachment { Data = Encoding.UTF8.GetBytes("<tr><td>檔案\n<!--x-->") };
            Assert.Equal("<tr><td>檔案\n<!--x-->", Util.GetAttachContent(attachment));
            Assert.Equal(attachment.Data.Length, Util.GetAttachSizeMAPI(attachment));

            // A unique temporary path keeps runs from sharing a log.
            string log = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");
            new AddinTraceListener(log).WriteLine("traced line");
            // The listener is never disposed, so the log is opened with ReadWrite sharing so it
            // can be read while the listener may still hold it.
            using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                Assert.Contains("traced line", reader.ReadToEnd());
        }

        [Fact]
        public void FileSizesAndIntegerKeys()
        {
            Assert.Equal("0 B", Util.GetFileSizeString(0));
            Assert.Equal("1023 B", Util.GetFileSizeString(1023));
            // 1536 is 1.5 × 1024, shown as KB. string.Format applies the current culture's decimal
            // separator, as the method does.
            Assert.Equal(string.Format("{0} KB", 1.5), Util.GetFileSizeString(1536));
            Assert.Equal("1 MB", Util.GetFileSizeString(1 << 20));
            // 2^50 bytes prints as 1024 TB, so TB is the largest unit.
            Assert.Equal("1024 TB", Util.GetFileSizeString(1L << 50));

            // Digits and backspace pass through with Handled left false.
            foreach (char key in "0123456789\b")
            {
                var e = new KeyPressEventArgs(key);
                Handler.integerTextBox_KeyPress(null, e);
                Assert.False(e.Handled);
            }
            // Letters, minus, dot and a digit from another script are all swallowed.
            foreach (char key in "a-.٣")
            {
                var e = new KeyPressEventArgs(key);
                Handler.integerTextBox_KeyPress(null, e);
                Assert.True(e.Handled);
            }
        }
    }
}
