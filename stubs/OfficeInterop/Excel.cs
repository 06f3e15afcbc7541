// Stand-in for the Excel interop (Microsoft.Office.Interop.Excel): only the members this product and the stand-in host call.
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Workbooks.Open here picks the format from the file extension alone; Excel reads it from the
    /// file's contents.
    /// </summary>
    public enum XlFileFormat { xlOpenXMLWorkbook = 51, xlExcel8 = 56 }

    public delegate void AppEvents_WorkbookBeforeSaveEventHandler(Workbook Wb, bool SaveAsUI, ref bool Cancel);

    public interface _Application
    {
        Application Application { get; }
        Workbook ActiveWorkbook { get; }
        Workbooks Workbooks { get; }
    }

    public class Application : _Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        Application _Application.Application { get { return this; } }
        public Workbooks Workbooks { get; private set; }
        public Workbook ActiveWorkbook { get { return Workbooks.Active; } }

        public event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;

        internal bool RaiseBeforeSave(Workbook wb, bool saveAsUI)
        {
            bool cancel = false;
            WorkbookBeforeSave?.Invoke(wb, saveAsUI, ref cancel);
            return cancel;
        }
    }

    public class Workbooks : OfficeFiles<Workbook>, IEnumerable<Workbook>
    {
        private readonly Application app;

        internal Workbooks(Application app) : base("Book") { this.app = app; }

        public Workbook Add()
        {
            return Activate(new Workbook(app, NextName(), XlFileFormat.xlOpenXMLWorkbook));
        }

        public Workbook Open(string Filename)
        {
            CheckExists(Filename);
            bool xls = Path.GetExtension(Filename).ToLower() == ".xls";
            return Activate(new Workbook(app, Filename, xls ? XlFileFormat.xlExcel8 : XlFileFormat.xlOpenXMLWorkbook));
        }

        internal void Remove(Workbook wb) { list.Remove(wb); }
        public IEnumerator<Workbook> GetEnumerator() { return new List<Workbook>(list).GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Workbook : OfficeFile
    {
        private readonly Application app;

        internal Workbook(Application app, string fullName, XlFileFormat format) : base(fullName)
        {
            this.app = app;
            FileFormat = format;
        }

        public XlFileFormat FileFormat { get; private set; }

        /// <summary>
        /// Raises WorkbookBeforeSave every time, also from inside its own handler, and writes
        /// unless cancelled.
        /// </summary>
        public override void Save()
        {
            CheckHasFile();
            if (app.RaiseBeforeSave(this, false)) return;
            Write(FullName);
        }

        public void SaveAs(object Filename, object FileFormat = null)
        {
            if (app.RaiseBeforeSave(this, true)) return;
            if (FileFormat != null) this.FileFormat = (XlFileFormat)FileFormat;
            Write((string)Filename);
        }

        /// <summary>
        /// Closes without asking; unsaved changes are lost.
        /// </summary>
        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            // SaveChanges is ignored, and the workbook closes without asking. Excel, when
            // SaveChanges is omitted, asks the user about unsaved changes.
            app.Workbooks.Remove(this);
        }
    }
}
