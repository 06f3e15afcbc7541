// Stand-in for Outlook: one explorer window with the received mail, mail windows to write or read mail, and the add-in's buttons in both.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;
using Application = Microsoft.Office.Interop.Outlook.Application;

namespace Lanverio.Stubs.OfficeHost
{
    /// <summary>
    /// "OfficeHost outlook ADDIN.dll [--version 16.0] [files...]": the files make one received mail.
    /// Typed actions besides Script's: new, open, to TEXT, subject TEXT, body HTML, attach PATH,
    /// button CAPTION, select NAME[|NAME...] (attachments), menu CAPTION (attachment menu), send, close, quit.
    /// Each sent mail is printed.
    /// </summary>
    public static class OutlookHost
    {
        private static Application app;
        private static ADXAddinModule module;
        private static ADXOutlookAppEvents events;
        private static Explorer explorer;
        private static MailItem received;
        private static MailWindow explorerWindow;
        private static readonly List<MailWindow> mailWindows = new List<MailWindow>();

        public static int Run(string addinPath, string[] args)
        {
            mailWindows.Clear();
            app = new Application(Program.TakeVersion(ref args));
            app.ItemSend += OnItemSend;
            app.NewInspector += inspector => new MailWindow(inspector).Show();

            // The received mail exists only when files are given, and it is built from them with
            // the current user name, a fixed subject and a fixed text. Outlook's explorer shows
            // the contents of a mail folder instead.
            received = null;
            if (args.Length > 0)
            {
                received = (MailItem)app.CreateItem(OlItemType.olMailItem);
                received.To = Environment.UserName;
                received.Subject = "Files for you";
                received.HTMLBody = Html("The files are attached.");
                foreach (string file in args)
                    received.Attachments.Add(Path.GetFullPath(file), OlAttachmentType.olByValue);
            }

            explorerWindow = new MailWindow(null);
            explorer = app.Explorers.Add(app, explorerWindow.Handle);
            explorerWindow.Show(received);

            module = Program.CreateModule(addinPath);
            module.Startup(app, "Microsoft.Outlook.Explorer");
            events = module.GetContainer().Components.OfType<ADXOutlookAppEvents>().First();
            Program.Try(() => events.RaiseNewExplorer(explorer));
            explorerWindow.AddButtons();
            Program.Try(() => events.RaiseExplorerActivate(explorer));
            Program.Try(() => events.RaiseExplorerFolderSwitch(explorer));
            explorer.Selection = received == null ? new Selection() : new Selection(received);
            Program.Try(() => events.RaiseExplorerSelectionChange(explorer));

            Script.Start(explorerWindow, Command);
            System.Windows.Forms.Application.Run(explorerWindow);
            return 0;
        }

        /// <summary>A mail body in Outlook's form: the text in its own block, between the body tag's line breaks.</summary>
        private static string Html(string text)
        {
            return "<html>\r\n<head></head>\r\n<body>\r\n<div>" + text + "</div>\r\n</body>\r\n</html>";
        }

        private static MailWindow Current => mailWindows.LastOrDefault() ?? explorerWindow;

        private static bool Command(string verb, string arg)
        {
            MailWindow window = Current;
            switch (verb)
            {
                case "new": ((MailItem)app.CreateItem(OlItemType.olMailItem)).Display(); break;
                case "open": ((MailItem)explorer.Selection[1]).Display(); break;
                case "to": window.to.Text = arg; break;
                case "subject": window.subject.Text = arg; break;
                case "body": window.body.Text = Html(arg); break;
                case "attach": window.Attach(arg); break;
                case "button": window.toolbar.Controls.OfType<Button>().First(b => b.Text == arg).PerformClick(); break;
                case "select":
                    window.attachments.ClearSelected();
                    foreach (string name in arg.Split('|'))
                        window.attachments.SetSelected(window.attachments.Items.IndexOf(name), true);
                    break;
                case "menu":
                    window.menu.Show(window.attachments, Point.Empty);
                    window.menu.Items.Cast<ToolStripItem>().First(i => i.Text == arg).PerformClick();
                    window.menu.Close();
                    break;
                case "send": window.Send(); break;
                case "close": window.Close(); break;
                case "quit": explorerWindow.Close(); break;
                default: return false;
            }
            return true;
        }

