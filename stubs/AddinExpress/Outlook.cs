// Stand-in for Add-in Express (AddinExpress.MSO, AddinExpress.OL): Outlook application and item events, form regions; only the members this product calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AddinExpress.MSO;

namespace AddinExpress.MSO
{
    public delegate void ADXOlExplorer_EventHandler(object sender, object explorer);
    public delegate void ADXOlInspector_EventHandler(object sender, object inspector, string folderName);
    public delegate void ADXOlItemSend_EventHandler(object sender, ADXOlItemSendEventArgs e);
    public delegate void ADXOlContextMenu_EventHandler(object sender, object commandBar, object target);

    public class ADXOlItemSendEventArgs : ADXCancelEventArgs
    {
        public ADXOlItemSendEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }

    /// <summary>Outlook's application events; the host raises each through its Raise… method.</summary>
    public class ADXOutlookAppEvents : Component
    {
        public ADXOutlookAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXOlItemSend_EventHandler ItemSend;
        public event ADXOlInspector_EventHandler InspectorActivate;
        public event ADXOlInspector_EventHandler InspectorClose;
        public event ADXOlExplorer_EventHandler NewExplorer;
        public event ADXOlExplorer_EventHandler ExplorerActivate;
        public event ADXOlExplorer_EventHandler ExplorerFolderSwitch;
        public event ADXOlExplorer_EventHandler ExplorerClose;
        public event ADXOlExplorer_EventHandler ExplorerSelectionChange;
        public event ADXOlContextMenu_EventHandler AttachmentContextMenuDisplay;

        /// <summary>Returns false when a handler cancelled the send.</summary>
        public bool RaiseItemSend(object item)
        {
            var e = new ADXOlItemSendEventArgs(item);
            ItemSend?.Invoke(this, e);
            return !e.Cancel;
        }

        public void RaiseInspectorActivate(object inspector, string folderName) => InspectorActivate?.Invoke(this, inspector, folderName);
        public void RaiseInspectorClose(object inspector, string folderName) => InspectorClose?.Invoke(this, inspector, folderName);
        public void RaiseNewExplorer(object explorer) => NewExplorer?.Invoke(this, explorer);
        public void RaiseExplorerActivate(object explorer) => ExplorerActivate?.Invoke(this, explorer);
        public void RaiseExplorerFolderSwitch(object explorer) => ExplorerFolderSwitch?.Invoke(this, explorer);
        public void RaiseExplorerClose(object explorer) => ExplorerClose?.Invoke(this, explorer);
        public void RaiseExplorerSelectionChange(object explorer) => ExplorerSelectionChange?.Invoke(this, explorer);
        public void RaiseAttachmentContextMenuDisplay(object commandBar, object target) => AttachmentContextMenuDisplay?.Invoke(this, commandBar, target);
    }

    /// <summary>
    /// The events of one Outlook item. ConnectTo links the object to an item; the host raises the
    /// item's events on every connected object through the static Raise… methods.
    /// </summary>
    public abstract class ADXOutlookItemEvents : IDisposable
    {
        private static readonly List<ADXOutlookItemEvents> connected = new List<ADXOutlookItemEvents>();

        protected ADXOutlookItemEvents(ADXAddinModule module)
        {
        }

        public object ItemObj { get; private set; }

        /// <summary>
        /// Nothing is subscribed here, and eventClassReleasesComObject is ignored: the object only
        /// joins the static list that Raise scans. In Add-in Express, ConnectTo hooks the item's
        /// own events, and a true flag makes the class release the item's COM object when it
        /// disconnects. Only RaiseSend and RaiseClose exist in this stub, so the other Process
        /// methods are never called.
        /// </summary>
        public void ConnectTo(object item, bool eventClassReleasesComObject)
        {
            RemoveConnection();
            ItemObj = item;
            connected.Add(this);
        }

        public void RemoveConnection()
        {
            ItemObj = null;
            connected.Remove(this);
        }

        public void Dispose()
        {
            RemoveConnection();
        }

        /// <summary>Returns false when a handler cancelled the send.</summary>
        public static bool RaiseSend(object item) => Raise(item, (c, e) => c.ProcessSend(e));

        /// <summary>Returns false when a handler cancelled the close.</summary>
        public static bool RaiseClose(object item) => Raise(item, (c, e) => c.ProcessClose(e));

        private static bool Raise(object item, Action<ADXOutlookItemEvents, ADXCancelEventArgs> process)
        {
            var e = new ADXCancelEventArgs();
            foreach (var c in connected.ToArray())
            {
                if (c.ItemObj == item)
                {
                    process(c, e);
                }
            }
            return !e.Cancel;
        }

