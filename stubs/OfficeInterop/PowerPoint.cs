// Stand-in for the PowerPoint interop (Microsoft.Office.Interop.PowerPoint): only the members this product and the stand-in host call.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSaveAsFileType { ppSaveAsPresentation = 1, ppSaveAsOpenXMLPresentation = 24 }

    public delegate void EApplication_PresentationBeforeSaveEventHandler(Presentation Pres, ref bool Cancel);
    public delegate void EApplication_PresentationSaveEventHandler(Presentation Pres);

    public interface _Application
    {
        Presentation ActivePresentation { get; }
        Presentations Presentations { get; }
        string Version { get; }
    }

    public class Application : _Application
    {
        public Application(string version = "16.0")
        {
            Version = version;
            Presentations = new Presentations(this);
        }

        public Presentations Presentations { get; private set; }
        public Presentation ActivePresentation { get { return Presentations.Active; } }
        public string Version { get; private set; }

        public event EApplication_PresentationBeforeSaveEventHandler PresentationBeforeSave;
        public event EApplication_PresentationSaveEventHandler PresentationSave;

        internal bool RaiseBeforeSave(Presentation pres)
        {
            bool cancel = false;
            PresentationBeforeSave?.Invoke(pres, ref cancel);
            return cancel;
        }

        internal void RaiseSave(Presentation pres) { PresentationSave?.Invoke(pres); }
    }

    public class Presentations : OfficeFiles<Presentation>
    {
        private readonly Application app;

        internal Presentations(Application app) : base("Presentation") { this.app = app; }

        public Presentation Add(MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            // WithWindow is ignored, so every presentation counts as shown in a window. PowerPoint
            // opens it without a window when msoFalse is passed.
            return Activate(new Presentation(app, NextName()));
        }

        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            CheckExists(FileName);
            // ReadOnly, Untitled and WithWindow are ignored here, whereas PowerPoint honours each
            // of them.
            return Activate(new Presentation(app, FileName));
        }
    }

    public class Presentation : OfficeFile
    {
        private readonly Application app;

        internal Presentation(Application app, string fullName) : base(fullName) { this.app = app; }

        /// <summary>
        /// Raises PresentationBeforeSave, writes unless cancelled, then raises PresentationSave.
        /// </summary>
        public override void Save()
        {
            CheckHasFile();
            if (app.RaiseBeforeSave(this)) return;
            Write(FullName);
            app.RaiseSave(this);
        }

        public void SaveAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsOpenXMLPresentation, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed)
        {
            if (app.RaiseBeforeSave(this)) return;
            // FileFormat and EmbedTrueTypeFonts are ignored, and the text is written as it is.
            // PowerPoint writes the file in the requested format.
            Write(FileName);
            app.RaiseSave(this);
        }
    }
}
