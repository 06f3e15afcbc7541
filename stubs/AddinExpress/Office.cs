// Stand-in for Add-in Express (AddinExpress.MSO): Word, Excel and PowerPoint application events; only the members this product calls.
using System.ComponentModel;

namespace AddinExpress.MSO
{
    public delegate void ADXHostBeforeSave_EventHandler(object sender, ADXHostBeforeSaveEventArgs e);
    public delegate void ADXHostBeforeAction_EventHandler(object sender, ADXHostBeforeActionEventArgs e);
    public delegate void ADXHostActiveObject_EventHandler(object sender, object hostObj);

    public class ADXHostBeforeActionEventArgs : ADXCancelEventArgs
    {
        public ADXHostBeforeActionEventArgs(object hostObject)
        {
            HostObject = hostObject;
        }

        public object HostObject { get; }
    }

    public class ADXHostBeforeSaveEventArgs : ADXHostBeforeActionEventArgs
    {
        public ADXHostBeforeSaveEventArgs(object hostObject) : base(hostObject)
        {
        }
    }

    /// <summary>Word's application events; the host raises them through the Raise… method.</summary>
    public class ADXWordAppEvents : Component
    {
        public ADXWordAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXHostBeforeSave_EventHandler DocumentBeforeSave;

        /// <summary>Returns false when a handler cancelled the save.</summary>
        public bool RaiseDocumentBeforeSave(object document)
        {
            var e = new ADXHostBeforeSaveEventArgs(document);
            DocumentBeforeSave?.Invoke(this, e);
            return !e.Cancel;
        }
    }

    /// <summary>Excel's application events; the host raises them through the Raise… method.</summary>
    public class ADXExcelAppEvents : Component
    {
        public ADXExcelAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXHostBeforeSave_EventHandler WorkbookBeforeSave;

        /// <summary>Returns false when a handler cancelled the save.</summary>
        public bool RaiseWorkbookBeforeSave(object workbook)
        {
            var e = new ADXHostBeforeSaveEventArgs(workbook);
            WorkbookBeforeSave?.Invoke(this, e);
            return !e.Cancel;
        }
    }

    /// <summary>PowerPoint's application events; the host raises them through the Raise… methods.</summary>
    public class ADXPowerPointAppEvents : Component
    {
        public ADXPowerPointAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXHostBeforeAction_EventHandler PresentationBeforeSave;
        public event ADXHostActiveObject_EventHandler PresentationSave;

        /// <summary>Returns false when a handler cancelled the save.</summary>
        public bool RaisePresentationBeforeSave(object presentation)
        {
            var e = new ADXHostBeforeActionEventArgs(presentation);
            PresentationBeforeSave?.Invoke(this, e);
            return !e.Cancel;
        }

        public void RaisePresentationSave(object presentation) => PresentationSave?.Invoke(this, presentation);
    }
}
