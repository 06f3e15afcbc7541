// Stand-in for the Office core interop (Microsoft.Office.Core): MsoTriState, and the file behind a document, workbook or presentation.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0, msoTriStateMixed = -2 }

    /// <summary>
    /// A document, workbook or presentation: its text, kept in a real file once saved. A new one
    /// has FullName equal to Name (such as "Document1").
    /// </summary>
    public abstract class OfficeFile
    {
        private string text = "";

        public string FullName { get; private set; }
        public string Name { get { return Path.GetFileName(FullName); } }
        public bool Saved { get; set; } = true;
        public string Text { get { return text; } set { text = value ?? ""; Saved = false; } }

        /// <summary>
        /// Writes the file where it is; a new one, which has no path yet, throws.
        /// </summary>
        public abstract void Save();

        protected OfficeFile(string fullName)
        {
            FullName = fullName;
            if (File.Exists(fullName))
            {
                text = File.ReadAllText(fullName, Encoding.UTF8);
            }
        }

        /// <summary>
        /// Writes the text to the path, which becomes the file's FullName.
        /// </summary>
        protected void Write(string path)
        {
            File.WriteAllText(path, text);
            FullName = path;
            Saved = true;
        }

        /// <summary>
        /// A new file has no path yet: the host asks for one (SaveAs) instead.
        /// </summary>
        protected void CheckHasFile()
        {
            if (FullName == Name)
            {
                throw new IOException(Name + " has not been saved yet: save it as a file first.");
            }
        }
    }

    /// <summary>
    /// The open documents, workbooks or presentations of an application: the last one opened is
    /// the active one, and a new one is named from the prefix, such as "Document1".
    /// </summary>
    public abstract class OfficeFiles<T> where T : OfficeFile
    {
        protected readonly List<T> list = new List<T>();
        private readonly string prefix;
        private int created;

        protected OfficeFiles(string prefix) { this.prefix = prefix; }
        internal T Active { get { return list.Count > 0 ? list[list.Count - 1] : null; } }

        protected string NextName() { return prefix + ++created; }
        protected T Activate(T file) { list.Add(file); return file; }
        protected static void CheckExists(string path) { if (!File.Exists(path)) throw new FileNotFoundException(path); }
    }
}
