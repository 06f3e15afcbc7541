using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Lanverio.LibCloud;
using Lanverio.OfficeAddin;
using Lanverio.OfficeAddin.Forms;
using Lanverio.Stubs.CloudServer;
using Lanverio.Stubs.OfficeHost;
using Microsoft.Win32;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace Lanverio.Tests
{
    [CollectionDefinition(nameof(OfficeAddinTests), DisableParallelization = true)]
    [Collection(nameof(OfficeAddinTests))]
    public class OfficeAddinTests
    {
        static readonly string AddinPath = typeof(AddinModule).Assembly.Location;

        static CloudServer Server(params string[] options)
        {
            var server = LibCloudTests.StartServer(options);
            Directory.CreateDirectory(Path.Combine(server.Root, "Docs"));
            return server;
        }

        /// <summary>
        /// Starts the stand-in host as the README does and types the lines, as a person would; the welcome
        /// window comes first, then (when configure) the settings. Returns what the host printed.
        /// </summary>
        static string Host(string mode, CloudServer server, bool configure, string script)
        {
            string shared = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ArkEase Pro for Office", "user.config");
            if (configure && File.Exists(shared))
                File.Delete(shared);
            // A first start: OK keeps the defaults, which the second opening shows.
            string settings = configure ? "click 設定\nclick 確定\nclick 設定\nshow\nset serverTextBox 127.0.0.1:" + server.Port
                + "\nset protocolComboBox http\nset userTextBox alice\nset passwordTextBox secret\nclick 確定\n" : "";
            string printed = RunHost(mode + " \"" + new Uri(typeof(AddinModule).Assembly.CodeBase).LocalPath + "\"",
                "click 關閉\n" + settings + script + "\nwait 300\nquit\n");
            Assert.Contains("== ArkEase Pro for Office" + Environment.NewLine, printed);
            return printed;
        }

        /// <summary>Runs the stand-in host's command with these arguments, types the input and returns what it printed.</summary>
        internal static string RunHost(string args, string input)
        {
            // From the build folder, not the test run's shadow copies, which lack the host's other assemblies.
            string host = new Uri(typeof(DocumentHost).Assembly.CodeBase).LocalPath;
            bool mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : host, mono ? "\"" + host + "\" " + args : args)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8
            };
            using (Process process = Process.Start(start))
            {
                // Read on threads of their own: reads that last as long as the host would hold the thread pool's few threads.
                string output = "", errors = "";
                var readers = new[] { new Thread(() => output = process.StandardOutput.ReadToEnd()), new Thread(() => errors = process.StandardError.ReadToEnd()) };
                foreach (Thread reader in readers)
                {
                    reader.IsBackground = true;
                    reader.Start();
                }
                byte[] lines = new UTF8Encoding(false).GetBytes(input);
                try
                {
                    process.StandardInput.BaseStream.Write(lines, 0, lines.Length);
                    process.StandardInput.Close();
                }
                catch (IOException) { } // The host ended early: what it printed says why.
                bool ended = process.WaitForExit(120000);
                if (!ended)
                    process.Kill();
                bool read = readers.All(reader => reader.Join(30000));
                string printed = output + errors;
                Assert.True(ended && read && process.ExitCode == 0, printed);
                return printed;
            }
        }

        /// <summary>
        /// Registers and unregisters a copy of the add-in's build folder (help pages included) as its installer
        /// does, through the host; the installer's UserConfigPath file beside the copy names a user config.
        /// Register writes each host app's add-in key under the add-in's name; unregister removes them, that
        /// user config and the help pages.
        /// </summary>
        internal static void InstallAndUninstall(Type module, string name, params string[] apps)
        {
            string built = Path.GetDirectoryName(new Uri(module.Assembly.CodeBase).LocalPath);
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
            {
                string copy = dir + file.Substring(built.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            Assert.True(File.Exists(Path.Combine(dir, "Responsive_HTML5", "index.htm")));
            string config = Path.GetTempFileName();
            File.WriteAllText(Path.Combine(dir, "UserConfigPath"), config + Environment.NewLine);
            string dll = " \"" + Path.Combine(dir, Path.GetFileName(module.Assembly.Location)) + "\"";
            Func<string, string> key = app => @"Software\Microsoft\Office\" + app + @"\Addins";
            RunHost("register" + dll, "");
            foreach (string app in apps)
                using (RegistryKey added = Registry.CurrentUser.OpenSubKey(key(app) + @"\" + module.FullName))
                    Assert.Equal(name, added?.GetValue("FriendlyName"));
            RunHost("unregister" + dll, "");
            // Listed, not opened: Mono keeps an opened key after another process deletes it.
            Assert.All(apps, app => Assert.DoesNotContain(module.FullName, Registry.CurrentUser.OpenSubKey(key(app)).GetSubKeyNames(), StringComparer.OrdinalIgnoreCase));
            Assert.False(File.Exists(config));
            Assert.False(Directory.Exists(Path.Combine(dir, "Responsive_HTML5")));
        }

        static string Remote(CloudServer server, string name) => File.ReadAllText(Path.Combine(server.Root, "Docs", name));

        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(o);

        /// <summary>
        /// An add-in module joined to a host application, its settings saved for all hosts.
        /// </summary>
        static AddinModule Module(CloudServer server, object app)
        {
            var module = new AddinModule { HostApplication = app };
            var settings = Lanverio.OfficeAddin.Properties.Settings.Default;
            settings.ServerAddress = "127.0.0.1:" + server.Port;
            settings.Protocol = "http";
            settings.Username = "alice";
            settings.Password = "secret";
            module.SaveToSharedConfig();
            return module;
        }

        /// <summary>
        /// Answers each message box with its first button while the tests wait in a dialog.
        /// </summary>
        static System.Windows.Forms.Timer AnswerMessageBoxes()
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    f.Controls.OfType<Button>().First().PerformClick();
            };
            timer.Start();
            return timer;
        }

        static void Until(Func<bool> done, string what)
        {
            for (int i = 0; i < 300 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(done(), what);
        }

        [Fact]
        public void WordSavesToTheCloudAndExcelOpensItWithTheSharedSettings()
        {
            var server = Server("--version", "2.5.0", "--filter", "*.tmp");
            try
            {
                string output = Host("word", server, true, "set text first\nclick 儲存至雲端\npick /Docs/\nset textBox1 draft.tmp\nclick 確定\nclick OK\n"
                    + "click 儲存至雲端\npick /Docs/\nset textBox1 report\nclick 確定\nwait 300\nset text second\nsave");
                Assert.Contains("protocolComboBox: https" + Environment.NewLine, output);
                Assert.Contains("伺服器不允許上傳「draft.tmp.docx」", output);
                Assert.False(File.Exists(Path.Combine(server.Root, "Docs", "draft.tmp.docx")));
                Assert.Equal("second", Remote(server, "report.docx"));
                // Finalize removes the mapped copy's folder.
                string saved = Regex.Match(output, @"\[saved\] (.*)").Groups[1].Value.Trim();
                Assert.EndsWith("report.docx", saved);
                Assert.False(Directory.Exists(Path.GetDirectoryName(saved)));

                // Excel reads the settings Word saved; every save, the host's or the add-in's, uploads and leaves IsWorkbookSaved clear.
                output = Host("excel", server, false, "click 從雲端開啟\nexpand /Docs/\npick /Docs/report.docx\nclick 確定\nwait 300\n"
                    + "set text one\nsave\nset text two\nsave\nset text three\nclick 儲存至雲端\nwait 300\nset text four\nsave");
                Assert.Equal(3, Regex.Matches(output, @"\[saved\] .*report\.docx").Count);
                Assert.Equal("four", Remote(server, "report.docx"));
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void PowerPointUploadsWhatItsOwnSaveWrote()
        {
            var server = Server("--version", "2.5.0", "--filter", "*.tmp");
            File.WriteAllText(Path.Combine(server.Root, "Docs", "old.tmp"), "kept");
            try
            {
                // A file that the filter refuses is opened, but its save is cancelled before it is written.
                string output = Host("powerpoint", server, true, "set text slide 1\nclick 儲存至雲端\npick /Docs/\nset textBox1 deck\nclick 確定\nwait 300\nset text slide 2\nsave\n"
                    + "click 從雲端開啟\nexpand /Docs/\npick /Docs/old.tmp\nclick 確定\nwait 300\nset text changed\nsave\nclick OK");
                Assert.Equal("slide 2", Remote(server, "deck.pptx"));
                Assert.Contains("伺服器不允許上傳「old.tmp」", output);
                string cancelled = Regex.Match(output, @"\[cancelled\] (.*)").Groups[1].Value.Trim();
                Assert.EndsWith("old.tmp", cancelled);
                Assert.Equal("kept", Remote(server, "old.tmp"));
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void ShareLinkIsCreatedAndDeletedForASavedDocument()
        {
            var server = Server("--version", "2.5.0");
            try
            {
                DateTime day = DateTime.Today.AddDays(3);
                string output = Host("word", server, true, "click 共享連結\nclick OK\nclick 儲存至雲端\npick /Docs/\nset textBox1 shared\nclick 確定\nwait 300\n"
                    // Setting a box again waits until the dialog has finished the change and enabled it again.
                    + "click 共享連結\nset checkBox1 true\nset checkBox1 true\nshow\nset checkBox3 true\nset checkBox3 true\n"
                    // The password check refuses to leave the box, so the apply click stays undone.
                    + "click button3\nset textBox2 ab!\nclick button3\nshow\nset textBox2 abcd1234\nclick button3\n"
                    + "set checkBox2 true\nset checkBox2 true\nset dateTimePicker1 " + day.ToString("yyyy-MM-dd") + "\nwait 500\nclick 關閉");
                Assert.Contains("請先將文件儲存至雲端", output);
                Assert.Contains("textBox1: " + server.Url + "/index.php/apps/hb_api/s?t=", output);
                Assert.Contains("Button button3: 套用", output);
                var api = new HBShareAPI("alice", "secret", server.Url, null);
                var link = (HBShareDetail)api.GetShares("/Docs/shared.docx", 3).Data;
                Assert.Equal("abcd1234", link.Password);
                Assert.Equal(day.AddDays(1).AddSeconds(-1), link.ExpirationDate);

                Host("word", server, false, "click 從雲端開啟\nexpand /Docs/\npick /Docs/shared.docx\nclick 確定\nwait 300\n"
                    + "click 共享連結\nset checkBox1 false\nset checkBox1 false\nclick 關閉");
                Assert.Null(((HBShareDetail)api.GetShares("/Docs/shared.docx", 3).Data).Id);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void FileNameFilterVersionFolderLanguageAndMappingRules()
        {
            var server = Server("--version", "2.1", "--filter", "*.tmp");
            try
            {
                var module = Module(server, new Word.Application());
                string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                string local = Path.Combine(dir, "a.docx");
                File.WriteAllText(local, "text");

                // A name matching a filter anywhere, in any case, is refused and its mapping dropped.
                foreach (string name in new[] { "a.TMP", "a.tmp.docx" })
                {
                    module.FileMapping[Path.Combine(dir, name)] = "/" + name;
                    Assert.Throws<NotSupportedException>(() => module.CheckFileName(Path.Combine(dir, name)));
                    Assert.Empty(module.FileMapping);
                }
                module.CheckFileName(local);

                Assert.Throws<NotSupportedException>(() => module.CheckServerVersion(new HBSystemInfo()));
                Assert.Contains("2.1", Assert.Throws<NotSupportedException>(() => module.CheckServerVersion(new HBSystemInfo { Version = "2.0.9" })).Message);
                module.CheckServerVersion(new HBSystemInfo { Version = "2.10" });

                MethodInfo combine = typeof(AddinModule).GetMethod("CombineInFolder", BindingFlags.NonPublic | BindingFlags.Static);
                Assert.Equal(Path.Combine(dir, "b.docx"), combine.Invoke(null, new object[] { dir, "x/../b.docx" }));
                foreach (string name in new[] { "../b.docx", "", dir + "x/b.docx" })
                    Assert.IsType<ArgumentException>(Assert.Throws<TargetInvocationException>(() => combine.Invoke(null, new object[] { dir, name })).InnerException);

                OutlookAddinTests.CultureFollowsRegistry(@"Software\Lanverio\ArkEase Pro for Office", module.GetUICulture);

                // An upload keeps the mapping on OK and drops it on Ignore (the remote folder is gone).
                MethodInfo upload = typeof(AddinModule).GetMethod("UploadWithProgress", BindingFlags.NonPublic | BindingFlags.Instance);
                using (AnswerMessageBoxes())
                {
                    Assert.Equal(DialogResult.OK, upload.Invoke(module, new object[] { local, "/Docs/a.docx" }));
                    Assert.Equal("/Docs/a.docx", module.FileMapping[local]);
                    Directory.Delete(Path.Combine(server.Root, "Docs"), true);
                    Assert.Equal(DialogResult.Ignore, upload.Invoke(module, new object[] { local, "/Docs/a.docx" }));
                    Assert.Empty(module.FileMapping);
                }
            }
            finally { server.Stop(); }
        }

        static void WithShareDialog(string[] options, Action<ShareFileForm, CloudServer> check)
        {
            var server = Server(options);
            try
            {
                Module(server, new Word.Application());
                using (AnswerMessageBoxes())
                using (var form = new ShareFileForm("/report.txt"))
                {
                    form.Show();
                    check(form, server);
                }
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void ShareDialogFollowsTheServersPolicyAndVersion()
        {
            // The expiry, password and download limit that the policy requires come set and locked; before 2.5 there is no limit.
            var policy = new[] { "--password-required", "--max-expire-days", "7", "--max-download", "5" };
            foreach (string version in new[] { "2.5.0", "2.4.0" })
            {
                bool locks = version == "2.5.0";
                WithShareDialog(new[] { "--version", version }.Concat(locks ? policy : new string[0]).ToArray(), (form, _) =>
                {
                    Until(() => Field<CheckBox>(form, "checkBox1").Enabled, "loaded " + version);
                    Field<CheckBox>(form, "checkBox1").Checked = true;
                    Until(() => Field<TextBox>(form, "textBox1").Text.Length > 0 && Field<CheckBox>(form, "checkBox1").Enabled, "created " + version);
                    Assert.StartsWith("http://127.0.0.1:", Field<TextBox>(form, "textBox1").Text);
                    foreach (string name in new[] { "checkBox2", "checkBox3", "checkBox4" })
                        Assert.Equal(locks, Field<CheckBox>(form, name).Checked);
                    Assert.Equal(!locks, Field<CheckBox>(form, "checkBox2").Enabled);
                    Assert.False(Field<CheckBox>(form, "checkBox4").Enabled);
                    if (locks)
                    {
                        // A limit above the server's is refused, and the box shows the server's limit again.
                        var box = Field<TextBox>(form, "textBox3");
                        Field<Button>(form, "button4").PerformClick();
                        box.Text = "9";
                        Field<Button>(form, "button4").PerformClick();
                        Until(() => box.Text != "9", "refused");
                        Assert.Equal("5", box.Text);
                        Assert.True(box.Enabled);
                    }
                });
            }
            // Without the right to share, the dialog says so and closes.
            WithShareDialog(new[] { "--version", "2.5.0", "--global-share", "off" }, (form, _) => Until(() => form.IsDisposed, "closed"));

            // Without a policy, a refused limit or a failed password change leaves the link's limit and password on.
            WithShareDialog(new[] { "--version", "2.5.0" }, (form, server) =>
            {
                Until(() => Field<CheckBox>(form, "checkBox1").Enabled, "loaded");
                Field<CheckBox>(form, "checkBox1").Checked = true;
                Until(() => Field<CheckBox>(form, "checkBox4").Enabled, "created");
                var limit = Field<TextBox>(form, "textBox3");
                Field<CheckBox>(form, "checkBox4").Checked = true;
                Until(() => limit.Text == "999", "limited");
                Field<Button>(form, "button4").PerformClick();
                limit.Text = "0";
                Field<Button>(form, "button4").PerformClick();
                Until(() => limit.Text == "999", "refused");
                Assert.True(Field<CheckBox>(form, "checkBox4").Checked);

                Field<CheckBox>(form, "checkBox3").Checked = true;
                Until(() => Field<TextBox>(form, "textBox2").Enabled && Field<CheckBox>(form, "checkBox3").Enabled, "password");
                server.Stop();
                var status = Field<ToolStripStatusLabel>(form, "toolStripStatusLabel1");
                status.Text = "";
                Field<Button>(form, "button3").PerformClick();
                Field<TextBox>(form, "textBox2").Text = "abcd1234";
                Field<Button>(form, "button3").PerformClick();
                Until(() => status.Text == Lanverio.LibCommon.TextResource.ReadyMessage, "failed");
                Assert.True(Field<CheckBox>(form, "checkBox3").Checked);
                Assert.True(Field<TextBox>(form, "textBox2").Enabled);
            });
        }

        [Fact]
        public void HelpPageShipsAndUnregisterCleansUp()
        {
            // Unregistering deletes the user config and the help pages beside the add-in.
            InstallAndUninstall(typeof(AddinModule), "ArkEase Pro for Office", "Word", "Excel", "PowerPoint");
        }
    }
}