        /// <summary>Outlook raises the item's own Send first, then the application's ItemSend.</summary>
        private static void OnItemSend(object item, ref bool cancel)
        {
            bool send = true;
            Program.Try(() => send = ADXOutlookItemEvents.RaiseSend(item) && events.RaiseItemSend(item));
            cancel = !send;
            if (send)
            {
                var mail = (MailItem)item;
                // In this stub a mail that goes through is only written to standard output.
                // Outlook hands it to the mail account for delivery.
                Console.WriteLine("--- sent mail ---" + Environment.NewLine + "To: " + mail.To + Environment.NewLine + "Subject: " + mail.Subject
                    + Environment.NewLine + "Attachments: " + string.Join(", ", FileNames(mail)) + Environment.NewLine + mail.HTMLBody + Environment.NewLine + "--- end ---");
            }
        }

        private static string[] FileNames(MailItem mail)
        {
            return Enumerable.Range(1, mail.Attachments.Count).Select(i => mail.Attachments[i].FileName).ToArray();
        }

        /// <summary>The explorer window (inspector null) or a mail window.</summary>
        private class MailWindow : Form
        {
            private readonly Inspector inspector;
            private MailItem mail;
            private bool closing;
            public readonly FlowLayoutPanel toolbar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            public readonly TextBox to = new TextBox { Dock = DockStyle.Top };
            public readonly TextBox subject = new TextBox { Dock = DockStyle.Top };
            public readonly TextBox body = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both };
            public readonly ListBox attachments = new ListBox { Dock = DockStyle.Bottom, Height = 80, SelectionMode = SelectionMode.MultiExtended };
            public readonly ContextMenuStrip menu = new ContextMenuStrip();

            public MailWindow(Inspector inspector)
            {
                this.inspector = inspector;
                Text = inspector == null ? "Outlook (stand-in) - Inbox" : "Mail";
                Size = new Size(640, 480);
                Controls.Add(body);
                Controls.Add(attachments);
                Controls.Add(subject);
                Controls.Add(to);
                Controls.Add(toolbar);
                attachments.ContextMenuStrip = menu;
                attachments.SelectedIndexChanged += (s, e) => Track();
                menu.Opening += (s, e) => Program.Try(() => events.RaiseAttachmentContextMenuDisplay(null, Window.AttachmentSelection));
                to.TextChanged += (s, e) => mail.To = to.Text;
                subject.TextChanged += (s, e) => mail.Subject = subject.Text;
                body.TextChanged += (s, e) => mail.HTMLBody = body.Text;
                var timer = new Timer { Interval = 300, Enabled = true };
                timer.Tick += (s, e) => ShowAttachments();
                FormClosed += (s, e) => timer.Dispose();
                LocationChanged += (s, e) => Track();
                SizeChanged += (s, e) => Track();
                Activated += (s, e) => Window.Activate();
                if (inspector != null)
                {
                    mailWindows.Add(this);
                    Show((MailItem)inspector.CurrentItem);
                    AddButtons();
                    Program.Try(() => events.RaiseInspectorActivate(inspector, explorer.CurrentFolder.Name));
                }
            }

            private AppWindow Window => (AppWindow)inspector ?? explorer;

            /// <summary>Keeps the Outlook window's bounds and attachment selection in step with this window.</summary>
            private void Track()
            {
                if (explorer == null)
                    return;
                AppWindow window = Window;
                window.AttachmentSelection = new Selection(attachments.SelectedIndices.Cast<int>().Select(i => (object)mail.Attachments[i + 1]).ToArray());
                window.Left = Left; window.Top = Top; window.Width = Width; window.Height = Height;
            }

