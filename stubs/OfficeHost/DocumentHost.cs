// Stand-in for Word, Excel and PowerPoint as add-in hosts: loads an add-in's AddinModule as they do and shows a small window with its buttons and the active document.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

namespace Lanverio.Stubs.OfficeHost
{
    /// <summary>
    /// Modes word, excel and powerpoint: OfficeHost MODE ADDIN.dll [--version 16.0] [files to open...].
    /// Below version 12 the add-in's command bars show instead of its ribbon. Besides Script's
    /// verbs, typed lines may say: new, open FILE, save, saveas FILE, quit; "set text VALUE" edits
    /// the document.
    /// </summary>
    public static class DocumentHost
    {
        public static int Run(string mode, string addinPath, string[] args)
        {
            string version = Program.TakeVersion(ref args);
            var window = new HostWindow(mode, version);
            window.Load += (s, e) => window.Connect(addinPath, args);
            window.Shown += (s, e) => Script.Start(window, window.HostCommand);
            Application.Run(window);
            return 0;
        }
    }

    internal class HostWindow : Form
    {
        private readonly string mode;
        private readonly Version version;
        private readonly object app;
        private ADXAddinModule module;
        private readonly FlowLayoutPanel ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36 };
        private readonly Label document = new Label { Name = "document", Dock = DockStyle.Top, Height = 36 };
        private readonly TextBox text = new TextBox { Name = "text", Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };
        private OfficeFile shown;
        private bool cancelled;