        public abstract void ProcessAttachmentAdd(object attachment);
        public abstract void ProcessAttachmentRead(object attachment);
        public abstract void ProcessBeforeAttachmentSave(object attachment, ADXCancelEventArgs e);
        public abstract void ProcessBeforeCheckNames(ADXCancelEventArgs e);
        public abstract void ProcessClose(ADXCancelEventArgs e);
        public abstract void ProcessCustomAction(object action, object response, ADXCancelEventArgs e);
        public abstract void ProcessCustomPropertyChange(string name);
        public abstract void ProcessForward(object forward, ADXCancelEventArgs e);
        public abstract void ProcessOpen(ADXCancelEventArgs e);
        public abstract void ProcessPropertyChange(string name);
        public abstract void ProcessRead();
        public abstract void ProcessReply(object response, ADXCancelEventArgs e);
        public abstract void ProcessReplyAll(object response, ADXCancelEventArgs e);
        public abstract void ProcessSend(ADXCancelEventArgs e);
        public abstract void ProcessWrite(ADXCancelEventArgs e);
        public abstract void ProcessBeforeDelete(object item, ADXCancelEventArgs e);
        public abstract void ProcessAttachmentRemove(object attachment);
        public abstract void ProcessBeforeAttachmentAdd(object attachment, ADXCancelEventArgs e);
        public abstract void ProcessBeforeAttachmentPreview(object attachment, ADXCancelEventArgs e);
        public abstract void ProcessBeforeAttachmentRead(object attachment, ADXCancelEventArgs e);
        public abstract void ProcessBeforeAttachmentWriteToTempFile(object attachment, ADXCancelEventArgs e);
        public abstract void ProcessUnload();
        public abstract void ProcessBeforeAutoSave(ADXCancelEventArgs e);
        public abstract void ProcessBeforeRead();
        public abstract void ProcessAfterWrite();
    }

    /// <summary>The item events of one Outlook folder; the host raises none of them.</summary>
    public abstract class ADXOutlookItemsEvents : IDisposable
    {
        protected ADXOutlookItemsEvents(ADXAddinModule module)
        {
        }

        /// <summary>
        /// This body subscribes to nothing, unlike Add-in Express, where ConnectTo hooks the
        /// folder's item events so that ItemAdd, ItemChange and ItemRemove get called.
        /// </summary>
        public void ConnectTo(object folder, bool eventClassReleasesComObject)
        {
        }

        public void RemoveConnection()
        {
        }

        public void Dispose()
        {
            RemoveConnection();
        }

        public abstract void ItemAdd(object item, object sourceFolder);
        public abstract void ItemChange(object item, object sourceFolder);
        public abstract void ItemRemove(object sourceFolder);
        public abstract void BeforeFolderMove(object moveTo, object sourceFolder, ADXCancelEventArgs e);
        public abstract void BeforeItemMove(object item, object moveTo, object sourceFolder, ADXCancelEventArgs e);
    }
}

namespace AddinExpress.OL
{
    [Flags]
    public enum ADXOlInspectorItemTypes { olMail = 1 }

    public enum ADXOlInspectorLayout { TopSubpane }

    public enum ADXOlSplitterBehavior { None }

    /// <summary>A form region; shown as its own window beside the inspector it belongs to.</summary>
    public class ADXOlForm : Form
    {
        public object InspectorObj { get; internal set; }
    }

    public class ADXOlFormsManager : Component
    {
        public ADXOlFormsManager(IContainer container)
        {
            container.Add(this);
        }

        public List<ADXOlFormsCollectionItem> Items { get; } = new List<ADXOlFormsCollectionItem>();

        public void SetOwner(ADXAddinModule module)
        {
            foreach (var item in Items)
            {
                item.Owner = module;
            }
        }
    }

    public class ADXOlFormsCollectionItem : Component
    {
        private readonly List<ADXOlForm> forms = new List<ADXOlForm>();

        public ADXOlFormsCollectionItem(IContainer container)
        {
            container.Add(this);
        }

        internal ADXAddinModule Owner { get; set; }
        public bool AlwaysShowHeader { get; set; }
        public string FormClassName { get; set; }
        public ADXOlInspectorItemTypes InspectorItemTypes { get; set; }
        public ADXOlInspectorLayout InspectorLayout { get; set; }
        public bool IsHiddenStateAllowed { get; set; }
        public bool IsMinimizedStateAllowed { get; set; }
        public ADXOlSplitterBehavior Splitter { get; set; }

        /// <summary>Creates the FormClassName form for this inspector (once) and shows it.</summary>
        public void ApplyTo(object inspector)
        {
            if (GetForm(inspector) != null)
            {
                return;
            }
            // InspectorItemTypes, InspectorLayout, Splitter, AlwaysShowHeader and the hidden and
            // minimized flags are stored but never read, so any inspector gets the form. In Add-in
            // Express, a form is shown only for the item types given and is embedded in the
            // inspector at the region the layout names.
            var form = (ADXOlForm)Activator.CreateInstance(Owner.GetType().Assembly.GetType(FormClassName, true));
            form.InspectorObj = inspector;
            form.FormClosed += (s, e) => forms.Remove(form);
            forms.Add(form);
            form.Show();
        }

        /// <summary>The form shown for this inspector, or null once it is closed.</summary>
        public ADXOlForm GetForm(object inspector)
        {
            return forms.Find(f => f.InspectorObj == inspector && !f.IsDisposed);
        }
    }
}