            public void Show(MailItem item)
            {
                mail = item ?? (MailItem)app.CreateItem(OlItemType.olMailItem);
                bool compose = inspector != null && mail != received;
                to.Text = mail.To;
                subject.Text = mail.Subject;
                body.Text = mail.HTMLBody;
                to.ReadOnly = subject.ReadOnly = body.ReadOnly = !compose;
                ShowAttachments();
                if (compose)
                {
                    AddButton("Send", Send);
                    AddButton("Attach file...", () =>
                    {
                        var dialog = new OpenFileDialog { Multiselect = true };
                        if (dialog.ShowDialog() == DialogResult.OK)
                            foreach (string file in dialog.FileNames)
                                Attach(file);
                    });
                }
                if (inspector != null)
                    AddButton("Close", Close);
                else
                {
                    AddButton("New mail", () => Command("new", ""));
                    AddButton("Open", () => Command("open", ""));
                }
            }

            /// <summary>The add-in's buttons: explorer ribbon, or mail compose ribbon; the attachment menu.</summary>
            public void AddButtons()
            {
                bool compose = !to.ReadOnly;
                var tabs = module.GetContainer().Components.OfType<ADXRibbonControl>().Where(c => c is ADXRibbonTab
                    && (inspector == null ? c.Ribbons.HasFlag(ADXRibbons.msrOutlookExplorer) && ((ADXRibbonTab)c).Context == null
                        : compose && c.Ribbons.HasFlag(ADXRibbons.msrOutlookMailCompose)));
                // Only the ribbon buttons are shown, as one flat row of plain buttons, whatever
                // groups or menus hold them. Tabs with a Context are left out of the explorer.
                // Office draws every kind of ribbon control inside its tabs and groups.
                foreach (ADXRibbonButton button in tabs.SelectMany(Buttons))
                    AddButton(button.Caption, () => button.RaiseClick(Window));
                string menuName = inspector == null ? "Outlook.Explorer.ContextMenuAttachments" : "Outlook.Mail.Read.ContextMenuAttachments";
                foreach (ADXRibbonButton button in module.GetContainer().Components.OfType<ADXRibbonContextMenu>()
                    .Where(c => c.ContextMenuNames.Contains(menuName)).SelectMany(Buttons))
                    menu.Items.Add(button.Caption, null, (s, e) => Program.Try(() => button.RaiseClick(Window)));
            }

            private static IEnumerable<ADXRibbonButton> Buttons(ADXControl control)
            {
                return control.Controls.SelectMany(c => c is ADXRibbonButton ? new[] { (ADXRibbonButton)c } : Buttons(c));
            }

            private void AddButton(string text, Action click)
            {
                var button = new Button { Text = text, AutoSize = true };
                button.Click += (s, e) => Program.Try(click);
                toolbar.Controls.Add(button);
            }

            private void ShowAttachments()
            {
                string[] names = FileNames(mail);
                if (!names.SequenceEqual(attachments.Items.Cast<string>()))
                {
                    attachments.Items.Clear();
                    attachments.Items.AddRange(names);
                }
            }

            public void Attach(string file)
            {
                mail.Attachments.Add(Path.GetFullPath(file), OlAttachmentType.olByValue);
                ShowAttachments();
            }

            public void Send()
            {
                mail.Send();
                if (mail.Sent)
                {
                    closing = true;
                    Close();
                }
            }

            /// <summary>A mail window closes when the item's Close is not cancelled; the explorer quits Outlook.</summary>
            protected override void OnFormClosing(FormClosingEventArgs e)
            {
                base.OnFormClosing(e);
                if (inspector == null)
                {
                    app.Explorers.Remove(explorer);
                    Program.Try(() => events.RaiseExplorerClose(explorer));
                    Program.Try(module.Shutdown);
                    return;
                }
                bool close = true;
                if (!closing)
                    Program.Try(() => close = ADXOutlookItemEvents.RaiseClose(mail));
                if (!close)
                {
                    e.Cancel = true;
                    return;
                }
                Program.Try(() => events.RaiseInspectorClose(inspector, explorer.CurrentFolder.Name));
                if (inspector.Visible)
                    inspector.Close();
                mailWindows.Remove(this);
            }
        }
    }
}
