/*
 * Adds an Outlook add-in module that puts buttons on ribbon tabs, legacy command bars and
 * attachment context menus. Their clicks attach files picked in FileBrowserForm, upload or attach
 * local files chosen by size, save selected attachments through FolderBrowserForm and StoreForm,
 * open settings, or open local help. Ribbon handlers forward to the command-bar handlers. Those
 * handlers fetch the active Outlook item, check account settings, show modal forms centred on the
 * active Outlook window, and pass the chosen files to an AttachOlForm region in the mail
 * inspector. Outlook application events keep two event-wrapper objects connected to the current
 * mail item and mail folder. Attachment indexes recorded when an attachment menu opens are the
 * state the store command reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Lanverio.OutlookAddin.Dialogs;
using Lanverio.OutlookAddin.Forms;
using Application = System.Windows.Forms.Application;
using Exception = System.Exception;

namespace Lanverio.OutlookAddin
{
    [
    Guid("0D0EECC0-DAB3-4952-89E9-ECE5086BA228"),
    ProgId("Lanverio.OutlookAddin.AddinModule")
    ]
    public partial class AddinModule : ADXAddinModule
    {
        public static string BEFORE_SIGNATURE_MARK = "<div id=\"#OUTLOOK-ADDIN-ATTACHMENTS\">";
        /// <summary>
        /// Message id sent by ShowWelcomeWindow and matched in AddinModule_OnSendMessage.
        /// </summary>
        public static int WELCOME_MESSAGE = 1025;

        /// <summary>
        /// Created in AddinModule_AddinStartupComplete. It is connected to one mail item at a time
        /// by ConnectToSelectedItem and InspectorActivate, and disconnected on send, inspector
        /// close and shutdown. Handlers that run before startup completes see null.
        /// </summary>
        private OutlookItemEventsClass1 outlookItemEvents1;

        /// <summary>
        /// Created at startup completion and reconnected to the explorer's current folder on each
        /// folder switch, but only when that folder's default item type is mail.
        /// </summary>
        private OutlookItemsEventsClass1 outlookItemsEvents1;

        /// <summary>
        /// Owns the designer-created components. It is created lazily by GetContainer or by
        /// InitializeComponent, and disposed in Dispose.
        /// </summary>
        private IContainer components;

        private ADXRibbonTab adxRibbonTab1;

        private ADXRibbonGroup adxRibbonGroup1;

        private ADXRibbonButton adxRibbonButton1;

        private ADXRibbonButton adxRibbonButton2;

        private ADXRibbonTab adxRibbonTab2;

        private ADXRibbonGroup adxRibbonGroup2;

        private ADXRibbonButton adxRibbonButton3;

        private ADXRibbonButton adxRibbonButton4;

        private ADXRibbonTab adxRibbonTab3;

        private ADXRibbonGroup adxRibbonGroup3;

        private ADXRibbonButton adxRibbonButton6;

        private ADXRibbonButton adxRibbonButton7;

        private ADXOutlookAppEvents adxOutlookEvents;

        private ADXRibbonButton adxRibbonButton5;

        private ADXOlFormsManager adxOlFormsManager1;

        /// <summary>
        /// Form-region item that hosts AttachOlForm inside mail inspectors. The attach handlers
        /// apply it to an inspector and then fetch the form instance from it.
        /// </summary>
        private ADXOlFormsCollectionItem adxOlFormsCollectionItem1;

        private ADXOlExplorerMainMenu adxOlExplorerMainMenu1;
        private ADXCommandBarPopup adxCommandBarPopup1;
        private ADXCommandBarButton adxCommandBarButton1;
        private ADXCommandBarButton adxCommandBarButton2;
        private ADXOlInspectorCommandBar adxOlInspectorCommandBar1;
        private ADXCommandBarButton adxCommandBarButton3;
        private ADXCommandBarButton adxCommandBarButton4;
        private ADXCommandBarButton adxCommandBarButton5;
        private ADXContextMenu adxContextMenu1;
        private ADXCommandBarButton adxCommandBarButton6;

        private ADXRibbonButton adxRibbonButton8;

        /// <summary>
        /// Cleared when the last explorer closes, which stops InspectorActivate from connecting
        /// item events. Once cleared, nothing in this file sets it back to true.
        /// </summary>
        private bool canConnect = true;

        private ADXRibbonContextMenu adxRibbonContextMenu1;

        private ADXRibbonButton adxRibbonButton9;

        /// <summary>
        /// Outlook attachment indexes of the most recent attachment selection, taken from
        /// Attachment.Index. They are filled by the context-menu display handler or the store
        /// ribbon button, and read by storeCommandBarButton_Click.
        /// </summary>
        private List<int> attachmentSelectionIndex = new List<int>();

        #region Constructor

        public AddinModule()
        {
            // Visual styles must be enabled before any control is created, so this runs ahead of
            // InitializeComponent.
            Application.EnableVisualStyles();
            InitializeComponent();

            // Makes ribbon buttons 1 to 8 large. Button 9 sits in an attachment context menu and
            // keeps its default size.
            adxRibbonButton1.Size = ADXRibbonXControlSize.RibbonXControlSizeLarge;
            adxRibbonButton2.Size = ADXRibbonXControlSize.RibbonXControlSizeLarge;
            adxRibbonButton3.Size = ADXRibbonXControlSize.RibbonXControlSizeLarge;
            adxRibbonButton4.Size = ADXRibbonXControlSize.RibbonXControlSizeLarge;
            adxRibbonButton5.Size = ADXRibbonXControlSize.RibbonXControlSizeLarge;
            adxRibbonButton6.Size = ADXRibbonXControlSize.RibbonXControlSizeLarge;
            adxRibbonButton7.Size = ADXRibbonXControlSize.RibbonXControlSizeLarge;
            adxRibbonButton8.Size = ADXRibbonXControlSize.RibbonXControlSizeLarge;

            // The region sits as a top subpane of mail inspectors. Its header always shows, and it
            // can be minimised but not hidden.
            adxOlFormsCollectionItem1.AlwaysShowHeader = true;

            // The class is named by a string, so renaming or moving AttachOlForm means updating
            // this value.
            adxOlFormsCollectionItem1.FormClassName = "Lanverio.OutlookAddin.Forms.AttachOlForm";
            adxOlFormsCollectionItem1.InspectorItemTypes = ADXOlInspectorItemTypes.olMail;
            adxOlFormsCollectionItem1.InspectorLayout = ADXOlInspectorLayout.TopSubpane;
            adxOlFormsCollectionItem1.IsHiddenStateAllowed = false;
            adxOlFormsCollectionItem1.IsMinimizedStateAllowed = true;
            adxOlFormsCollectionItem1.Splitter = ADXOlSplitterBehavior.None;

            // Ribbon buttons 1, 5 and 8 open settings, 3 and 6 attach or upload local files, 4 and
            // 7 attach from the file browser, 2 opens help and 9 stores attachments.
            adxRibbonButton1.OnClick += settingRibbonButton_OnClick;
            adxRibbonButton5.OnClick += settingRibbonButton_OnClick;
            adxRibbonButton8.OnClick += settingRibbonButton_OnClick;
            adxRibbonButton3.OnClick += attachAndUploadRibbonButton_OnClick;
            adxRibbonButton6.OnClick += attachAndUploadRibbonButton_OnClick;
            adxRibbonButton4.OnClick += attachFromCloudRibbonButton_OnClick;
            adxRibbonButton7.OnClick += attachFromCloudRibbonButton_OnClick;
            adxRibbonButton2.OnClick += helpRibbonButton_OnClick;
            adxRibbonButton9.OnClick += storeRibbonButton_OnClick;

            // The command-bar buttons map the same way: 1 and 5 open settings, 2 opens help, 3
            // uploads, 4 attaches from the browser and 6 stores.
            adxCommandBarButton1.Click += settingCommandBarButton_Click;
            adxCommandBarButton2.Click += helpCommandBarButton_Click;
            adxCommandBarButton3.Click += attachAndUploadCommandBarButton_Click;
            adxCommandBarButton4.Click += attachFromCloudCommandBarButton_Click;
            adxCommandBarButton5.Click += settingCommandBarButton_Click;
            adxCommandBarButton6.Click += storeCommandBarButton_Click;

            // Set log file
            string logDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), AddinName);
            // Creates the add-in's folder under the user's Documents folder. The call does nothing
            // if the folder already exists.
            Directory.CreateDirectory(logDir);
            var logFile = Path.Combine(logDir, "trace.log");
            var traceListener = new LibCommon.AddinTraceListener(logFile);
            Trace.Listeners.Add(traceListener);
            // AutoFlush writes each trace line to the file at once, so the log stays complete even
            // if Outlook ends abruptly.
            Trace.AutoFlush = true;
        }

        #endregion

        // START OF UI INTERACTION

        #region UI Interaction

        #region Ribbon Buttons Event Handling

        private void helpRibbonButton_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            // Ribbon and command-bar buttons share one implementation. The ribbon's control and
            // pressed arguments are not passed on.
            helpCommandBarButton_Click(sender);
        }

        private void attachFromCloudRibbonButton_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            attachFromCloudCommandBarButton_Click(sender);
        }

        private void attachAndUploadRibbonButton_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            attachAndUploadCommandBarButton_Click(sender);
        }

        private void settingRibbonButton_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            settingCommandBarButton_Click(sender);
        }

        private void storeRibbonButton_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            var version = new Version(OutlookApp.Version);
            // On major version 14 or lower, the indexes recorded by
            // adxOutlookEvents_AttachmentContextMenuDisplay are used as they are.
            if (version.Major > 14)
            {
                try
                {
                    //The instance of the object from which attachmentselection was accessed.
                    object source = OutlookApp.ActiveWindow();
                    // If there is no active window, the ribbon control's context object is used as
                    // the source.
                    if (source == null)
                    {
                        source = control.Context;
                    }

                    // The property is read through reflection rather than a typed call. If the
                    // source lacks it, the exception goes to the catch below.
                    object savedattachselection = source.GetType().InvokeMember(
                        "AttachmentSelection",
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty,
                        null, source, null);

                    // The old selection is cleared only once the property read succeeds. If the
                    // read throws, the list keeps what was last recorded and the store still runs.
                    attachmentSelectionIndex.Clear();
                    // Add selections to the list (retrieving our variable to a Selection object)
                    foreach (Attachment att in (Selection)savedattachselection)
                    {
                        attachmentSelectionIndex.Add(att.Index);
                    }
                    // The selection COM object is released as soon as its indexes are copied.
                    Marshal.ReleaseComObject(savedattachselection);

                    // On major version 15 an empty selection ends here with an information box. On
                    // other versions it falls through, and the store handler raises its own "not
                    // found" error.
                    if(version.Major == 15 && attachmentSelectionIndex.Count == 0)
                    {
                        MessageBox.Show(TextResource.NoAttachmentSelectionMessage, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
                }
                finally
                {
                    // The finally block also runs after the early return above, so the context
                    // object is released on every path through the try.
                    if (control.Context != null)
                    {
                        Marshal.ReleaseComObject(control.Context);
                    }
                }
            }

            storeCommandBarButton_Click(sender);
        }

        #endregion

        #region CommandBar Button (context menu) Event Handling

        /// <summary>
        /// Select files from eDMS and attach them to the message
        /// </summary>
        /// <param name="Button">System.Object.</param>
        private void attachFromCloudCommandBarButton_Click(object Button)
        {
            // Fetched outside the try, so an error while getting the item is not handled by this
            // method's catches.
            object item = GetOutlookItem();
            Attachments attachments = null;
            Inspector inspector = null;

            try
            {
                // Throws NotSupportedException when credentials or the server are missing. The
                // first catch shows that message as a warning without logging it.
                CheckAccountSettings();

                FileBrowserForm form = new FileBrowserForm();
                SetWindowStartPosition(form);

                if (form.ShowDialog() == DialogResult.OK)
                {
                    if (item is MailItem)
                    {
                        MailItem mailItem = (MailItem)item;
                        // Displaying the mail opens its inspector, which the form region needs
                        // before ApplyTo and GetForm are called.
                        mailItem.Display();

                        attachments = mailItem.Attachments;
                        inspector = mailItem.GetInspector;
                    }

                    var fileNames = form.FileNames;
                    if (fileNames.Count > 0 && Lanverio.OutlookAddin.Properties.Settings.Default.IsAskBeforeAttach)
                    {
                        AttachDialog dialog = new AttachDialog();
                        SetWindowStartPosition(dialog);

                        // Cancelling the options dialog empties the list, so nothing is attached.
                        if (dialog.ShowDialog() != DialogResult.OK)
                        {
                            fileNames.Clear();
                        }
                        else
                        {
                            // The same MetaAttachment objects are updated in place with the
                            // dialog's password, expiry and download limits, then collected into a
                            // new list.
                            fileNames = new List<object>();
                            foreach (MetaAttachment att in form.FileNames)
                            {
                                att.Password = dialog.Password;
                                att.IsSendPassword = dialog.IsSendPassword;
                                att.MaxExpirationDay = dialog.MaxExpirationDay;
                                att.MaxDownloadNumber = dialog.MaxDownloadNumber;
                                fileNames.Add(att);
                            }
                        }
                    }

                    if (fileNames.Count > 0)
                    {
                        // ApplyTo makes sure the region exists on this inspector before GetForm
                        // casts its form to AttachOlForm.
                        CurrentInstance.adxOlFormsCollectionItem1.ApplyTo(inspector);
                        var olForm = (AttachOlForm)CurrentInstance.adxOlFormsCollectionItem1.GetForm(inspector);
                        olForm.Attach(fileNames);
                    }
                }
            }
            catch (NotSupportedException ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // COM references are released in reverse order of how they were obtained. Each is
                // checked for null because an early failure can leave some unset.
                if (inspector != null)
                {
                    Marshal.ReleaseComObject(inspector);
                }

                if (attachments != null)
                {
                    Marshal.ReleaseComObject(attachments);
                }

                if (item != null)
                {
                    Marshal.ReleaseComObject(item);
                }
            }
        }

        /// <summary>
        /// Upload attachment if selected attachments size exceeds the threshold and insert a message, then attach
        /// </summary>
        private void attachAndUploadCommandBarButton_Click(object Button)
        {
            // Files under the size threshold are attached to the mail directly. Larger files, and
            // any file that fails to attach, become MetaAttachments handed to AttachOlForm.
            object item = GetOutlookItem();
            Attachments attachments = null;
            Inspector inspector = null;

            try
            {
                CheckAccountSettings();

                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Multiselect = true;
                // The title is formatted as "<dialog title> - <add-in name>".
                fileDialog.Title = string.Format("{0} - {1}", TextResource.InsertFileDialogTitle, CurrentInstance.AddinName);

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (item is MailItem)
                    {
                        MailItem mailItem = (MailItem)item;
                        mailItem.Display();

                        attachments = mailItem.Attachments;
                        inspector = mailItem.GetInspector;
                    }

                    List<object> metaAttList = new List<object>();
                    List<object> badNameAttList = new List<object>();

                    foreach (string filename in fileDialog.FileNames)
                    {
                        System.IO.FileInfo fi = new System.IO.FileInfo(filename);
                        // The setting is in megabytes and is converted to bytes. For example, a
                        // setting of 10 gives 10 × 1024 × 1024 = 10,485,760 bytes, so a 4 MB file
                        // is attached directly and a 12 MB file is not.
                        long sizeThreshold = Lanverio.OutlookAddin.Properties.Settings.Default.AttachmentThreshold * 1024L * 1024L;
                        // When IsAlwaysAttach is set, every file goes to the MetaAttachment list
                        // whatever its size.
                        if (!Lanverio.OutlookAddin.Properties.Settings.Default.IsAlwaysAttach && fi.Length < sizeThreshold)
                        {
                            try
                            {
                                // By-value attachment copies the file into the message.
                                attachments.Add(filename, OlAttachmentType.olByValue);
                            }
                            catch (COMException)
                            {
                                // if there are bad name of attachment, it will be added
                                var metaFile = new MetaAttachment(filename);
                                badNameAttList.Add(metaFile);
                            }
                        }
                        else
                        {
                            var metaFile = new MetaAttachment(filename);
                            metaAttList.Add(metaFile);
                        }
                    }

                    // Files that failed to attach are added after the oversized ones, so they come
                    // last in the list passed to Attach.
                    if (badNameAttList.Count > 0)
                    {
                        metaAttList.AddRange(badNameAttList);
                    }

                    // This is the same list object, not a copy, so Clear below also empties
                    // metaAttList.
                    var combineAttList = metaAttList;

                    if (combineAttList.Count > 0 && Lanverio.OutlookAddin.Properties.Settings.Default.IsAskBeforeAttach)
                    {
                        AttachDialog dialog = new AttachDialog();
                        SetWindowStartPosition(dialog);

                        if (dialog.ShowDialog() != DialogResult.OK)
                        {
                            combineAttList.Clear();
                        }
                        else
                        {
                            combineAttList = new List<object>();
                            foreach (MetaAttachment att in metaAttList)
                            {
                                att.Password = dialog.Password;
                                att.IsSendPassword = dialog.IsSendPassword;
                                att.MaxExpirationDay = dialog.MaxExpirationDay;
                                att.MaxDownloadNumber = dialog.MaxDownloadNumber;
                                combineAttList.Add(att);
                            }
                        }
                    }

                    if (combineAttList.Count > 0)
                    {
                        CurrentInstance.adxOlFormsCollectionItem1.ApplyTo(inspector);
                        var olForm = (AttachOlForm)CurrentInstance.adxOlFormsCollectionItem1.GetForm(inspector);
                        olForm.Attach(combineAttList);
                    }
                }
            }
            catch (NotSupportedException ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (inspector != null)
                {
                    Marshal.ReleaseComObject(inspector);
                }

                if (attachments != null)
                {
                    Marshal.ReleaseComObject(attachments);
                }

                if (item != null)
                {
                    Marshal.ReleaseComObject(item);
                }
            }
        }

        /// <summary>
        /// Open the help file
        /// </summary>
        private void helpCommandBarButton_Click(object Button)
        {
            try
            {
                // Help files are looked up next to the add-in assembly, not in the current
                // directory.
                string outputDir = Path.GetDirectoryName(typeof(AddinModule).Assembly.Location);

                var htmlLocation = Path.Combine(outputDir, @"Responsive_HTML5\index.htm");

                var zipLocation = Path.Combine(outputDir, "help.zip");
                // Whenever help.zip is present, it is extracted again on each click, over any
                // earlier copy.
                if (File.Exists(zipLocation))
                {
                    //Code for unzip zip to same folder without extrating original folder
                    Type shellAppType = Type.GetTypeFromProgID("Shell.Application");
                    Object shell = Activator.CreateInstance(shellAppType);
                    // Shell.Application is created late-bound. Its NameSpace returns a folder
                    // object both for the output directory and for the zip file, so CopyHere can
                    // copy the zip's contents.
                    Shell32.Folder destFolder = (Shell32.Folder)shellAppType.InvokeMember("NameSpace",
                        BindingFlags.InvokeMethod, null, shell, new object[] { outputDir });
                    Shell32.Folder sourceFile = (Shell32.Folder)shellAppType.InvokeMember("NameSpace",
                        BindingFlags.InvokeMethod, null, shell, new object[] { zipLocation });
                    destFolder.CopyHere(sourceFile.Items(), 0x10);
                }

                // Opens the HTML page with the system's default handler. A missing page throws and
                // is reported by the warning box below.
                Process.Start(htmlLocation);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Open the setting form
        /// </summary>
        private void settingCommandBarButton_Click(object Button)
        {
            // Shown modally and centred on the active Outlook window.
            Form form = new SettingForm();
            SetWindowStartPosition(form);
            form.ShowDialog();
        }

        /// <summary>
        /// Upload attachments from message to eDMS
        /// </summary>
        private void storeCommandBarButton_Click(object Button)
        {
            // Saves the recorded attachments to temporary files and passes them, with their
            // original names, to StoreForm along with the folder picked in FolderBrowserForm.
            object item = GetOutlookItem();
            Attachments attachments = null;

            try
            {
                CheckAccountSettings();

                // An empty index list becomes a general exception, so it is logged and shown as an
                // error, not a warning.
                if (attachmentSelectionIndex.Count == 0)
                {
                    throw new Exception("Selected attachments were not found.");
                }

                var form = new FolderBrowserForm();
                SetWindowStartPosition(form);

                if (form.ShowDialog() == DialogResult.OK)
                {
                    // If the active item is not a MailItem, this cast throws and the error is
                    // shown by the general catch.
                    attachments = ((MailItem)item).Attachments;

                    // A random folder under the temp path keeps one store run's files apart from
                    // another's.
                    string tmpFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                    Directory.CreateDirectory(tmpFolder);
                    var attInfoList = new List<AttachmentInfo>();
                    foreach (int index in attachmentSelectionIndex)
                    {
                        // The indexes come from Attachment.Index, so they are used directly with
                        // the collection's indexer.
                        Attachment attachment = attachments[index];
                        // Random file names prevent collisions when two attachments share a name.
                        // The real name travels separately in AttachmentInfo.
                        string tmpFile = Path.Combine(tmpFolder, Path.GetRandomFileName());
                        attachment.SaveAsFile(tmpFile);
                        attInfoList.Add(new AttachmentInfo(tmpFile, attachment.FileName));
                    }

                    StoreForm storeForm = new StoreForm();
                    SetWindowStartPosition(storeForm);

                    // Store is called before the form is shown modally.
                    storeForm.Store(form.FolderName, attInfoList);
                    storeForm.ShowDialog();
                }
            }
            catch (NotSupportedException ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (attachments != null)
                {
                    Marshal.ReleaseComObject(attachments);
                }

                if (item != null)
                {
                    Marshal.ReleaseComObject(item);
                }
            }
        }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Null when the framework's current module is not an AddinModule.
        /// </summary>
        public static AddinModule CurrentInstance
        {
            get { return ADXAddinModule.CurrentInstance as AddinModule; }
        }

        /// <summary>
        /// HostApplication as Outlook._Application
        /// </summary>
        public _Application OutlookApp
        {
            // Null when the host application is not Outlook's _Application.
            get { return HostApplication as _Application; }
        }

        /// <summary>
        /// Set form's start position to the middle of outlook window.
        /// </summary>
        /// <param name="form">System.Windows.Forms.Form</param>
        public void SetWindowStartPosition(Form form)
        {
            // The position is computed from the active explorer or inspector. With neither, all
            // four values stay 0, giving Left = 20 and Top = 0.
            form.StartPosition = FormStartPosition.Manual;
            object window = OutlookApp.ActiveWindow();
            Explorer explorer = window as Explorer;
            Inspector inspector = window as Inspector;

            int width = 0, height = 0, top = 0, left = 0;
            if (explorer != null)
            {
                width = explorer.Width;
                height = explorer.Height;
                top = explorer.Top;
                left = explorer.Left;
            }
            // If the active window is an inspector, its bounds replace any set above.
            if (inspector != null)
            {
                width = inspector.Width;
                height = inspector.Height;
                top = inspector.Top;
                left = inspector.Left;
            }

            // Centres the form horizontally. For example, a window with left 100 and width 1200
            // and a form 400 wide gives 100 + 400 = 500.
            if (width > form.Width)
            {
                form.Left = left + (width - form.Width) / 2;
            }
            else
            {
                // A form as wide as or wider than the window is placed 20 pixels inside its left
                // edge.
                form.Left = left + 20;
            }

            if (height > form.Height)
            {
                form.Top = top + (height - form.Height) / 2;
            }
            else
            {
                // A form as tall as or taller than the window is aligned with the window's top.
                form.Top = top;
            }
        }

        /// <summary>
        /// True only if the form-region item already holds a form for this inspector.
        /// </summary>
        public bool HasAttachOlForm(Inspector inspector)
        {
            if (CurrentInstance.adxOlFormsCollectionItem1.GetForm(inspector) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts from the invariant culture and switches to a Chinese culture when a registry flag
        /// is set.
        /// </summary>
        public CultureInfo GetUICulture()
        {
            CultureInfo ci = new CultureInfo(string.Empty);
            try
            {
                using RegistryKey cultureInfo = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Lanverio\ArkEase Pro for Outlook");
                // A missing key makes cultureInfo null. The resulting exception is logged and the
                // invariant culture is returned.
                if ((int)cultureInfo.GetValue("zh-CN", 0) == 1)
                {
                    ci = new CultureInfo(@"zh-CN");
                }

                // zh-TW is checked second, so when both flags are 1, zh-TW wins.
                if ((int)cultureInfo.GetValue("zh-TW", 0) == 1)
                {
                    ci = new CultureInfo(@"zh-TW");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
            }

            return ci;
        }

        /// <summary>
        /// Return LibCommon.Drive
        /// </summary>
        public LibCommon.Drive GetDriveInstance()
        {
            // Builds a new Drive on each call from the saved username, password, server and
            // protocol.
            OutlookAddin.Properties.Settings appSettings = OutlookAddin.Properties.Settings.Default;
            LibCommon.Drive drive = new LibCommon.Drive(
                appSettings.Username,
                appSettings.Password,
                appSettings.ServerAddress,
                appSettings.Protocol);
            if (appSettings.IsUseProxy)
            {
                drive.SetProxy(appSettings.ProxyAddress, appSettings.ProxyPort);
            }

            // Proxy credentials are applied whenever IsAuthProxy is set, independently of
            // IsUseProxy.
            if (appSettings.IsAuthProxy)
            {
                drive.SetProxyAuth(appSettings.ProxyAuthUsername, appSettings.ProxyAuthPassword);
            }

            return drive;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Requires a username, password and server address. An empty value throws
        /// NotSupportedException, which the click handlers show as a warning.
        /// </summary>
        private void CheckAccountSettings()
        {
            OutlookAddin.Properties.Settings appSettings = OutlookAddin.Properties.Settings.Default;
            if (string.IsNullOrEmpty(appSettings.Username) ||
                string.IsNullOrEmpty(appSettings.Password) ||
                string.IsNullOrEmpty(appSettings.ServerAddress))
            {
                throw new NotSupportedException(LibCommon.TextResource.ConfigureFirst);
            }
        }

        /// <summary>
        /// Get the active outlook item from ActiveWindow
        /// </summary>
        /// <returns>Outlook item or null</returns>
        private object GetOutlookItem()
        {
            // An open inspector's item is preferred. Otherwise the explorer's inline reply is
            // used, and failing that its first selected item.
            object item = null;
            var inspector = OutlookApp.ActiveWindow() as Inspector;
            if (inspector != null)
            {
                item = inspector.CurrentItem;
            }
            else
            {
                var explorer = OutlookApp.ActiveExplorer();
                try
                {
                    // The inline-response property is read late-bound. Any failure is ignored,
                    // leaving item null for the fallback.
                    item =
                        explorer.GetType().InvokeMember("ActiveInlineResponse",
                            BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty,
                            null, explorer, null);
                }
                catch { }

                if (item == null)
                {
                    // Outlook collections start at 1, so this is the first selected item.
                    item = explorer.Selection[1];
                }
            }
            return item;
        }

        /// <summary>
        /// Connects item events to the single mail item selected in an explorer, or to the inline
        /// reply when one is open.
        /// </summary>
        private void ConnectToSelectedItem(object explorer)
        {
            Selection selection = null;
            NameSpace mapiNameSpace = null;

            try
            {
                var OutlookExplorer = explorer as _Explorer;
                mapiNameSpace = OutlookExplorer.Session;
                // The Outbox is detected by comparing folder names. While it is shown, nothing is
                // connected.
                if (mapiNameSpace.GetDefaultFolder(OlDefaultFolders.olFolderOutbox).Name == OutlookExplorer.CurrentFolder.Name)
                {
                    return;
                }

                selection = OutlookExplorer.Selection;

                // Selections of zero or several items connect nothing.
                if (selection.Count == 1)
                {
                    object item = selection[1];

                    if (item is _MailItem)
                    {
                        MailItem mail;
                        try
                        {
                            // An inline reply takes priority over the selected mail. If it is null
                            // or cannot be read, the selected mail is used instead.
                            mail = explorer.GetType().InvokeMember("ActiveInlineResponse",
                                BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty,
                                null, explorer, null) as MailItem;
                            if (mail == null)
                            {
                                mail = (MailItem)item;
                            }
                        }
                        catch
                        {
                            mail = (MailItem)item;
                        }
                        outlookItemEvents1.ConnectTo(mail, true);
                    }
                    else if (item != null)
                    {
                        // Non-mail items are released here because they are not handed on to the
                        // event wrapper.
                        Marshal.ReleaseComObject(item);
                    }
                }
            }
            catch (Exception)
            {
                // Errors are dropped without logging, and the finally block still releases the
                // selection and namespace.
                return;
            }
            finally
            {
                if (selection != null)
                {
                    Marshal.ReleaseComObject(selection);
                }
                if (mapiNameSpace != null)
                {
                    Marshal.ReleaseComObject(mapiNameSpace);
                }
            }
        }

        #endregion

        #region Events in Code

        #region Add-in Express Events

        /// <summary>
        /// Applies localized captions for the culture from GetUICulture. It then copies captions to
        /// the duplicate controls and assigns 64-pixel and 16-pixel icons.
        /// </summary>
        private void AddinModule_AddinInitialize(object sender, EventArgs e)
        {
            try
            {
                var ci = GetUICulture();
                var resources = new ComponentResourceManager(typeof(AddinModule));
                resources.ApplyResources(this.adxRibbonButton1, "adxRibbonButton1", ci);
                resources.ApplyResources(this.adxRibbonButton2, "adxRibbonButton2", ci);
                resources.ApplyResources(this.adxRibbonButton3, "adxRibbonButton3", ci);
                resources.ApplyResources(this.adxRibbonButton4, "adxRibbonButton4", ci);
                // Duplicate buttons and groups get no resources of their own, so they copy
                // captions from buttons 1, 3, 4 and group 1.
                adxRibbonButton5.Caption = adxRibbonButton1.Caption;
                adxRibbonButton6.Caption = adxRibbonButton3.Caption;
                adxRibbonButton7.Caption = adxRibbonButton4.Caption;
                adxRibbonButton8.Caption = adxRibbonButton1.Caption;
                resources.ApplyResources(this.adxRibbonGroup1, "adxRibbonGroup1", ci);
                adxRibbonGroup2.Caption = adxRibbonGroup1.Caption;
                adxRibbonGroup3.Caption = adxRibbonGroup1.Caption;
                adxCommandBarPopup1.Caption = adxRibbonGroup1.Caption;

                // Image index order: 0 help, 1 settings, 2 attachment, 3 cloud, 4 store. The Image
                // numbers below depend on this order.
                ImageList imageList = new ImageList();
                imageList.ImageSize = new Size(64, 64);
                imageList.ColorDepth = ColorDepth.Depth32Bit;
                imageList.Images.Add(LibCommon.ImageResource.help_64x64);
                imageList.Images.Add(LibCommon.ImageResource.setting_64x64);
                imageList.Images.Add(ImageResource.attachment_64x64);
                imageList.Images.Add(ImageResource.cloud_64x64);
                imageList.Images.Add(ImageResource.store_64x64);
                adxRibbonButton1.ImageList = imageList;
                adxRibbonButton1.Image = 1;
                adxRibbonButton2.ImageList = imageList;
                adxRibbonButton2.Image = 0;
                adxRibbonButton3.ImageList = imageList;
                adxRibbonButton3.Image = 2;
                adxRibbonButton4.ImageList = imageList;
                adxRibbonButton4.Image = 3;
                adxRibbonButton5.ImageList = imageList;
                adxRibbonButton5.Image = 1;
                adxRibbonButton6.ImageList = imageList;
                adxRibbonButton6.Image = 2;
                adxRibbonButton7.ImageList = imageList;
                adxRibbonButton7.Image = 3;
                adxRibbonButton8.ImageList = imageList;
                adxRibbonButton8.Image = 1;
                adxRibbonButton9.ImageList = imageList;
                adxRibbonButton9.Image = 4;
                adxCommandBarButton1.Caption = adxRibbonButton1.Caption;
                adxCommandBarButton2.Caption = adxRibbonButton2.Caption;
                adxCommandBarButton3.Caption = adxRibbonButton3.Caption;
                adxCommandBarButton4.Caption = adxRibbonButton4.Caption;
                adxCommandBarButton5.Caption = adxRibbonButton1.Caption;
                // Command-bar captions are copied from the ribbon buttons after localization, so
                // both UIs show the same text.
                adxCommandBarButton6.Caption = adxRibbonButton9.Caption;

                ImageList commandBarImageList = new ImageList();
                commandBarImageList.ImageSize = new Size(16, 16);
                commandBarImageList.ColorDepth = ColorDepth.Depth32Bit;
                commandBarImageList.Images.Add(LibCommon.ImageResource.help_16x16);
                commandBarImageList.Images.Add(LibCommon.ImageResource.setting_16x16);
                commandBarImageList.Images.Add(ImageResource.attachment_16x16);
                commandBarImageList.Images.Add(ImageResource.cloud_16x16);
                commandBarImageList.Images.Add(ImageResource.store_16x16);

                adxCommandBarButton1.ImageList = commandBarImageList;
                adxCommandBarButton1.Image = 1;
                adxCommandBarButton1.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

                adxCommandBarButton2.ImageList = commandBarImageList;
                adxCommandBarButton2.Image = 0;
                adxCommandBarButton2.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

                adxCommandBarButton3.ImageList = commandBarImageList;
                adxCommandBarButton3.Image = 2;
                adxCommandBarButton3.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

                adxCommandBarButton4.ImageList = commandBarImageList;
                adxCommandBarButton4.Image = 3;
                adxCommandBarButton4.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

                adxCommandBarButton5.ImageList = commandBarImageList;
                adxCommandBarButton5.Image = 1;
                adxCommandBarButton5.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

                adxCommandBarButton6.ImageList = commandBarImageList;
                adxCommandBarButton6.Image = 4;
                adxCommandBarButton6.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

                var versionInfo = new Version(OutlookApp.Version);
                // The explorer main menu is used with the ribbon only on major version 12.
                if (versionInfo.Major == 12)
                {
                    adxOlExplorerMainMenu1.UseForRibbon = true;
                }
                else
                {
                    adxOlExplorerMainMenu1.UseForRibbon = false;
                }

                // From major version 14 on, the command-bar context menu is not used with the
                // ribbon.
                if (versionInfo.Major >= 14)
                {
                    adxContextMenu1.UseForRibbon = false;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs only while the IsWelcome setting is on. Polling for visibility happens on a new
        /// thread so this event handler returns at once.
        /// </summary>
        private void adxOutlookEvents_NewExplorer(Object sender, Object explorer)
        {
            if (OutlookAddin.Properties.Settings.Default.IsWelcome)
            {
                IntPtr handle = GetOutlookWindowHandle(explorer);

                Thread thread = new Thread(new ParameterizedThreadStart(ShowWelcomeWindow));
                thread.Start(handle);
            }
        }

        /// <summary>
        /// Runs on a worker thread. It polls until the Outlook window is visible, then waits one
        /// more second. SendMessage brings WELCOME_MESSAGE back to the add-in's own thread through
        /// OnSendMessage, so the welcome form is created on the UI thread and not on this one.
        /// </summary>
        private void ShowWelcomeWindow(object hWnd)
        {
            var handle = (IntPtr)hWnd;
            bool isVisible = LibCommon.Util.IsWindowVisible(handle);
            while (!isVisible)
            {
                isVisible = LibCommon.Util.IsWindowVisible(handle);
            }
            Thread.Sleep(1000);
            SendMessage(WELCOME_MESSAGE, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Only WELCOME_MESSAGE is handled. Any other message id is ignored.
        /// </summary>
        private void AddinModule_OnSendMessage(object sender, ADXSendMessageEventArgs e)
        {
            if (e.Message == AddinModule.WELCOME_MESSAGE)
            {
                // show welcome form
                Form form = new WelcomeForm();
                SetWindowStartPosition(form);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// The event wrappers are created here, so item and folder events connect only after
        /// startup completes.
        /// </summary>
        private void AddinModule_AddinStartupComplete(System.Object sender, System.EventArgs e)
        {
            outlookItemEvents1 = new OutlookItemEventsClass1(this);
            outlookItemsEvents1 = new OutlookItemsEventsClass1(this);
        }

        private void adxOutlookEvents_ExplorerActivate(object sender, object explorer)
        {
            ConnectToSelectedItem(explorer);
        }

        private void adxOutlookEvents_ExplorerSelectionChange(object sender, object explorer)
        {
            ConnectToSelectedItem(explorer);
        }

        /// <summary>
        /// If reading the explorer count fails, nExplorers stays 0 and connecting is turned off as
        /// if the last explorer had closed.
        /// </summary>
        private void adxOutlookEvents_ExplorerClose(object sender, object explorer)
        {
            int nExplorers = 0;
            Explorers explorers = null;

            try
            {
                explorers = OutlookApp.Explorers;
                nExplorers = explorers.Count;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (explorers != null)
                {
                    Marshal.ReleaseComObject(explorers);
                }
            }

            if (nExplorers == 0)
            {
                canConnect = false;
            }
        }

        /// <summary>
        /// Connects item events to the inspector's item only while canConnect is true and the item
        /// is mail.
        /// </summary>
        private void adxOutlookEvents_InspectorActivate(object sender, object inspector, string folderName)
        {
            if (canConnect)
            {
                object item = ((_Inspector)inspector).CurrentItem;
                if (item is MailItem)
                {
                    outlookItemEvents1.ConnectTo(item, true);
                }
            }
        }

        /// <summary>
        /// Disconnects item events, then releases the closing inspector's current item.
        /// </summary>
        private void adxOutlookEvents_InspectorClose(object sender, object inspector, string folderName)
        {
            if (outlookItemEvents1 != null)
            {
                outlookItemEvents1.RemoveConnection();
            }

            object item = ((_Inspector)inspector).CurrentItem;

            if (item != null)
            {
                Marshal.ReleaseComObject(item);
            }
        }

        /// <summary>
        /// Remove and dispose the item event connections
        /// </summary>
        private void AddinModule_AddinBeginShutdown(System.Object sender, System.EventArgs e)
        {
            if (outlookItemEvents1 != null)
            {
                // Each connection is removed before its wrapper is disposed.
                outlookItemEvents1.RemoveConnection();
                outlookItemEvents1.Dispose();
            }
            if (outlookItemsEvents1 != null)
            {
                outlookItemsEvents1.RemoveConnection();
                outlookItemsEvents1.Dispose();
            }
        }

        /// <summary>
        /// A sent item no longer needs item events, so the connection is dropped.
        /// </summary>
        private void adxOutlookEvents_ItemSend(object sender, ADXOlItemSendEventArgs e)
        {
            if (outlookItemEvents1 != null)
            {
                outlookItemEvents1.RemoveConnection();
            }
        }

        /// <summary>
        /// Drops the previous folder connection first, so at most one folder is connected at a
        /// time.
        /// </summary>
        private void adxOutlookEvents_ExplorerFolderSwitch(object sender, object explorer)
        {
            var currentExplorer = (Explorer)explorer;

            if (outlookItemsEvents1 != null)
            {
                outlookItemsEvents1.RemoveConnection();
            }

            MAPIFolder folder = null;
            try
            {
                folder = currentExplorer.CurrentFolder;
                if (folder.DefaultItemType == OlItemType.olMailItem)
                {
                    outlookItemsEvents1.ConnectTo(folder, true);
                }
            }
            catch (Exception)
            {
                // Errors while reading the folder are ignored, leaving the folder disconnected.
                // The finally block still releases it.
                return;
            }
            finally
            {
                if (folder != null)
                {
                    Marshal.ReleaseComObject(folder);
                }
            }
        }

        #endregion

        #region COM Registration

        /// <summary>
        /// Called by COM registration of the assembly. Registration is delegated to the framework.
        /// </summary>
        [ComRegisterFunction()]
        public static void AddinRegister(Type t)
        {
            ADXRegister(t);
        }

        [ComUnregisterFunction()]
        public static void AddinUnregister(Type t)
        {
            ADXUnregister(t);
        }

        #endregion

        #endregion

        /// <summary>
        /// On unregistration, deletes the file named on the first line of UserConfigPath, if that
        /// file exists, and removes the extracted help folder.
        /// </summary>
        private void AddinModule_OnUnregister(object sender, EventArgs e)
        {
            string addinDir = Path.GetDirectoryName(typeof(AddinModule).Assembly.Location);
            var userPathFile = Path.Combine(addinDir, "UserConfigPath");
            if (File.Exists(userPathFile))
            {
                string userPath;
                using (StreamReader reader = new StreamReader(userPathFile))
                {
                    userPath = reader.ReadLine();
                }
                // File.Exists returns false for a null path, so an empty UserConfigPath file
                // deletes nothing.
                if (File.Exists(userPath))
                {
                    File.Delete(userPath);
                }
            }

            var htmlDir = Path.Combine(addinDir, @"Responsive_HTML5");
            if (Directory.Exists(htmlDir))
            {
                // Deletes the folder and everything below it.
                Directory.Delete(htmlDir, true);
            }
        }

        /// <summary>
        /// Creates the container on first request, so the framework always receives a non-null
        /// container.
        /// </summary>
        public override IContainer GetContainer()
        {
            if (components == null)
            {
                components = new Container();
            }
            return components;
        }

        /// <summary>
        /// Runs when an attachment context menu opens. It replaces the recorded indexes with those
        /// of the attachments the menu targets.
        /// </summary>
        private void adxOutlookEvents_AttachmentContextMenuDisplay(Object sender, Object commandBar, Object target)
        {
            // Clear the attachment selection list
            attachmentSelectionIndex.Clear();

            // Iterate through each Attachment in the selection
            foreach (Attachment att in (Selection)target)
            {
                // Add selections to the list (retrieving our variable to an OutlookAttachment object)
                attachmentSelectionIndex.Add(att.Index);
            }
        }

        public override void UninstallControls()
        {
            // Adds no behaviour beyond the base class.
            base.UninstallControls();
        }

        /// <summary>
        /// Disposes the designer container before the base class's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer setup. Tab 1 adds settings and help to the explorer's TabMail. Tab 2 adds
        /// buttons 3 to 5 to new-mail compose. Tab 3 adds buttons 6 to 8 to TabMessage in the
        /// explorer's compose-tools context. Button 9 is added to both attachment context menus.
        /// Groups 2 and 3 and buttons 5 to 8 get captions only in AddinInitialize. This method also
        /// connects the Outlook application and module events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            this.adxRibbonTab1 = new ADXRibbonTab(this.components);
            this.adxRibbonGroup1 = new ADXRibbonGroup(this.components);
            this.adxRibbonButton1 = new ADXRibbonButton(this.components);
            this.adxRibbonButton2 = new ADXRibbonButton(this.components);
            this.adxRibbonTab2 = new ADXRibbonTab(this.components);
            this.adxRibbonGroup2 = new ADXRibbonGroup(this.components);
            this.adxRibbonButton3 = new ADXRibbonButton(this.components);
            this.adxRibbonButton4 = new ADXRibbonButton(this.components);
            this.adxRibbonButton5 = new ADXRibbonButton(this.components);
            this.adxRibbonTab3 = new ADXRibbonTab(this.components);
            this.adxRibbonGroup3 = new ADXRibbonGroup(this.components);
            this.adxRibbonButton6 = new ADXRibbonButton(this.components);
            this.adxRibbonButton7 = new ADXRibbonButton(this.components);
            this.adxRibbonButton8 = new ADXRibbonButton(this.components);
            this.adxOutlookEvents = new ADXOutlookAppEvents(this.components);
            this.adxOlFormsManager1 = new ADXOlFormsManager(this.components);
            this.adxOlFormsCollectionItem1 = new ADXOlFormsCollectionItem(this.components);
            this.adxOlExplorerMainMenu1 = new ADXOlExplorerMainMenu(this.components);
            this.adxCommandBarPopup1 = new ADXCommandBarPopup(this.components);
            this.adxCommandBarButton1 = new ADXCommandBarButton(this.components);
            this.adxCommandBarButton2 = new ADXCommandBarButton(this.components);
            this.adxOlInspectorCommandBar1 = new ADXOlInspectorCommandBar(this.components);
            this.adxCommandBarButton3 = new ADXCommandBarButton(this.components);
            this.adxCommandBarButton4 = new ADXCommandBarButton(this.components);
            this.adxCommandBarButton5 = new ADXCommandBarButton(this.components);
            this.adxContextMenu1 = new ADXContextMenu(this.components);
            this.adxCommandBarButton6 = new ADXCommandBarButton(this.components);
            this.adxRibbonContextMenu1 = new ADXRibbonContextMenu(this.components);
            this.adxRibbonButton9 = new ADXRibbonButton(this.components);
            // 
            // adxRibbonTab1
            // 
            resources.ApplyResources(this.adxRibbonTab1, "adxRibbonTab1");
            this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup1);
            this.adxRibbonTab1.Id = "adxRibbonTab_81ea9d93fbd3410eaa4b3e74cf90c735";
            this.adxRibbonTab1.IdMso = "TabMail";
            this.adxRibbonTab1.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonGroup1
            // 
            resources.ApplyResources(this.adxRibbonGroup1, "adxRibbonGroup1");
            this.adxRibbonGroup1.Controls.Add(this.adxRibbonButton1);
            this.adxRibbonGroup1.Controls.Add(this.adxRibbonButton2);
            this.adxRibbonGroup1.Id = "adxRibbonGroup_c22701abac9f42a5b33361f5a9cbca4e";
            this.adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup1.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButton1
            // 
            resources.ApplyResources(this.adxRibbonButton1, "adxRibbonButton1");
            this.adxRibbonButton1.Id = "adxRibbonButton_c28a76afd86e4404922762b77bb981df";
            this.adxRibbonButton1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton1.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButton2
            // 
            resources.ApplyResources(this.adxRibbonButton2, "adxRibbonButton2");
            this.adxRibbonButton2.Id = "adxRibbonButton_5de151243b424c129359911f5dd0b055";
            this.adxRibbonButton2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton2.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonTab2
            // 
            resources.ApplyResources(this.adxRibbonTab2, "adxRibbonTab2");
            this.adxRibbonTab2.Controls.Add(this.adxRibbonGroup2);
            this.adxRibbonTab2.Id = "adxRibbonTab_861c7e7b394f4a708f4b608ba52d047a";
            this.adxRibbonTab2.IdMso = "TabNewMailMessage";
            this.adxRibbonTab2.Ribbons = ADXRibbons.msrOutlookMailCompose;
            // 
            // adxRibbonGroup2
            // 
            this.adxRibbonGroup2.Controls.Add(this.adxRibbonButton3);
            this.adxRibbonGroup2.Controls.Add(this.adxRibbonButton4);
            this.adxRibbonGroup2.Controls.Add(this.adxRibbonButton5);
            this.adxRibbonGroup2.Id = "adxRibbonGroup_1d5196adb09c47b1b0e709ac9d13ebe7";
            this.adxRibbonGroup2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup2.Ribbons = ADXRibbons.msrOutlookMailCompose;
            // 
            // adxRibbonButton3
            // 
            resources.ApplyResources(this.adxRibbonButton3, "adxRibbonButton3");
            this.adxRibbonButton3.Id = "adxRibbonButton_d727812b5c754f1aab9f91f71f8f09a8";
            this.adxRibbonButton3.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton3.Ribbons = ADXRibbons.msrOutlookMailCompose;
            // 
            // adxRibbonButton4
            // 
            resources.ApplyResources(this.adxRibbonButton4, "adxRibbonButton4");
            this.adxRibbonButton4.Id = "adxRibbonButton_4b291e602ea4446caea8952191e063e4";
            this.adxRibbonButton4.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton4.Ribbons = ADXRibbons.msrOutlookMailCompose;
            // 
            // adxRibbonButton5
            // 
            this.adxRibbonButton5.Id = "adxRibbonButton_0133db5743cd49a1925f56947ba14c31";
            this.adxRibbonButton5.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton5.Ribbons = ADXRibbons.msrOutlookMailCompose;
            // 
            // adxRibbonTab3
            // 
            resources.ApplyResources(this.adxRibbonTab3, "adxRibbonTab3");
            this.adxRibbonTab3.Context = "Outlook.TabComposeTools";
            this.adxRibbonTab3.Controls.Add(this.adxRibbonGroup3);
            this.adxRibbonTab3.Id = "adxRibbonTab_6decd20273df44f398317c26d6cf415a";
            this.adxRibbonTab3.IdMso = "TabMessage";
            this.adxRibbonTab3.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonGroup3
            // 
            this.adxRibbonGroup3.Controls.Add(this.adxRibbonButton6);
            this.adxRibbonGroup3.Controls.Add(this.adxRibbonButton7);
            this.adxRibbonGroup3.Controls.Add(this.adxRibbonButton8);
            this.adxRibbonGroup3.Id = "adxRibbonGroup_2962d81d25d5499ab17b28786d99c6a7";
            this.adxRibbonGroup3.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup3.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButton6
            // 
            this.adxRibbonButton6.Id = "adxRibbonButton_af223d2f18954b06b8457887ca394c22";
            this.adxRibbonButton6.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton6.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButton7
            // 
            this.adxRibbonButton7.Id = "adxRibbonButton_f045f229bce74c05863ecb06a7f50fa1";
            this.adxRibbonButton7.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton7.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButton8
            // 
            this.adxRibbonButton8.Id = "adxRibbonButton_6cd1d7c2632644d9bbcc4a80570b8da5";
            this.adxRibbonButton8.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton8.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxOutlookEvents
            // 
            this.adxOutlookEvents.ItemSend += new ADXOlItemSend_EventHandler(this.adxOutlookEvents_ItemSend);
            this.adxOutlookEvents.InspectorActivate += new ADXOlInspector_EventHandler(this.adxOutlookEvents_InspectorActivate);
            this.adxOutlookEvents.InspectorClose += new ADXOlInspector_EventHandler(this.adxOutlookEvents_InspectorClose);
            this.adxOutlookEvents.NewExplorer += new ADXOlExplorer_EventHandler(this.adxOutlookEvents_NewExplorer);
            this.adxOutlookEvents.ExplorerActivate += new ADXOlExplorer_EventHandler(this.adxOutlookEvents_ExplorerActivate);
            this.adxOutlookEvents.ExplorerFolderSwitch += new ADXOlExplorer_EventHandler(this.adxOutlookEvents_ExplorerFolderSwitch);
            this.adxOutlookEvents.ExplorerClose += new ADXOlExplorer_EventHandler(this.adxOutlookEvents_ExplorerClose);
            this.adxOutlookEvents.ExplorerSelectionChange += new ADXOlExplorer_EventHandler(this.adxOutlookEvents_ExplorerSelectionChange);
            this.adxOutlookEvents.AttachmentContextMenuDisplay += new ADXOlContextMenu_EventHandler(this.adxOutlookEvents_AttachmentContextMenuDisplay);
            // 
            // adxOlFormsManager1
            // 
            this.adxOlFormsManager1.Items.Add(this.adxOlFormsCollectionItem1);
            this.adxOlFormsManager1.SetOwner(this);
            // 
            // adxOlExplorerMainMenu1
            // 
            resources.ApplyResources(this.adxOlExplorerMainMenu1, "adxOlExplorerMainMenu1");
            this.adxOlExplorerMainMenu1.CommandBarTag = "3bf2ca7d-5097-45d4-8e1c-880985f80be9";
            this.adxOlExplorerMainMenu1.Controls.Add(this.adxCommandBarPopup1);
            this.adxOlExplorerMainMenu1.Temporary = true;
            this.adxOlExplorerMainMenu1.UpdateCounter = 2;
            this.adxOlExplorerMainMenu1.UseForRibbon = true;
            // 
            // adxCommandBarPopup1
            // 
            resources.ApplyResources(this.adxCommandBarPopup1, "adxCommandBarPopup1");
            this.adxCommandBarPopup1.Controls.Add(this.adxCommandBarButton1);
            this.adxCommandBarPopup1.Controls.Add(this.adxCommandBarButton2);
            this.adxCommandBarPopup1.ControlTag = "dba3926f-998c-409d-bae1-2d28dff4c209";
            this.adxCommandBarPopup1.Temporary = true;
            // 
            // adxCommandBarButton1
            // 
            resources.ApplyResources(this.adxCommandBarButton1, "adxCommandBarButton1");
            this.adxCommandBarButton1.ControlTag = "f6148c75-2b58-457c-99f0-b5ac97cf798b";
            this.adxCommandBarButton1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxCommandBarButton1.Temporary = true;
            // 
            // adxCommandBarButton2
            // 
            resources.ApplyResources(this.adxCommandBarButton2, "adxCommandBarButton2");
            this.adxCommandBarButton2.ControlTag = "817eccae-a9a1-470f-8907-5068a29d685c";
            this.adxCommandBarButton2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxCommandBarButton2.Temporary = true;
            // 
            // adxOlInspectorCommandBar1
            // 
            resources.ApplyResources(this.adxOlInspectorCommandBar1, "adxOlInspectorCommandBar1");
            this.adxOlInspectorCommandBar1.CommandBarTag = "03dca48a-a645-419e-8954-36a9c4252ec3";
            this.adxOlInspectorCommandBar1.Controls.Add(this.adxCommandBarButton3);
            this.adxOlInspectorCommandBar1.Controls.Add(this.adxCommandBarButton4);
            this.adxOlInspectorCommandBar1.Controls.Add(this.adxCommandBarButton5);
            this.adxOlInspectorCommandBar1.Temporary = true;
            this.adxOlInspectorCommandBar1.UpdateCounter = 3;
            // 
            // adxCommandBarButton3
            // 
            resources.ApplyResources(this.adxCommandBarButton3, "adxCommandBarButton3");
            this.adxCommandBarButton3.ControlTag = "449b07cb-fa81-4dfb-b1f5-2db4c9bef116";
            this.adxCommandBarButton3.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxCommandBarButton3.Temporary = true;
            // 
            // adxCommandBarButton4
            // 
            resources.ApplyResources(this.adxCommandBarButton4, "adxCommandBarButton4");
            this.adxCommandBarButton4.ControlTag = "26bac29d-cadb-4513-912c-0aca8d47a3cb";
            this.adxCommandBarButton4.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxCommandBarButton4.Temporary = true;
            // 
            // adxCommandBarButton5
            // 
            resources.ApplyResources(this.adxCommandBarButton5, "adxCommandBarButton5");
            this.adxCommandBarButton5.ControlTag = "1b86854d-f227-4fd0-971d-ccb1dad4bbe6";
            this.adxCommandBarButton5.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxCommandBarButton5.Temporary = true;
            // 
            // adxContextMenu1
            // 
            resources.ApplyResources(this.adxContextMenu1, "adxContextMenu1");
            this.adxContextMenu1.CommandBarTag = "0d84801f-221d-42ca-a1b5-ed92d99eaa46";
            this.adxContextMenu1.Controls.Add(this.adxCommandBarButton6);
            this.adxContextMenu1.SupportedApp = ADXOfficeHostApp.ohaOutlook;
            this.adxContextMenu1.SupportedApps = ADXOfficeHostApp.ohaOutlook;
            this.adxContextMenu1.Temporary = true;
            this.adxContextMenu1.UpdateCounter = 4;
            // 
            // adxCommandBarButton6
            // 
            resources.ApplyResources(this.adxCommandBarButton6, "adxCommandBarButton6");
            this.adxCommandBarButton6.ControlTag = "4b54c5db-a4cc-496c-964c-f4973f85215f";
            this.adxCommandBarButton6.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxCommandBarButton6.Temporary = true;
            // 
            // adxRibbonContextMenu1
            // 
            this.adxRibbonContextMenu1.ContextMenuNames.AddRange(new string[] {
            "Outlook.Explorer.ContextMenuAttachments",
            "Outlook.Mail.Read.ContextMenuAttachments"});
            this.adxRibbonContextMenu1.Controls.Add(this.adxRibbonButton9);
            this.adxRibbonContextMenu1.Ribbons = ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButton9
            // 
            resources.ApplyResources(this.adxRibbonButton9, "adxRibbonButton9");
            this.adxRibbonButton9.Id = "adxRibbonButton_04e2bda14f874079ba52c0cddad7662b";
            this.adxRibbonButton9.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton9.Ribbons = ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookExplorer;
            // 
            // AddinModule
            // 
            resources.ApplyResources(this, "$this");
            this.SupportedApps = ADXOfficeHostApp.ohaOutlook;
            this.AddinInitialize += new ADXEvents_EventHandler(this.AddinModule_AddinInitialize);
            this.AddinStartupComplete += new ADXEvents_EventHandler(this.AddinModule_AddinStartupComplete);
            this.AddinBeginShutdown += new ADXEvents_EventHandler(this.AddinModule_AddinBeginShutdown);
            this.OnSendMessage += new ADXSendMessage_EventHandler(this.AddinModule_OnSendMessage);
            this.OnUnregister += new System.EventHandler(this.AddinModule_OnUnregister);
        }

        #endregion
    }
}