        public HostWindow(string mode, string version)
        {
            this.mode = mode;
            this.version = new Version(version);
            if (mode == "word") app = new Word.Application();
            else if (mode == "excel") app = new Excel.Application();
            else app = new PowerPoint.Application(version);
            New();

            Size = new Size(720, 480);
            var files = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            foreach (string verb in new[] { "new", "open", "save", "saveas", "quit" })
            {
                var button = new Button { Text = verb, AutoSize = true };
                button.Click += (s, e) => Pick(verb);
                files.Controls.Add(button);
            }
            Controls.Add(text);
            Controls.Add(document);
            Controls.Add(files);
            Controls.Add(ribbon);
            text.TextChanged += (s, e) => { if (Active != null && Active.Text != text.Text) Active.Text = text.Text; };
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) => ShowDocument();
            timer.Start();
            ShowDocument();
            FormClosed += (s, e) => Program.Try(module.Shutdown);
        }

        private OfficeFile Active
        {
            get
            {
                if (app is Word.Application w) return w.ActiveDocument;
                if (app is Excel.Application x) return x.ActiveWorkbook;
                return ((PowerPoint.Application)app).ActivePresentation;
            }
        }

        private IEnumerable<T> Components<T>()
        {
            return module.GetContainer().Components.OfType<T>();
        }

        /// <summary>
        /// Loads the add-in as the host does: creates its AddinModule, joins its application events
        /// to the host's, hands it the application (AddinInitialize, OnRibbonBeforeCreate,
        /// AddinStartupComplete), then shows its ribbon buttons (command bars before Office 2007).
        /// </summary>
        public void Connect(string addinPath, string[] files)
        {
            module = Program.CreateModule(addinPath);
            if (app is Word.Application word)
            {
                word.DocumentBeforeSave += (Word.Document doc, ref bool saveAsUI, ref bool cancel) =>
                    cancelled = cancel |= Components<ADXWordAppEvents>().Count(e => !e.RaiseDocumentBeforeSave(doc)) > 0;
            }
            else if (app is Excel.Application excel)
            {
                excel.WorkbookBeforeSave += (Excel.Workbook wb, bool saveAsUI, ref bool cancel) =>
                    cancelled = cancel |= Components<ADXExcelAppEvents>().Count(e => !e.RaiseWorkbookBeforeSave(wb)) > 0;
            }
            else
            {
                var powerPoint = (PowerPoint.Application)app;
                powerPoint.PresentationBeforeSave += (PowerPoint.Presentation pres, ref bool cancel) =>
                    cancelled = cancel |= Components<ADXPowerPointAppEvents>().Count(e => !e.RaisePresentationBeforeSave(pres)) > 0;
                powerPoint.PresentationSave += pres => Components<ADXPowerPointAppEvents>().ToList().ForEach(e => e.RaisePresentationSave(pres));
            }
            module.Startup(app, "Microsoft." + (mode == "powerpoint" ? "PowerPoint.Presentation" : mode == "word" ? "Word.Document" : "Excel.Workbook"));

            if (version.Major >= 12)
            {
                foreach (var button in Components<ADXRibbonButton>())
                    AddButton(button.Caption, () => button.RaiseClick(this));
            }
            else
            {
                var hostApp = mode == "word" ? ADXOfficeHostApp.ohaWord : mode == "excel" ? ADXOfficeHostApp.ohaExcel : ADXOfficeHostApp.ohaPowerPoint;
                var bars = Components<ADXCommandBar>().Cast<ADXControl>()
                    .Concat(Components<ADXMainMenu>().Where(m => (m.SupportedApp & hostApp) != 0).SelectMany(m => m.Controls));
                foreach (var button in bars.SelectMany(b => b.Controls).OfType<ADXCommandBarButton>())
                    AddButton(button.Caption, button.RaiseClick);
            }
            foreach (string file in files)
                Open(file);
        }

        private void AddButton(string caption, Action click)
        {
            var button = new Button { Text = caption.Replace(Environment.NewLine, " "), AutoSize = true };
            button.Click += (s, e) => Busy(() => Program.Try(click));
            ribbon.Controls.Add(button);
        }

        /// <summary>
        /// The window takes no input while the add-in or the host is at work, also between the
        /// dialogs that the work opens (a disabled window cannot close: quit is not such work).
        /// </summary>
        private void Busy(Action action)
        {
            Enabled = false;
            try { action(); }
            finally { if (!IsDisposed) Enabled = true; }
        }

        private void ShowDocument()
        {
            OfficeFile doc = Active;
            string name = doc == null ? "" : doc.Name + (doc.Saved ? "" : " *");
            Text = name + " - " + mode;
            document.Text = doc == null ? "" : name + Environment.NewLine + doc.FullName;
            if (doc != shown)
            {
                shown = doc;
                text.Text = doc == null ? "" : doc.Text;
            }
        }

        /// <summary>
        /// The host's own verbs, typed or from its buttons; false for a verb it does not know.
        /// Like the host's disabled window, they wait while a dialog is open.
        /// </summary>
        public bool HostCommand(string verb, string arg)
        {
            Action action;
            switch (verb)
            {
                case "new": action = New; break;
                case "open": action = () => Open(arg); break;
                case "save": action = () => Save(null); break;
                case "saveas": action = () => Save(arg); break;
                case "quit": action = Close; break;
                default: return false;
            }
            if (verb != "quit")
            {
                var work = action;
                action = () => Busy(work);
            }
            Func<bool> dialogOpen = () => Application.OpenForms.Cast<Form>().Any(f => f != this && f.Visible && f.Modal);
            if (!dialogOpen())
            {
                action();
                return true;
            }
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                if (dialogOpen()) return;
                timer.Dispose();
                action();
            };
            timer.Start();
            return true;
        }

        private void Pick(string verb)
        {
            string path = "";
            if (verb == "open" || verb == "saveas" || (verb == "save" && Active.FullName == Active.Name))
            {
                FileDialog dialog = verb == "open" ? (FileDialog)new OpenFileDialog() : new SaveFileDialog { FileName = Active.Name };
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                path = dialog.FileName;
                if (verb == "save") verb = "saveas";
            }
            HostCommand(verb, path);
        }

        private void New()
        {
            if (app is Word.Application w) w.Documents.Add();
            else if (app is Excel.Application x) x.Workbooks.Add();
            else ((PowerPoint.Application)app).Presentations.Add();
        }

        private void Open(string path)
        {
            try
            {
                path = Path.GetFullPath(path);
                if (app is Word.Application w) w.Documents.Open(path);
                else if (app is Excel.Application x) x.Workbooks.Open(path);
                else ((PowerPoint.Application)app).Presentations.Open(path);
                Console.WriteLine("[opened] " + path);
            }
            catch (Exception e)
            {
                Console.WriteLine("[error] open " + path + ": " + e.Message);
            }
        }

        /// <summary>
        /// The host's own save: the FileSave command, which the add-in may cancel, then the file's
        /// Save or SaveAs, which raise the before-save event (and for PowerPoint the save event
        /// after writing) and write only when no handler cancelled.
        /// </summary>
        private void Save(string path)
        {
            OfficeFile doc = Active;
            try
            {
                cancelled = version.Major >= 12 && Components<ADXRibbonCommand>().Any(c => c.IdMso == "FileSave" && !c.RaiseAction(this));
                if (!cancelled)
                {
                    if (path == null) doc.Save();
                    else if (doc is Word.Document d) d.SaveAs(Path.GetFullPath(path));
                    else if (doc is Excel.Workbook x) x.SaveAs(Path.GetFullPath(path));
                    else ((PowerPoint.Presentation)doc).SaveAs(Path.GetFullPath(path));
                }
                Console.WriteLine((cancelled ? "[cancelled] " : "[saved] ") + doc.FullName);
            }
            catch (Exception e)
            {
                Console.WriteLine("[error] save " + doc.Name + ": " + e.Message);
            }
        }
    }
}
