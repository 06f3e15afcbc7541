/*
 * Connects ribbon and menu buttons in Word, Excel and PowerPoint to a remote drive. Files are
 * saved into a random temporary folder for each host, uploaded, and downloaded there for editing.
 * FileMapping links each local copy's full path to its remote path: upload and download add
 * entries, and the host save events check it so that saving a mapped file uploads it again.
 * Account, server and proxy settings are read from a shared config copy under the user's Documents
 * folder before each server call. Expected refusals travel as NotSupportedException and are shown
 * as warnings; other exceptions are shown as errors and traced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Win32;

using AddinExpress.MSO;

using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

using Lanverio.LibCloud;
using Lanverio.LibCommon;
using Lanverio.OfficeAddin.Forms;
using Ofc = Microsoft.Office.Core;

namespace Lanverio.OfficeAddin
{
    [ProgId("Lanverio.OfficeAddin.AddinModule")]
    [Guid("D0C2C00C-6A23-4CAE-AB06-4AB59319F13D")]
    public partial class AddinModule : ADXAddinModule
    {

        /// <summary>
        /// Custom message id that AddinModule_AddinStartupComplete passes to SendMessage and
        /// AddinModule_OnSendMessage compares against; both sides must use this same value for the
        /// welcome dialog to appear.
        /// </summary>
        public static int WELCOME_MESSAGE = 1025;

        /// <summary>
        /// Set just before a save that the add-in itself starts on a mapped workbook. The
        /// WorkbookBeforeSave pass raised by that Save then resets it and skips its upload, so the
        /// workbook is uploaded once and not twice.
        /// </summary>
        private bool IsWorkbookSaved;
        /// <summary>
        /// Carries the decision made in PresentationBeforeSave over to PresentationSave. The name
        /// check must run before the save, where it can still cancel, but the upload must wait
        /// until PowerPoint has written the file.
        /// </summary>
        private bool NeedUploadPresentation;

        /// <summary>
        /// Keys are full paths of local working copies and values are their remote paths. Entries
        /// are added after an upload or download returns OK, and removed when one returns Ignore or
        /// when CheckFileName rejects a full path. At shutdown the parent folder of every key is
        /// deleted.
        /// </summary>
        public Dictionary<string, string> FileMapping = new Dictionary<string, string>();

        /// <summary>
        /// Runs once when the host loads the add-in. It builds the designer components, attaches
        /// every button and save event to the handlers below, and opens the trace log. The handlers
        /// are attached here in code, so the five ribbon buttons and nine command bar buttons can
        /// share five click methods.
        /// </summary>
        public AddinModule()
        {
            //設定visual style
            System.Windows.Forms.Application.EnableVisualStyles();

            InitializeComponent();

            // Only the save and open ribbon buttons are made large; the other three keep the size
            // set by the designer.
            adxRibbonButton1.Size = ADXRibbonXControlSize.RibbonXControlSizeLarge;
            adxRibbonButton2.Size = ADXRibbonXControlSize.RibbonXControlSizeLarge;

            // 綁定按鈕事件
            adxRibbonButton1.OnClick += new ADXRibbonOnAction_EventHandler(saveRibbonButton_OnClick);
            adxRibbonButton2.OnClick += new ADXRibbonOnAction_EventHandler(openRibbonButton_OnClick);
            adxRibbonButton3.OnClick += new ADXRibbonOnAction_EventHandler(shareRibbonButton_OnClick);
            adxRibbonButton4.OnClick += new ADXRibbonOnAction_EventHandler(settingRibbonButton_OnClick);
            adxRibbonButton5.OnClick += new ADXRibbonOnAction_EventHandler(helpRibbonButton_OnClick);
            // Command bar buttons 1–3 are the toolbar's save, open and share. Buttons 4–9 sit in
            // the per-host main menus, and each of those menus offers only settings and help, so
            // 4/6/8 and 5/7/9 reuse the same two handlers.
            adxCommandBarButton1.Click += new ADXClick_EventHandler(saveButton_Click);
            adxCommandBarButton2.Click += new ADXClick_EventHandler(openButton_Click);
            adxCommandBarButton3.Click += new ADXClick_EventHandler(shareButton_Click);
            adxCommandBarButton4.Click += new ADXClick_EventHandler(settingButton_Click);
            adxCommandBarButton5.Click += new ADXClick_EventHandler(helpButton_Click);
            adxCommandBarButton6.Click += new ADXClick_EventHandler(settingButton_Click);
            adxCommandBarButton7.Click += new ADXClick_EventHandler(helpButton_Click);
            adxCommandBarButton8.Click += new ADXClick_EventHandler(settingButton_Click);
            adxCommandBarButton9.Click += new ADXClick_EventHandler(helpButton_Click);

            // 綁定文件存檔事件
            adxWordEvents.DocumentBeforeSave += new ADXHostBeforeSave_EventHandler(adxEvents_BeforeSave);
            // Word and Excel share one before-save handler, which tells the host object apart by
            // casting it. PowerPoint uses a separate pair of events, one before the save and one
            // after.
            adxExcelEvents.WorkbookBeforeSave += new ADXHostBeforeSave_EventHandler(adxEvents_BeforeSave);
            adxPowerPointEvents.PresentationBeforeSave += new ADXHostBeforeAction_EventHandler(adxPowerPointEvents_PresentationBeforeSave);
            adxPowerPointEvents.PresentationSave += new ADXHostActiveObject_EventHandler(adxPowerPointEvents_PresentationSave);

            // 設定應用資料路徑
            string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), AddinName);
            // CreateDirectory leaves an existing folder as it is, so later loads reuse the same
            // folder. The trace log below needs this folder to exist.
            Directory.CreateDirectory(dataPath);

            // 設定 Trace
            AddinTraceListener listener = new AddinTraceListener(Path.Combine(dataPath, "trace.log"));
            // AutoFlush writes each trace line to trace.log immediately instead of holding it in a
            // buffer.
            Trace.Listeners.Add(listener);
            Trace.AutoFlush = true;
        }
																	  
		#region events
		
        /// <summary>
        /// Each host property is null unless the add-in runs inside that host, so at most one of
        /// the three blocks below runs. A file that is new (FullName equals Name) or not yet mapped
        /// gets a save dialog and a first upload. A mapped file is saved again and re-uploaded
        /// through the save path of its host.
        /// </summary>
        private void saveButton_Click(object sender)
        {
            var wordApp = CurrentInstance.WordApp;
            var excelApp = CurrentInstance.ExcelApp;
            var powerPointApp = CurrentInstance.PowerPointApp;

            try
            {
                // Throws NotSupportedException when the username, password or server is missing,
                // which lands in the warning branch below before any dialog opens.
                CheckAccountSettings();

                if (wordApp != null)
                {
                    var document = wordApp.ActiveDocument;
                    // FullName equals Name only for a document that has no folder part yet, i.e.
                    // one never saved to disk.
                    if (document.FullName == document.Name || !FileMapping.ContainsKey(document.FullName))
                    {
                        var fileInfo = new FileInfo(document.Name);
                        var form = new SaveFileForm();
                        // Prefills the dialog with the current name minus its extension; the
                        // extension is added back after the dialog closes.
                        form.FileName = Path.GetFileNameWithoutExtension(fileInfo.Name);

                        // 文件附檔名為asd時，fileInfo.Extension會抓不到文件名稱
                        // 解決方式為取得Word應用程式的ActiveWindow.Caption
                        if (fileInfo.Extension.ToLower() == ".asd")
                        {
                            form.FileName = Path.GetFileNameWithoutExtension(wordApp.ActiveWindow.Caption);
                        }
                        SetWindowStartPosition(form);
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            var fileName = form.FileName;
                            // New documents and .asd files take their extension from the save
                            // format. Open XML adds ".docx", the binary Word 97–2003 format adds
                            // ".doc", and any other format leaves the chosen name as typed.
                            // Example: "Report" with wdFormatXMLDocument becomes "Report.docx". A
                            // document already on disk keeps its own extension.
                            if (document.FullName == document.Name || fileInfo.Extension.ToLower() == ".asd")
                            {
                                if (document.SaveFormat == (int)Word.WdSaveFormat.wdFormatXMLDocument)
                                {
                                    fileName += ".docx";
                                }
                                else if (document.SaveFormat == (int)Word.WdSaveFormat.wdFormatDocument)
                                {
                                    fileName += ".doc";
                                }
                            }
                            else
                            {
                                fileName += fileInfo.Extension;
                            }

                            // Asks the server for its version and filename filters. A blocked name
                            // or a server that is too old throws NotSupportedException before
                            // anything is written.
                            CheckFileName(fileName);

                            // Each save goes into a fresh random subfolder of the Word data
                            // folder, so files with equal names never collide. The whole subfolder
                            // can then be deleted at shutdown.
                            string tempPath = Path.Combine(WordDataPath, Path.GetRandomFileName());
                            Directory.CreateDirectory(tempPath);
                            string saveAs = Path.Combine(tempPath, fileName);
                            // SaveAs switches the document over to the new copy, so the FullName
                            // and Name read below already refer to the file in the temporary
                            // folder.
                            document.SaveAs(saveAs, document.SaveFormat);

                            string localFilePath = document.FullName;
                            // The remote path is a plain concatenation, so RemotePath must end
                            // with its own separator. For example, "/docs/" and "Report.docx" give
                            // "/docs/Report.docx".
                            string remoteFilePath = string.Format("{0}{1}", form.RemotePath, document.Name);
                            // A successful upload records the temporary path in FileMapping. That
                            // entry is what makes later saves of this document upload again.
                            UploadWithProgress(localFilePath, remoteFilePath);
                        }
                    }
                    else
                    {
                        try
                        {
                            // For a mapped document the upload is done by adxEvents_BeforeSave,
                            // which this Save raises. Errors thrown by Save itself are swallowed
                            // here.
                            document.Save();
                        }
                        catch (Exception) { }
                    }

                }

                if (excelApp != null)
                {
                    var workbook = excelApp.ActiveWorkbook;
                    // Same decision as for Word: unsaved or unmapped workbooks go through the
                    // dialog, and mapped ones are saved and uploaded directly.
                    if (workbook.FullName == workbook.Name || !FileMapping.ContainsKey(workbook.FullName))
                    {
                        var fileInfo = new FileInfo(workbook.Name);
                        var form = new SaveFileForm();
                        form.FileName = Path.GetFileNameWithoutExtension(fileInfo.Name);

                        SetWindowStartPosition(form);
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            var fileName = form.FileName;
                            // For a new workbook, only the Open XML format (.xlsx) and the Excel
                            // 97–2003 format (.xls) add an extension.
                            if (workbook.FullName == workbook.Name)
                            {
                                if (workbook.FileFormat == Excel.XlFileFormat.xlOpenXMLWorkbook)
                                {
                                    fileName += ".xlsx";
                                }
                                else if (workbook.FileFormat == Excel.XlFileFormat.xlExcel8)
                                {
                                    fileName += ".xls";
                                }
                            }
                            else
                            {
                                fileName += fileInfo.Extension;
                            }

                            CheckFileName(fileName);

                            string tempPath = Path.Combine(ExcelDataPath, Path.GetRandomFileName());
                            Directory.CreateDirectory(tempPath);
                            string saveAs = Path.Combine(tempPath, fileName);
                            // As with Word, SaveAs rebinds the workbook to the temporary copy
                            // before its FullName and Name are read.
                            workbook.SaveAs(saveAs, workbook.FileFormat);

                            string localFilePath = workbook.FullName;
                            string remoteFilePath = string.Format("{0}{1}", form.RemotePath, workbook.Name);
                            UploadWithProgress(localFilePath, remoteFilePath);
                        }
                    }
                    else
                    {
                        // Set before Save so the WorkbookBeforeSave pass raised by that Save
                        // resets the flag without uploading. The explicit UploadFileMapping below
                        // is then the only upload.
                        IsWorkbookSaved = true;
                        workbook.Save();
                        UploadFileMapping(workbook.FullName);
                    }
                }

                if (powerPointApp != null)
                {
                    var presentation = powerPointApp.ActivePresentation;
                    if (presentation.FullName == presentation.Name || !FileMapping.ContainsKey(presentation.FullName))
                    {
                        var fileInfo = new FileInfo(presentation.Name);
                        var form = new SaveFileForm();
                        form.FileName = Path.GetFileNameWithoutExtension(fileInfo.Name);

                        SetWindowStartPosition(form);
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            var fileName = form.FileName;
                            // Defaults to the Open XML format. The branches below switch to the
                            // binary format for hosts older than major version 12 and for existing
                            // .ppt files.
                            PowerPoint.PpSaveAsFileType saveFormat = PowerPoint.PpSaveAsFileType.ppSaveAsOpenXMLPresentation;
                            if (presentation.FullName == presentation.Name)
                            {
                                // Application.Version is a string such as "16.0". Major version 12
                                // and later save as .pptx, so a host reporting "11.0" gets a .ppt
                                // in the binary format.
                                Version version = new Version(powerPointApp.Version);
                                if (version.Major >= 12)
                                {
                                    fileName += ".pptx";
                                }
                                else
                                {
                                    // Office 2003
                                    saveFormat = PowerPoint.PpSaveAsFileType.ppSaveAsPresentation;

                                    fileName += ".ppt";
                                }
                            }
                            else
                            {
                                fileName += fileInfo.Extension;
                                // A local binary .ppt keeps its format along with its extension.
                                if (fileInfo.Extension.Equals(".ppt", StringComparison.OrdinalIgnoreCase))
                                {
                                    saveFormat = PowerPoint.PpSaveAsFileType.ppSaveAsPresentation;
                                }
                            }

                            CheckFileName(fileName);

                            string tempPath = Path.Combine(PowerPointDataPath, Path.GetRandomFileName());
                            Directory.CreateDirectory(tempPath);
                            string saveAs = Path.Combine(tempPath, fileName);
                            // The format chosen above is passed explicitly, so the extension added
                            // to fileName and the written format stay in step.
                            presentation.SaveAs(saveAs, saveFormat, Ofc::MsoTriState.msoTriStateMixed);

                            string localFilePath = presentation.FullName;
                            string remoteFilePath = string.Format("{0}{1}", form.RemotePath, presentation.Name);
                            UploadWithProgress(localFilePath, remoteFilePath);
                        }
                    }
                    else
                    {
                        try
                        {
                            // For a mapped presentation, the upload is done by the
                            // PresentationBeforeSave and PresentationSave handlers raised by this
                            // Save. Errors thrown by Save are ignored.
                            presentation.Save();
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch (NotSupportedException ex)
            {
                // Resource messages may contain the two characters backslash and n, which are
                // turned into real line breaks before display. Expected refusals (missing account,
                // old server, blocked name) arrive here and are not traced.
                MessageBox.Show(
                    ex.Message.Replace("\\n", System.Environment.NewLine),
                    AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                // Any other failure is shown as an error and written with its stack trace to
                // trace.log.
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Lets the user pick a remote file, downloads it into a fresh temporary folder for the
        /// current host, and opens it there. The download records the pair of local and remote
        /// paths, so later saves upload back to the same remote path.
        /// </summary>
        private void openButton_Click(object sender)
        {
            var wordApp = CurrentInstance.WordApp;
            var excelApp = CurrentInstance.ExcelApp;
            var powerPointApp = CurrentInstance.PowerPointApp;

            try
            {
                CheckAccountSettings();

                var form = new FileBrowserForm();
                SetWindowStartPosition(form);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    var node = form.SelectedTreeNode;
                    string localFilePath = null;
                    // The selected tree node carries the remote path in Name and the display file
                    // name in Text; Text becomes the local file name.
                    string remoteFilePath = node.Name;

                    var drive = CurrentInstance.GetDriveInstance();
                    drive.CheckScheme();
                    // Stores the scheme of the server address in the local settings if it has
                    // changed. The version check that follows refuses servers older than 2.1
                    // before anything is downloaded.
                    CheckSchemeSettings(drive);

                    var systemInfo = (HBSystemInfo)drive.SystemInfo().Data;
                    CheckServerVersion(systemInfo);

                    if (wordApp != null)
                    {
                        string tempPath = Path.Combine(WordDataPath, Path.GetRandomFileName());
                        Directory.CreateDirectory(tempPath);
                        // CombineInFolder throws if the node text would resolve to a path outside
                        // the new temporary folder.
                        localFilePath = CombineInFolder(tempPath, node.Text);
                        if (DownloadWithProgress(remoteFilePath, localFilePath) == DialogResult.OK)
                        {
                            // Opened only when the progress form reports OK.
                            wordApp.Application.Documents.Open(localFilePath);
                        }
                    }

                    if (excelApp != null)
                    {
                        string tempPath = Path.Combine(ExcelDataPath, Path.GetRandomFileName());
                        Directory.CreateDirectory(tempPath);
                        localFilePath = CombineInFolder(tempPath, node.Text);
                        if (DownloadWithProgress(remoteFilePath, localFilePath) == DialogResult.OK)
                        {
                            excelApp.Application.Workbooks.Open(localFilePath);
                        }
                    }

                    if (powerPointApp != null)
                    {
                        string tempPath = Path.Combine(PowerPointDataPath, Path.GetRandomFileName());
                        Directory.CreateDirectory(tempPath);
                        localFilePath = CombineInFolder(tempPath, node.Text);
                        if (DownloadWithProgress(remoteFilePath, localFilePath) == DialogResult.OK)
                        {
                            // Presentations.Open arguments: not read-only, not untitled, and with
                            // a window.
                            powerPointApp.Presentations.Open(localFilePath, Ofc::MsoTriState.msoFalse, Ofc::MsoTriState.msoFalse, Ofc::MsoTriState.msoTrue);
                        }
                    }
                }
            }
            catch (NotSupportedException ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Resolves name inside folder and returns the full path, or throws ArgumentException. The
        /// folder is normalised to end in exactly one separator, so the prefix test cannot match a
        /// sibling folder whose name only starts the same way.
        /// </summary>
        private static string CombineInFolder(string folder, string name)
        {
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(fullFolder, name));
            // The resolved path must start with the folder plus its separator (compared
            // case-insensitively, as Windows paths are) and must be longer than it. Example:
            // folder "C:\d\x1" with name "..\a.docx" resolves to "C:\d\a.docx", which lacks the
            // prefix "C:\d\x1\". An empty name resolves to the folder itself and fails the length
            // test. A rooted name also fails, because Path.Combine then returns it unchanged.
            if (!fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase) || fullPath.Length == fullFolder.Length)
            {
                throw new ArgumentException("Invalid file name: " + name, "name");
            }
            return fullPath;
        }

        /// <summary>
        /// Opens the share dialog for the remote copy of the active file. Only files already in
        /// FileMapping can be shared; for any other file a save-first notice is shown and the
        /// method returns without opening the dialog.
        /// </summary>
        private void shareButton_Click(object sender)
        {
            // 設定執行緒的UICulture
            Thread.CurrentThread.CurrentUICulture = CurrentInstance.GetUICulture();

            var wordApp = CurrentInstance.WordApp;
            var excelApp = CurrentInstance.ExcelApp;
            var powerPointApp = CurrentInstance.PowerPointApp;

            try
            {
                CheckAccountSettings();

                // Stays empty only when no host property is set, in which case the share dialog
                // gets an empty remote path.
                string remotePath = string.Empty;

                if (wordApp != null)
                {
                    var document = wordApp.ActiveDocument;
                    if (!FileMapping.ContainsKey(document.FullName))
                    {
                        MessageBox.Show(TextResource.SaveFirstMessage, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    remotePath = FileMapping[document.FullName];
                }

                if (excelApp != null)
                {
                    var workbook = excelApp.ActiveWorkbook;
                    if (!FileMapping.ContainsKey(workbook.FullName))
                    {
                        MessageBox.Show(TextResource.SaveFirstMessage, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    remotePath = FileMapping[workbook.FullName];
                }

                if (powerPointApp != null)
                {
                    var presentation = powerPointApp.ActivePresentation;
                    if (!FileMapping.ContainsKey(presentation.FullName))
                    {
                        MessageBox.Show(TextResource.SaveFirstMessage, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    remotePath = FileMapping[presentation.FullName];
                }

                var form = new ShareFileForm(remotePath);
                SetWindowStartPosition(form);
                form.ShowDialog();
            }
            catch (NotSupportedException ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows the settings dialog at the active window. It skips the account check, so it also
        /// works before any account is configured.
        /// </summary>
        private void settingButton_Click(object sender)
        {
            var form = new SettingForm();
            SetWindowStartPosition(form);
            form.ShowDialog();
        }

        /// <summary>
        /// Opens the HTML help in the add-in's DLL folder. When help.zip is present there, its
        /// contents are first extracted into that same folder through the Windows Shell, answering
        /// yes to every overwrite prompt. This extraction repeats on each click for as long as the
        /// zip exists.
        /// </summary>
        private void helpButton_Click(object sender)
        {
            try
            {
                string path = Path.GetDirectoryName(typeof(AddinModule).Assembly.Location);
                string htmlPath = Path.Combine(path, "Responsive_HTML5\\index.htm");

                string resourcePath = Path.Combine(path, "help.zip");
                if (File.Exists(resourcePath))
                {
                    // Shell.Application is created late-bound by its ProgID. Its NameSpace method
                    // opens both the plain folder and the zip file as Shell folders, which is how
                    // the zip's items can be copied out with CopyHere.
                    Type shellType = Type.GetTypeFromProgID("Shell.Application");
                    object shell = Activator.CreateInstance(shellType);

                    Shell32.Folder destFolder = (Shell32.Folder)shellType.InvokeMember("NameSpace", System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[] { path });
                    Shell32.Folder sourceFolder = (Shell32.Folder)shellType.InvokeMember("NameSpace", System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[] { resourcePath });
                    destFolder.CopyHere(sourceFolder.Items(), 0x10); // 0x10: All Yes to dialog box
                }

                // Process.Start hands the .htm path to its default handler. If the file is
                // missing, the exception is shown as a warning.
                System.Diagnostics.Process.Start(htmlPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Runs before Word or Excel saves. Only files already on disk (FullName differs from Name)
        /// and present in FileMapping are handled. For those, the name is checked again against the
        /// server filters, the file is saved, and the saved copy is uploaded to its mapped remote
        /// path.
        /// </summary>
        private void adxEvents_BeforeSave(object sender, ADXHostBeforeSaveEventArgs e)
        {
            // The host object is either a Word document or an Excel workbook. The cast that does
            // not fit yields null, so at most one branch below runs.
            var document = e.HostObject as Word.Document;
            var workbook = e.HostObject as Excel.Workbook;

            try
            {
                if (document != null && document.FullName != document.Name)
                {
                    if (FileMapping.ContainsKey(document.FullName))
                    {
                        // CheckFileName gets the full path here, so a blocked name also drops this
                        // file's mapping, and later saves of the file stop uploading.
                        CheckFileName(document.FullName);
                        document.Save();
                        UploadFileMapping(document.FullName);
                    }
                }
                if (workbook != null && workbook.FullName != workbook.Name)
                {
                    if (FileMapping.ContainsKey(workbook.FullName))
                    {
                        CheckFileName(workbook.FullName);
                        // Guard against re-entry. The first pass sets the flag and calls Save,
                        // which raises this handler again; that inner pass sees true, resets the
                        // flag and returns, so the upload happens once. A save started by
                        // saveButton_Click arrives with the flag already true and is skipped the
                        // same way.
                        if (!IsWorkbookSaved)
                        {
                            IsWorkbookSaved = true;
                            workbook.Save();
                            UploadFileMapping(workbook.FullName);
                        }
                        else
                        {
                            IsWorkbookSaved = false;
                        }
                    }
                }
            }
            catch (NotSupportedException ex)
            {
                // The host's save is cancelled only for a refused check; other exceptions are
                // reported but the save goes on.
                e.Cancel = true;
                MessageBox.Show(
                    ex.Message.Replace("\\n", System.Environment.NewLine),
                    AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Decides before a PowerPoint save whether the file should be uploaded afterwards. The
        /// upload itself waits for PresentationSave, when the file is on disk.
        /// </summary>
        private void adxPowerPointEvents_PresentationBeforeSave(object sender, ADXHostBeforeActionEventArgs e)
        {
            var presentation = e.HostObject as PowerPoint.Presentation;

            try
            {
                if (presentation != null)
                {
                    // Unsaved or unmapped presentations clear the flag, so an earlier decision
                    // does not carry over to them.
                    if (presentation.FullName != presentation.Name && FileMapping.ContainsKey(presentation.FullName))
                    {
                        CheckFileName(presentation.FullName);
                        NeedUploadPresentation = true;
                    }
                    else
                    {
                        NeedUploadPresentation = false;
                    }
                }
            }
            catch (NotSupportedException ex)
            {
                e.Cancel = true;
                MessageBox.Show(
                    ex.Message.Replace("\\n", System.Environment.NewLine),
                    AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// After PowerPoint has written the file, uploads it when the before-save pass approved it
        /// and the mapping still exists.
        /// </summary>
        private void adxPowerPointEvents_PresentationSave(object sender, object hostObj)
        {
            var presentation = hostObj as PowerPoint.Presentation;

            try
            {
                if (presentation != null)
                {
                    if (presentation.FullName != presentation.Name)
                    {
                        if (FileMapping.ContainsKey(presentation.FullName))
                        {
                            if (NeedUploadPresentation)
                            {
                                UploadFileMapping(presentation.FullName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// The five ribbon handlers only forward to the command bar click handlers, so the ribbon
        /// and the classic menus behave the same. control and pressed are not used.
        /// </summary>
        private void saveRibbonButton_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            saveButton_Click(sender);
        }

        private void openRibbonButton_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            openButton_Click(sender);
        }

        private void shareRibbonButton_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            shareButton_Click(sender);
        }

        private void settingRibbonButton_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            settingButton_Click(sender);
        }

        private void helpRibbonButton_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            helpButton_Click(sender);
        }
		#endregion
        #region AddinExpress Add-in Module
																				  
        // Required by Add-in Express - do not modify
        // the methods within this region
     
        public override System.ComponentModel.IContainer GetContainer()
        {
            // Creates the container on first use when the designer has not set one.
            if (components == null)
                components = new System.ComponentModel.Container();
            return components;
        }
     
        /// <summary>
        /// Called by COM registration (for example by regasm) when the assembly is registered; the
        /// work is delegated to Add-in Express.
        /// </summary>
        [ComRegisterFunctionAttribute]
        public static void AddinRegister(Type t)
        {
            ADXAddinModule.ADXRegister(t);
        }
     
        [ComUnregisterFunctionAttribute]
        public static void AddinUnregister(Type t)
        {
            ADXAddinModule.ADXUnregister(t);
        }
     
        public override void UninstallControls()
        {
            base.UninstallControls();
        }
     
        /// <summary>
        /// Hides the base property and returns this module type. The as-cast yields null if the
        /// current instance is a different module type.
        /// </summary>
        public static new AddinModule CurrentInstance
        {
            get
            {
                return (ADXAddinModule.CurrentInstance as AddinModule);
            }
        }

        #endregion
		
        /// <summary>
        /// Each of these three properties casts the host application to one Office type. Only the
        /// property that matches the running host is non-null, and the click handlers use that to
        /// choose their branch.
        /// </summary>
        public Excel._Application ExcelApp
        {
            get
            {
                return HostApplication as Excel._Application;
            }
        }

        public Word._Application WordApp
        {
            get
            {
                return HostApplication as Word._Application;
            }
        }

        public PowerPoint._Application PowerPointApp
        {
            get
            {
                return HostApplication as PowerPoint._Application;
            }
        }

        /// <summary>
        /// Places a dialog centred on the active window rectangle. Example: a 1000×800 area at
        /// (100, 50) and a 400×300 form give Left = 100 + 300 = 400 and Top = 50 + 250 = 300.
        /// </summary>
        public void SetWindowStartPosition(Form form)
        {
            form.StartPosition = FormStartPosition.Manual;
            Rectangle rect = Util.GetActiveRectangle();
            int w = rect.Width;
            int h = rect.Height;
            int top = rect.Top;
            int left = rect.Left;

            // When the form is not narrower than the area, it is placed 20 pixels in from the
            // area's left edge instead of centred; when it is not shorter, its top is aligned with
            // the area's top.
            if (w > form.Width)
            {
                form.Left = left + (w - form.Width) / 2;
            }
            else
            {
                form.Left = left + 20;
            }

            if (h > form.Height)
            {
                form.Top = top + (h - form.Height) / 2;
            }
            else
            {
                form.Top = top;
            }
        }

        /// <summary>
        /// Same folder the constructor creates: the user's Documents folder plus the add-in name.
        /// The host subfolders below are created at startup, and each one gets a random subfolder
        /// per file.
        /// </summary>
        public string DataFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), AddinName);
            }
        }

        public string WordDataPath
        {
            get
            {
                return Path.Combine(DataFolder, "Word");
            }
        }

        public string ExcelDataPath
        {
            get
            {
                return Path.Combine(DataFolder, "Excel");
            }
        }

        public string PowerPointDataPath
        {
            get
            {
                return Path.Combine(DataFolder, "PowerPoint");
            }
        }

        /// <summary>
        /// Starts from the invariant culture (empty name) and switches according to registry flags
        /// under the current user's key. zh-TW is tested after zh-CN, so it wins when both flags
        /// are 1. A missing key makes OpenSubKey return null and the next call throw; that error is
        /// traced and the invariant culture is returned.
        /// </summary>
        public CultureInfo GetUICulture()
        {
            CultureInfo uiCulture = new CultureInfo(string.Empty);
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(@"Software\Lanverio\ArkEase Pro for Office");
                // GetValue returns the default 0 when the value is absent. The int cast expects a
                // DWORD value; any other type throws and ends in the catch.
                if ((int)key.GetValue("zh-CN", 0) == 1)
                {
                    uiCulture = new CultureInfo("zh-CN");
                }
                if ((int)key.GetValue("zh-TW", 0) == 1)
                {
                    uiCulture = new CultureInfo("zh-TW");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return uiCulture;
        }

        /// <summary>
        /// Builds a new drive client from the shared config on every call, so settings changed from
        /// another host are picked up. Proxy credentials are applied whenever IsAuthProxy is set,
        /// independently of IsUseProxy.
        /// </summary>
        public Drive GetDriveInstance()
        {
            var settings = (Properties.Settings)CurrentInstance.ReadFromSharedConfig();
            Drive drive = new Drive(settings.Username, settings.Password, settings.ServerAddress, settings.Protocol);

            if (settings.IsUseProxy)
            {
                drive.SetProxy(settings.ProxyAddress, settings.ProxyPort);
            }

            if (settings.IsAuthProxy)
            {
                drive.SetProxyAuth(settings.ProxyAuthUsername, settings.ProxyAuthPassword);
            }

            return drive;
        }

        /// <summary>
        /// Same construction as GetDriveInstance, for the Drive2 type.
        /// </summary>
        public Drive2 GetDrive2Instance()
        {
            var settings = (Properties.Settings)CurrentInstance.ReadFromSharedConfig();
            Drive2 drive = new Drive2(settings.Username, settings.Password, settings.ServerAddress, settings.Protocol);

            if (settings.IsUseProxy)
            {
                drive.SetProxy(settings.ProxyAddress, settings.ProxyPort);
            }

            if (settings.IsAuthProxy)
            {
                drive.SetProxyAuth(settings.ProxyAuthUsername, settings.ProxyAuthPassword);
            }

            return drive;
        }

        public void CheckServerVersion(HBSystemInfo info)
        {
            Version version = new Version(2, 1);
            // The message names the ribbon group caption and the minimum version; ToString(2)
            // formats it as "2.1".
            string message = string.Format(TextResource.NotSupportedMessage, adxRibbonGroup1.Caption, version.ToString(2));

            // A server that reports no version is refused the same way as an old one. Example:
            // "2.0.9" is below 2.1 and throws, while "2.1" or "3.0" passes.
            if (info.Version == null)
            {
                throw new NotSupportedException(message);
            }

            if (new Version(info.Version) < version)
            {
                throw new NotSupportedException(message);
            }
        }

        /// <summary>
        /// Refuses a file name that the server's filename filters block. Each filter is a wildcard
        /// pattern turned into a case-insensitive regex. Before that, the scheme setting is synced
        /// and the server version is checked, so every name check also makes a server round trip.
        /// </summary>
        public void CheckFileName(string fileName)
        {
            var drive = GetDriveInstance();
            CheckSchemeSettings(drive);

            var systemInfo = (HBSystemInfo)drive.SystemInfo().Data;
            CheckServerVersion(systemInfo);

            List<string> patternList = systemInfo.FilenameFilter;
            List<Regex> regexList = new List<Regex>();
            foreach (var pattern in patternList)
            {
                // Dots are escaped first, so the "." that the "*" replacement brings in is not
                // escaped again. Example: "*.exe" becomes ".*[.]{1}exe", and each "?" becomes
                // exactly one character of any kind.
                Regex regex = new Regex(
                    pattern.Replace(".", "[.]{1}").Replace("*", ".*").Replace("?", @"[\w\W]{1}"),
                    RegexOptions.IgnoreCase);

                regexList.Add(regex);
            }

            FileInfo fileInfo = new FileInfo(fileName);
            foreach (var regex in regexList)
            {
                // The regex is not anchored, so a match anywhere in the name counts: ".*[.]{1}exe"
                // also matches "a.exe.docx". Only the file name is tested, not its folder.
                Match match = regex.Match(fileInfo.Name);
                if (match.Success)
                {
                    // Removes an entry only when fileName is a full-path key. The bare names
                    // passed by saveButton_Click are not keys, so nothing is removed in that case.
                    FileMapping.Remove(fileName);
                    throw new NotSupportedException(string.Format(Lanverio.LibCommon.TextResource.NotAllowUpload, fileInfo.Name));
                }
            }
        }

         public void CheckSchemeSettings(Drive drive)
         {
             UriBuilder builder = new UriBuilder(drive.Server);
             if (Properties.Settings.Default.Protocol != builder.Scheme)
             {
                 Properties.Settings.Default.Protocol = builder.Scheme;
                 Properties.Settings.Default.Save();
                 Properties.Settings.Default.Reload();
             }
         }

        private void CheckAccountSettings()
        {
            var settings = (Properties.Settings)CurrentInstance.ReadFromSharedConfig();
            if (string.IsNullOrEmpty(settings.Username)
                || string.IsNullOrEmpty(settings.Password)
                || string.IsNullOrEmpty(settings.ServerAddress))
            {
                throw new NotSupportedException(Lanverio.LibCommon.TextResource.ConfigureFirst);
            }
        }

        /// <summary>
        /// Runs before the ribbon is built. It reapplies the ribbon button captions from resources
        /// in the culture chosen by the registry, then attaches 64×64 icons. Images are added in
        /// button order, so index n belongs to adxRibbonButton(n+1). Any failure is only traced,
        /// and the buttons keep what the designer set.
        /// </summary>
        private void AddinModule_OnRibbonBeforeCreate(object sender, string ribbonId)
        {
            try
            {
                CultureInfo culture = GetUICulture();

                ComponentResourceManager resources = new ComponentResourceManager(typeof(AddinModule));
                resources.ApplyResources(this.adxRibbonButton1, "adxRibbonButton1", culture);
                resources.ApplyResources(this.adxRibbonButton2, "adxRibbonButton2", culture);
                resources.ApplyResources(this.adxRibbonButton3, "adxRibbonButton3", culture);
                resources.ApplyResources(this.adxRibbonButton4, "adxRibbonButton4", culture);
                resources.ApplyResources(this.adxRibbonButton5, "adxRibbonButton5", culture);

                ImageList imageList = new ImageList();
                imageList.ImageSize = new Size(64, 64);
                imageList.ColorDepth = ColorDepth.Depth32Bit;
                imageList.Images.Add(ImageResource.save_64x64);
                imageList.Images.Add(ImageResource.open_64x64);
                imageList.Images.Add(ImageResource.share_64x64);
                imageList.Images.Add(Lanverio.LibCommon.ImageResource.setting_64x64);
                imageList.Images.Add(Lanverio.LibCommon.ImageResource.help_64x64);

                this.adxRibbonButton1.ImageList = imageList;
                this.adxRibbonButton1.Image = 0;
                this.adxRibbonButton2.ImageList = imageList;
                this.adxRibbonButton2.Image = 1;
                this.adxRibbonButton3.ImageList = imageList;
                this.adxRibbonButton3.Image = 2;
                this.adxRibbonButton4.ImageList = imageList;
                this.adxRibbonButton4.Image = 3;
                this.adxRibbonButton5.ImageList = imageList;
                this.adxRibbonButton5.Image = 4;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        private void adxRibbonCommand1_OnAction(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e)
        {
        }

        private void UploadFileMapping(string localFilePath)
        {
            // Expects localFilePath to be mapped; otherwise the indexer throws
            // KeyNotFoundException, which the calling handlers report as an error.
            var remoteFilePath = this.FileMapping[localFilePath];
            UploadWithProgress(localFilePath, remoteFilePath);
        }

        /// <summary>
        /// Runs the upload in a progress dialog titled with the save button's caption, with line
        /// breaks removed. The result then updates FileMapping.
        /// </summary>
        private DialogResult UploadWithProgress(string localFilePath, string remoteFilePath)
        {
            var form = new ProgressForm();
            form.Text = adxRibbonButton1.Caption.Replace(System.Environment.NewLine, string.Empty);
            SetWindowStartPosition(form);
            var result = form.Upload(localFilePath, remoteFilePath);
            if (result == DialogResult.OK)
            {
                // An existing entry is left as it is, so the first remote path recorded for a
                // local file stays its target.
                if (!FileMapping.ContainsKey(localFilePath))
                {
                    FileMapping.Add(localFilePath, remoteFilePath);
                }
            }
            else if (result == DialogResult.Ignore)
            {
                // Ignore from the progress form drops the mapping; any other result, such as
                // Cancel, leaves FileMapping unchanged.
                FileMapping.Remove(localFilePath);
            }
            return result;
        }

        /// <summary>
        /// Mirror of UploadWithProgress, titled with the open button's caption. On OK it records
        /// the local-to-remote pair that later saves upload to.
        /// </summary>
        private DialogResult DownloadWithProgress(string remoteFilePath, string localFilePath)
        {
            var form = new ProgressForm();
            form.Text = adxRibbonButton2.Caption.Replace(System.Environment.NewLine, string.Empty);
            SetWindowStartPosition(form);
            var result = form.Download(remoteFilePath, localFilePath);
            if (result == DialogResult.OK)
            {
                if (localFilePath != null && !FileMapping.ContainsKey(localFilePath))
                {
                    FileMapping.Add(localFilePath, remoteFilePath);
                }
            }
            else if (result == DialogResult.Ignore)
            {
                FileMapping.Remove(localFilePath);
            }
            return result;
        }

        /// <summary>
        /// On shutdown, mapped Excel workbooks are marked as saved and then closed, so Excel shows
        /// no prompt. Then the parent folder of each mapped file, which is the random folder
        /// created for it, is deleted with its contents. Errors are ignored item by item, so one
        /// failure does not stop the rest.
        /// </summary>
        private void AddinModule_AddinFinalize(object sender, EventArgs e)
        {
            var excelApp = CurrentInstance.ExcelApp;

            // Fix Bug#5082
            // 將已對應的活頁簿設為已儲存狀態並關閉 (不提示儲存與'Do you want to keep?')
            if (excelApp != null)
            {
                foreach (Excel.Workbook workbook in excelApp.Workbooks)
                {
                    if (workbook.FullName != workbook.Name)
                    {
                        if (FileMapping.ContainsKey(workbook.FullName))
                        {
                            try
                            {
                                workbook.Saved = true;
                                workbook.Close(Type.Missing, Type.Missing, Type.Missing);
                            }
                            catch (Exception) { }
                        }
                    }
                }
            }

            foreach (KeyValuePair<string, string> entry in FileMapping)
            {
                try
                {
                    Directory.Delete(Path.GetDirectoryName(entry.Key), true);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Creates the three host data folders that the save and open handlers create their
        /// temporary folders in. When IsWelcome is set, it sends WELCOME_MESSAGE to the module, so
        /// the welcome form is shown from AddinModule_OnSendMessage instead of inside this startup
        /// event.
        /// </summary>
        private void AddinModule_AddinStartupComplete(object sender, EventArgs e)
        {
            Directory.CreateDirectory(WordDataPath);
            Directory.CreateDirectory(ExcelDataPath);
            Directory.CreateDirectory(PowerPointDataPath);

            // 若需顯示歡迎視窗，則透過SendMessage顯示
            Properties.Settings settings = (Properties.Settings)CurrentInstance.ReadFromSharedConfig();
            if (settings.IsWelcome)
            {
                SendMessage(AddinModule.WELCOME_MESSAGE, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Reacts only to WELCOME_MESSAGE and ignores every other message id.
        /// </summary>
        private void AddinModule_OnSendMessage(object sender, ADXSendMessageEventArgs e)
        {
            if (e.Message == AddinModule.WELCOME_MESSAGE)
            {
                var form = new WelcomeForm();
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Gives the classic toolbar and main menu controls the same captions as the ribbon, which
        /// by now carry their resource text. Their 16×16 image list is ordered differently from the
        /// ribbon's: help 0, settings 1, save 2, open 3, share 4. The Image indices below follow
        /// that order.
        /// </summary>
        private void AddinModule_AddinInitialize(object sender, EventArgs e)
        {
            // menu button
            this.adxCommandBar1.CommandBarName = adxRibbonGroup1.Caption;
            this.adxCommandBarButton1.Caption = adxRibbonButton1.Caption;
            this.adxCommandBarButton2.Caption = adxRibbonButton2.Caption;
            this.adxCommandBarButton3.Caption = adxRibbonButton3.Caption;
            this.adxCommandBarButton4.Caption = adxRibbonButton4.Caption;
            this.adxCommandBarButton5.Caption = adxRibbonButton5.Caption;

            // The Excel menu (buttons 6 and 7) and the PowerPoint menu (buttons 8 and 9) reuse the
            // settings and help captions, as Word's buttons 4 and 5 do.
            this.adxCommandBarButton6.Caption = adxRibbonButton4.Caption;
            this.adxCommandBarButton7.Caption = adxRibbonButton5.Caption;

            this.adxCommandBarButton8.Caption = adxRibbonButton4.Caption;
            this.adxCommandBarButton9.Caption = adxRibbonButton5.Caption;


            // main menu
            this.adxCommandBarPopup1.Caption = adxRibbonGroup1.Caption;
            this.adxCommandBarPopup2.Caption = adxRibbonGroup1.Caption;
            this.adxCommandBarPopup3.Caption = adxRibbonGroup1.Caption;

            // Changing the order of the Add calls below shifts every Image index that follows.
            ImageList imageList = new ImageList();
            imageList.ImageSize = new Size(16, 16);
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.Images.Add(Lanverio.LibCommon.ImageResource.help_16x16);
            imageList.Images.Add(Lanverio.LibCommon.ImageResource.setting_16x16);
            imageList.Images.Add(ImageResource.save_16x16);
            imageList.Images.Add(ImageResource.open_16x16);
            imageList.Images.Add(ImageResource.share_16x16);

            this.adxCommandBarButton1.ImageList = imageList;
            this.adxCommandBarButton1.Image = 2;
            this.adxCommandBarButton1.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

            this.adxCommandBarButton2.ImageList = imageList;
            this.adxCommandBarButton2.Image = 3;
            this.adxCommandBarButton2.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

            this.adxCommandBarButton3.ImageList = imageList;
            this.adxCommandBarButton3.Image = 4;
            this.adxCommandBarButton3.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

            this.adxCommandBarButton4.ImageList = imageList;
            this.adxCommandBarButton4.Image = 1;
            this.adxCommandBarButton4.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

            this.adxCommandBarButton5.ImageList = imageList;
            this.adxCommandBarButton5.Image = 0;
            this.adxCommandBarButton5.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

            this.adxCommandBarButton6.ImageList = imageList;
            this.adxCommandBarButton6.Image = 1;
            this.adxCommandBarButton6.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

            this.adxCommandBarButton7.ImageList = imageList;
            this.adxCommandBarButton7.Image = 0;
            this.adxCommandBarButton7.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

            this.adxCommandBarButton8.ImageList = imageList;
            this.adxCommandBarButton8.Image = 1;
            this.adxCommandBarButton8.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;

            this.adxCommandBarButton9.ImageList = imageList;
            this.adxCommandBarButton9.Image = 0;
            this.adxCommandBarButton9.Style = ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
        }

        /// <summary>
        /// The shared settings copy in the data folder. ReadFromSharedConfig and SaveToSharedConfig
        /// exchange it with the per-user config file, and whether it exists decides between
        /// reloading and resetting the settings.
        /// </summary>
        public string SharedConfigFileName
        {
            get
            {
                return Path.Combine(DataFolder, "user.config");
            }
        }

        /// <summary>
        /// Saves the settings to the per-user config file, then copies that file over the shared
        /// copy, so every host that reads through ReadFromSharedConfig sees the change. Failures
        /// are shown and traced, not thrown.
        /// </summary>
        public void SaveToSharedConfig()
        {
            try
            {
                Properties.Settings.Default.Save();

                string configPath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
                File.Copy(configPath, SharedConfigFileName, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Brings Properties.Settings.Default up to date from the shared copy. If the shared file
        /// was written later than the per-user file (for example 10:05 against 10:00), it replaces
        /// the per-user file; if it is the same age or older, the per-user file stays. The settings
        /// are then reloaded. Without a shared file they are reset to defaults. The same settings
        /// object is returned even after an error.
        /// </summary>
        public System.Configuration.ApplicationSettingsBase ReadFromSharedConfig()
        {
            var settings = Properties.Settings.Default;
            try
            {
                if (File.Exists(SharedConfigFileName))
                {
                    var configInfo = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                    string configPath = configInfo.FilePath;
                    if (!File.Exists(configPath))
                    {
                        // The per-user config folder may not exist yet for this host, so it is
                        // created to give the copy below a destination.
                        Directory.CreateDirectory(Path.GetDirectoryName(configPath));
                    }

                    // 儲存狀態還在的情況下, 要先讀最新的設定
                    // 比較檔案存檔時間, 若共享設定檔較新則將該檔案複製到相關的目錄
                    DateTime lastWriteTime = File.GetLastWriteTime(SharedConfigFileName);
                    DateTime lastWriteTimeUserLevel = File.GetLastWriteTime(configInfo.FilePath);
                    if (DateTime.Compare(lastWriteTime, lastWriteTimeUserLevel) > 0)
                    {
                        File.Copy(SharedConfigFileName, configInfo.FilePath, true);
                    }
                    settings.Reload();
                }
                else
                {
                    // 若該共享設定檔不存在, 則將設定值Reset為預設值; 其相關的應用程式設定檔會在儲存時產生
                    settings.Reset();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
            }

            return settings;
        }

        /// <summary>
        /// Removes files the add-in leaves outside its installed files: the config file whose path
        /// is the first line of UserConfigPath beside the DLL, and the help folder extracted from
        /// help.zip. An empty UserConfigPath gives a null line, and File.Exists(null) returns
        /// false, so nothing is deleted in that case.
        /// </summary>
        private void AddinModule_OnUnregister(object sender, EventArgs e)
        {
            var dllFolder = Path.GetDirectoryName(typeof(AddinModule).Assembly.Location);
            var userConfigFile = Path.Combine(dllFolder, "UserConfigPath");

            if (File.Exists(userConfigFile))
            {
                string configPath;
                using (StreamReader reader = new StreamReader(userConfigFile))
                {
                    configPath = reader.ReadLine();
                }

                if (File.Exists(configPath))
                {
                    File.Delete(configPath);
                }
            }

            var helpFolder = Path.Combine(dllFolder, "Responsive_HTML5");
            if (Directory.Exists(helpFolder))
            {
                Directory.Delete(helpFolder, true);
            }
        }
    }
}
