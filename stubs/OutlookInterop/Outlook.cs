// Stand-in for Microsoft.Office.Interop.Outlook: a small in-memory Outlook (application, explorer, inspector, mail items, attachments); only the members this product calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Lanverio.LibCommon;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0 }
    public enum OlAttachmentType { olByValue = 1 }
    public enum OlDefaultFolders { olFolderOutbox = 4, olFolderInbox = 6 }
    public enum OlBodyFormat { olFormatUnspecified = 0, olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3 }

    public delegate void ItemSendHandler(object item, ref bool cancel);

    public interface _Application
    {
        string Version { get; }
        Explorers Explorers { get; }
        object ActiveWindow();
        Explorer ActiveExplorer();
        object CreateItem(OlItemType itemType);
    }

    /// <summary>
    /// The application. The host adds the explorer, listens to ItemSend (raised by MailItem.Send)
    /// and NewInspector (raised by MailItem.Display), and activates the windows as the person does.
    /// </summary>
    public class Application : _Application
    {
        private object activeWindow;

        public Application(string version)
        {
            Version = version;
            Session = new NameSpace();
        }

        public string Version { get; }
        public Explorers Explorers { get; } = new Explorers();
        public NameSpace Session { get; }

        public event ItemSendHandler ItemSend;
        public event Action<Inspector> NewInspector;

        public object ActiveWindow()
        {
            return activeWindow ?? ActiveExplorer();
        }

        public Explorer ActiveExplorer()
        {
            // The first explorer added is returned, whatever window was activated since. Outlook
            // returns the topmost explorer on the desktop.
            return Explorers.Count > 0 ? Explorers[1] : null;
        }

        public object CreateItem(OlItemType itemType)
        {
            // itemType is ignored, and a mail item is always created. Outlook creates an item of
            // the requested type.
            return new MailItem(this);
        }

        internal void Activate(object window)
        {
            activeWindow = window is Explorer ? null : window;
        }

        internal void Closed(Inspector inspector)
        {
            if (activeWindow == inspector)
            {
                activeWindow = null;
            }
        }

        internal bool Send(MailItem item)
        {
            bool cancel = false;
            ItemSend?.Invoke(item, ref cancel);
            return !cancel;
        }

        internal void Display(Inspector inspector)
        {
            NewInspector?.Invoke(inspector);
        }
    }

    public class Explorers
    {
        private readonly List<Explorer> explorers = new List<Explorer>();

        public int Count => explorers.Count;

        public Explorer this[int index] => explorers[index - 1];

        /// <summary>
        /// Outlook's Explorers.Add takes a folder and a display mode. This stub takes the
        /// application and a host window handle instead, and always starts in the Inbox.
        /// </summary>
        public Explorer Add(Application application, IntPtr handle)
        {
            var explorer = new Explorer(application, handle);
            explorers.Add(explorer);
            return explorer;
        }

        public void Remove(Explorer explorer)
        {
            explorers.Remove(explorer);
        }
    }

    public interface _Explorer
    {
        NameSpace Session { get; }
        MAPIFolder CurrentFolder { get; }
        Selection Selection { get; }
    }

    /// <summary>What an explorer and an inspector window share: the selected attachments, the bounds, activation.</summary>
    public abstract class AppWindow
    {
        protected readonly Application application;

        protected AppWindow(Application application)
        {
            this.application = application;
        }

        public Selection AttachmentSelection { get; set; } = new Selection();
        /// <summary>
        /// These bounds are plain stored values: setting them moves or resizes nothing, unlike
        /// Outlook, where setting them repositions the window.
        /// </summary>
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public void Activate()
        {
            application.Activate(this);
        }
    }

    /// <summary>An explorer window; Handle is the host window that stands for it.</summary>
    public class Explorer : AppWindow, _Explorer, IWin32Window
    {
        internal Explorer(Application application, IntPtr handle) : base(application)
        {
            Handle = handle;
            CurrentFolder = application.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
        }

        public IntPtr Handle { get; }
        public NameSpace Session => application.Session;
        public MAPIFolder CurrentFolder { get; }
        public Selection Selection { get; set; } = new Selection();
        /// <summary>The stand-in has no inline replies.</summary>
        public object ActiveInlineResponse => null;
    }

    public interface _Inspector
    {
        object CurrentItem { get; }
    }

    public class Inspector : AppWindow, _Inspector
    {
        internal Inspector(Application application, MailItem item) : base(application)
        {
            CurrentItem = item;
        }

        public object CurrentItem { get; }
        public bool Visible { get; private set; }

        internal void Display()
        {
            Visible = true;
            application.Display(this);
            Activate();
        }

        /// <summary>Closes the window; the item gets a new inspector when asked again.</summary>
        public void Close()
        {
            // This Close takes no save mode and saves nothing. Outlook's Inspector.Close requires
            // an OlInspectorClose argument that says whether to save, discard or prompt.
            Visible = false;
            ((MailItem)CurrentItem).inspector = null;
            application.Closed(this);
        }
    }

    public interface _MailItem
    {
        string To { get; set; }
        string CC { get; set; }
        string BCC { get; set; }
        string Subject { get; set; }
        string HTMLBody { get; set; }
        OlBodyFormat BodyFormat { get; set; }
        Attachments Attachments { get; }
        Inspector GetInspector { get; }
        void Display();
        void Send();
    }

    public class MailItem : _MailItem
    {
        private readonly Application application;
        internal Inspector inspector;

        internal MailItem(Application application)
        {
            this.application = application;
        }

        public string To { get; set; } = string.Empty;
        public string CC { get; set; } = string.Empty;
        public string BCC { get; set; } = string.Empty;
        public string Subject { get; set; } = string.Empty;
        public string HTMLBody { get; set; } = "<html>\r\n<head></head>\r\n<body>\r\n</body>\r\n</html>";
        public OlBodyFormat BodyFormat { get; set; } = OlBodyFormat.olFormatHTML;
        public Attachments Attachments { get; } = new Attachments();
        public bool Sent { get; private set; }

        public Inspector GetInspector => inspector ?? (inspector = new Inspector(application, this));

        public void Display()
        {
            if (GetInspector.Visible)
            {
                inspector.Activate();
            }
            else
            {
                inspector.Display();
            }
        }

        /// <summary>Raises the application's ItemSend; unless cancelled the item is sent and its window closed.</summary>
        public void Send()
        {
            if (application.Send(this))
            {
                Sent = true;
                inspector?.Close();
            }
        }
    }

    public class Attachments
    {
        private readonly List<Attachment> attachments = new List<Attachment>();

        public int Count => attachments.Count;

        public Attachment this[int index] => attachments[index - 1];

        /// <summary>Attaches a copy of the file; a file that cannot be read gives a COMException.</summary>
        public Attachment Add(string source, OlAttachmentType type)
        {
            // The attachment type is ignored: the file's bytes are always copied into the item by
            // value.
            byte[] data;
            try
            {
                data = File.ReadAllBytes(source);
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
            var attachment = new Attachment(attachments.Count + 1, Path.GetFileName(source), data);
            attachments.Add(attachment);
            return attachment;
        }
    }

    public class Attachment
    {
        private readonly byte[] data;

        internal Attachment(int index, string fileName, byte[] data)
        {
            Index = index;
            FileName = fileName;
            this.data = data;
        }

        public int Index { get; }
        public string FileName { get; }
        public object MAPIOBJECT => new MAPIAttach(data);

        public void SaveAsFile(string path)
        {
            File.WriteAllBytes(path, data);
        }

        private class MAPIAttach : IMAPIAttach
        {
            private readonly byte[] data;

            public MAPIAttach(byte[] data)
            {
                this.data = data;
            }

            public int AttachSize => data.Length;

            public Stream OpenAttachDataBin()
            {
                return new MemoryStream(data, false);
            }
        }
    }

    /// <summary>Selected items or attachments, 1-based like Outlook's collections.</summary>
    public class Selection : IEnumerable
    {
        private readonly List<object> items;

        public Selection(params object[] items)
        {
            this.items = new List<object>(items);
        }

        public int Count => items.Count;

        public object this[int index] => items[index - 1];

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class NameSpace
    {
        private readonly Dictionary<OlDefaultFolders, MAPIFolder> folders = new Dictionary<OlDefaultFolders, MAPIFolder>
        {
            { OlDefaultFolders.olFolderInbox, new MAPIFolder("Inbox") },
            { OlDefaultFolders.olFolderOutbox, new MAPIFolder("Outbox") },
        };

        public MAPIFolder GetDefaultFolder(OlDefaultFolders folder)
        {
            return folders[folder];
        }
    }

    public class MAPIFolder
    {
        internal MAPIFolder(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public OlItemType DefaultItemType => OlItemType.olMailItem;
    }
}
