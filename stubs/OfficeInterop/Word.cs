// Stand-in for the Word interop (Microsoft.Office.Interop.Word): only the members this product and the stand-in host call.
using System.IO;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat { wdFormatDocument = 0, wdFormatXMLDocument = 12 }

    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);

    public interface _Application
    {
        Application Application { get; }
        Document ActiveDocument { get; }
        Window ActiveWindow { get; }
        Documents Documents { get; }
    }

    public class Application : _Application
    {
        public Application()
        {
            Documents = new Documents(this);
        }

        Application _Application.Application { get { return this; } }
        public Documents Documents { get; private set; }
        public Document ActiveDocument { get { return Documents.Active; } }
        public Window ActiveWindow { get { return new Window(ActiveDocument); } }

        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;

        internal bool RaiseBeforeSave(Document doc, bool saveAsUI)
        {
            bool cancel = false;
            DocumentBeforeSave?.Invoke(doc, ref saveAsUI, ref cancel);
            return cancel;
        }
    }

    public class Window
    {
        private readonly Document document;
        internal Window(Document document) { this.document = document; }
        public string Caption { get { return document.Name; } }
    }

    public class Documents : OfficeFiles<Document>
    {
        private readonly Application app;

        internal Documents(Application app) : base("Document") { this.app = app; }

        public Document Add()
        {
            return Activate(new Document(app, NextName(), (int)WdSaveFormat.wdFormatXMLDocument));
        }

        public Document Open(string FileName)
        {
            CheckExists(FileName);
            // The format is chosen from the ".doc" extension alone; Word detects it from the
            // file's contents.
            bool doc = Path.GetExtension(FileName).ToLower() == ".doc";
            return Activate(new Document(app, FileName, (int)(doc ? WdSaveFormat.wdFormatDocument : WdSaveFormat.wdFormatXMLDocument)));
        }
    }

    public class Document : OfficeFile
    {
        private readonly Application app;
        private bool inBeforeSave;

        internal Document(Application app, string fullName, int saveFormat) : base(fullName)
        {
            this.app = app;
            SaveFormat = saveFormat;
        }

        public int SaveFormat { get; private set; }

        /// <summary>
        /// Raises DocumentBeforeSave (not again from inside its own handler) and writes unless cancelled.
        /// </summary>
        public override void Save()
        {
            CheckHasFile();
            if (!inBeforeSave && BeforeSave(false)) return;
            Write(FullName);
        }

        public void SaveAs(object FileName, object FileFormat = null)
        {
            if (BeforeSave(true)) return;
            // Only SaveFormat is recorded, and the text is written unchanged. Word converts the
            // document into the requested format.
            if (FileFormat != null) SaveFormat = (int)FileFormat;
            Write((string)FileName);
        }

        private bool BeforeSave(bool saveAsUI)
        {
            inBeforeSave = true;
            try { return app.RaiseBeforeSave(this, saveAsUI); }
            finally { inBeforeSave = false; }
        }
    }
}
