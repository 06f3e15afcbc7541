/*
 * Lets the user publish one remote file as a share link and set the link's expiration date,
 * password and download limit, keeping the dialog's checkboxes in step with the server. Each user
 * action disables its control and queues a *Proc method on the thread pool, which calls the share
 * API and hands the result back through Invoke to a matching *Complete method on the UI thread;
 * that method applies the result or restores the earlier control state, then re-enables the
 * control. Shared fields carry state between the two halves: shareItem is the current share, the
 * require* flags hold server policy that locks checkboxes, and downloadNumber and maxDownload
 * track the download limit. Loading begins in the constructor and fetches the server version and
 * sharing policy before the share itself. Every programmatic change to a checkbox first detaches
 * its CheckedChanged handler, so only user clicks reach the server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Lanverio.LibCloud;
using Lanverio.LibCommon;

namespace Lanverio.OfficeAddin.Forms
{
  /// <summary>
  /// ShareFileForm,產生共享檔案介面 (Form) 執行相關動作。
  /// </summary>
  public partial class ShareFileForm : Form  {
    /// <summary>
    /// Remote path passed to the constructor; it is used for every create and get-share call and to
    /// build the not-allowed message.
    /// </summary>
    private string remoteFilePath = String.Empty;
    /// <summary>
    /// Share last returned by the server, or null while none exists; every update and delete call
    /// acts on it, and the update completions replace it with the returned share.
    /// </summary>
    private HBShare shareItem;
    /// <summary>
    /// The three require flags are set from server sharing policy (or from what the server returned
    /// on create); while one is true, its checkbox stays disabled after each update.
    /// </summary>
    private bool requireExpiration;
    private bool requirePassword;
    private bool requireNumber;
    /// <summary>
    /// Highest download count the server allows, taken from sharing policy or from a rejected
    /// update; a newly ticked limit box starts from it instead of maxValue.
    /// </summary>
    private Int32? maxDownload;
    /// <summary>
    /// Download limit currently on the share, or null for none; the number completions use it to
    /// restore the box and text after a failed update.
    /// </summary>
    private Int32? downloadNumber;
    /// <summary>
    /// Caption that button3 and button4 show while their text box is read-only; the click handlers
    /// compare against it to decide whether to start editing or apply the edit.
    /// </summary>
    private string changeButtonText = String.Empty;
    private ErrorProvider passwordErrorProvider = new ErrorProvider();
    /// <summary>
    /// Starts as version 0.0 and is replaced in CheckVersion, so until the server version is known
    /// every 2.5 check treats the server as older.
    /// </summary>
    private Version serverVersion = new Version();
    /// <summary>
    /// Upper bound enforced on the download-limit text box by both the key filter and the
    /// validator, and the default limit when the box is ticked.
    /// </summary>
    private Int32 maxValue = 999;
    private ErrorProvider maxValueErrorProvider = new ErrorProvider();
    /// <summary>
    /// Replaced in the constructor with the add-in's culture so worker threads can adopt it.
    /// </summary>
    private System.Globalization.CultureInfo UICulture = new System.Globalization.CultureInfo(String.Empty);

    /// <summary>
    /// Builds the dialog in an unshared, read-only state, wires the handlers and starts loading the
    /// share for path on a worker thread.
    /// </summary>
    public ShareFileForm(string path)
    {
      // The culture is set before InitializeComponent because ApplyResources reads the thread's
      // current UI culture when it loads the localized captions.
      Thread.CurrentThread.CurrentUICulture = AddinModule.CurrentInstance.GetUICulture();
      UICulture = Thread.CurrentThread.CurrentUICulture;
      InitializeComponent();

      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Icon = ImageResource.ArkEaseOffice;
      this.Text = String.Format("{0} - {1}", this.Text, AddinModule.CurrentInstance.AddinName);
      this.button2.Text = Lanverio.LibCommon.TextResource.Close;
      this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.statusStrip1.SizingGrip = false;
      this.toolStripStatusLabel1.Text = "";

      this.textBox1.ReadOnly = true;
      // serverVersion is still 0.0 here, so checkBox4 always starts disabled whatever the shared
      // state is.
      this.SetShareUI(this.checkBox1.Checked);
      this.dateTimePicker1.Enabled = false;
      this.dateTimePicker1.Format = DateTimePickerFormat.Custom;
      // A custom format of a single space makes the picker show an empty field while no expiration
      // is set.
      this.dateTimePicker1.CustomFormat = " ";
      // Expiration dates before today cannot be picked; MaxDate is set later from the server's
      // ExpirationMaxDays.
      this.dateTimePicker1.MinDate = DateTime.Now.Date;
      this.textBox2.Enabled = false;
      this.textBox2.ReadOnly = true;
      this.button3.Enabled = false;
      this.textBox3.Enabled = false;
      this.textBox3.ReadOnly = true;
      this.button4.Enabled = false;

      // Both edit buttons share button3's designer caption, so one comparison string serves both
      // click handlers.
      changeButtonText = button3.Text;
      button4.Text = button3.Text;
      // Eight characters, the same length as the random password generated when the password box
      // is ticked.
      textBox2.MaxLength = 8;
      // Handlers are attached here, after the initial state is set, so none of the setup above
      // sends anything to the server.
      this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
      this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
      this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
      this.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);
      this.dateTimePicker1.CloseUp += new System.EventHandler(this.dateTimePicker1_CloseUp);
      this.button1.Click += new System.EventHandler(this.button1_Click);
      this.button3.Click += new System.EventHandler(this.button3_Click);
      this.button4.Click += new System.EventHandler(this.button4_Click);
      this.textBox2.Validating += new CancelEventHandler(Validation.passwordTextBox_Validating);
      // On Windows a modal dialog closes without validating its boxes; Mono validates every box,
      // disabled ones too, and an empty password box would keep the dialog open.
      this.FormClosing += (s, e) => e.Cancel = false;
      // The download-limit box gets its own range validator, and two key filters that run in the
      // order they are added.
      this.textBox3.Validating += new CancelEventHandler(maxInt_Validating);
      this.textBox3.KeyPress += new KeyPressEventHandler(Handler.integerTextBox_KeyPress);
      this.textBox3.KeyPress += new KeyPressEventHandler(maxInt_KeyPress);

      this.remoteFilePath = path;
      // Sharing cannot be toggled until LoadShareInfoComplete has read the sharing policy and
      // enabled this box.
      this.checkBox1.Enabled = false;
      ThreadPool.QueueUserWorkItem(new WaitCallback(LoadShareInfoProc));
      this.toolStripStatusLabel1.Text = Lanverio.LibCommon.TextResource.LoadingMessage;
    }

    /// <summary>
    /// Cancels validation and shows the range message when the trimmed text is an integer above
    /// maxValue or below zero. Text that does not parse leaves value at 0, so the error is cleared:
    /// "1000" is blocked, "-5" is blocked, and "abc" passes.
    /// </summary>
    private void maxInt_Validating(object sender, CancelEventArgs e)
    {
      TextBox textBox = (TextBox)sender;
      int value;
      if ((int.TryParse(textBox.Text.Trim(), out value) && value > maxValue) || value < 0)
      {
        e.Cancel = true;
        maxValueErrorProvider.SetError(textBox, String.Format(TextResource.MaxIntegerErrorMessage, maxValue));
      }
      else
      {
        maxValueErrorProvider.SetError(textBox, String.Empty);
      }
    }

    /// <summary>
    /// Rejects a keystroke when the text it would produce is an integer above maxValue; control
    /// keys such as backspace always pass.
    /// </summary>
    private void maxInt_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (Char.IsControl(e.KeyChar))
      { return; }

      TextBox tb = sender as TextBox;
      // Builds the text as it would read after the key replaces the selection: "99" with the caret
      // at the end plus "9" gives "999", which is allowed, while one more "9" gives "9999" and is
      // dropped.
      string newText = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength).Insert(tb.SelectionStart, e.KeyChar.ToString());
      int value = 0;
      if ((int.TryParse(newText, out value)) && (value > maxValue))
      {
        e.Handled = true;
      }
    }

    /// <summary>
    /// Toggles the download-limit box between viewing and editing; the second click restores
    /// read-only and sends the new limit. Text that does not parse as an integer is dropped without
    /// a server call.
    /// </summary>
    private void button4_Click(object sender, EventArgs e)
    {
      Button button = (Button)sender;
      if (button.Text == changeButtonText)
      {
        button.Text = TextResource.Apply;
        textBox3.ReadOnly = false;
      }
      else
      {
        button.Text = changeButtonText;
        textBox3.ReadOnly = true;
        int number;
        if (int.TryParse(textBox3.Text.Trim(), out number))
        {
          ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateNumberProc), number);
        }
      }
    }

    /// <summary>
    /// Same two-click edit cycle for the password; the trimmed text is sent as typed, and an empty
    /// string still counts as a password because only null removes it.
    /// </summary>
    private void button3_Click(object sender, EventArgs e)
    {
      Button button = (Button)sender;
      if (button.Text == changeButtonText)
      {
        button.Text = TextResource.Apply;
        textBox2.ReadOnly = false;
      }
      else
      {
        button.Text = changeButtonText;
        textBox2.ReadOnly = true;
        string password = this.textBox2.Text.Trim();
        ThreadPool.QueueUserWorkItem(new WaitCallback(UpdatePasswordProc), password);
      }
    }

    /// <summary>
    /// Copies the link to the clipboard as both HTML and plain text, adding the password while the
    /// password box is ticked and checkBox5 is not, and the expiration date while that box is
    /// ticked.
    /// </summary>
    private void button1_Click(object sender, EventArgs e)
    {
      string htmlText = string.Format("<div><a href='{0}'>{0}</a></div>", this.textBox1.Text);
      string plainText = this.textBox1.Text + Environment.NewLine;
      if (this.checkBox3.Checked && !this.checkBox5.Checked)
      {
        htmlText += string.Format("<div>{0}: {1}</div>", Lanverio.LibCommon.TextResource.Password, this.textBox2.Text);
        plainText += string.Format("{0}: {1}", Lanverio.LibCommon.TextResource.Password, this.textBox2.Text + Environment.NewLine);
      }
      if (this.checkBox2.Checked)
      {
        htmlText += string.Format("<div>{0}: {1}</div>", Lanverio.LibCommon.TextResource.ExpirationDate, this.dateTimePicker1.Value);
        plainText += string.Format("{0}: {1}", Lanverio.LibCommon.TextResource.ExpirationDate, this.dateTimePicker1.Value + Environment.NewLine);
      }

      // copy to clipboard
      Encoding enc = Encoding.UTF8;
      // Windows CF_HTML header. Every offset has six zero-padded digits, so the header's byte
      // length stays the same once real numbers replace the zeros.
      const string HtmlFormat =
  "Version:0.9\r\nStartHTML:{0:000000}\r\nEndHTML:{1:000000}\r\nStartFragment:{2:000000}\r\nEndFragment:{3:000000}\r\n";
      string StartFragment = "<html>\r\n" +
              "<head>\r\n" +
              "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + enc.WebName + "\">\r\n" +
              "<title>HTML clipboard</title>\r\n" +
              "</head>\r\n" +
              "<body>\r\n" +
              "<!--StartFragment-->";
      const string EndFragment = "<!--EndFragment-->\r\n</body>\r\n</html>\r\n";

      // A header filled with zeros is measured to find where the HTML begins: 13 + 18 + 16 + 22 +
      // 20 = 89 bytes, so StartHTML is 89.
      string headerBlock = string.Format(HtmlFormat, 0, 0, 0, 0);

      // The offsets are UTF-8 byte counts, not character counts. StartFragment points just past
      // the StartFragment marker and EndFragment to where the EndFragment marker begins, which is
      // what clipboard readers use to cut out the pasted part.
      int startCF = enc.GetByteCount(headerBlock);
      int startFragment = enc.GetByteCount(StartFragment);
      int htmlFragment = enc.GetByteCount(htmlText);
      int endFragment = enc.GetByteCount(EndFragment);

      // Make up the header
      string html = string.Format(HtmlFormat, startCF, startCF + startFragment + htmlFragment + endFragment, startCF + startFragment, startCF + startFragment + htmlFragment) + StartFragment + htmlText + EndFragment;

      DataObject obj = new DataObject();
      // The HTML is given as a UTF-8 byte stream so the byte offsets in the header match the data
      // exactly.
      obj.SetData(DataFormats.Html, new MemoryStream(enc.GetBytes(html)));
      obj.SetText(plainText);
      // true keeps the data on the clipboard after the add-in exits.
      Clipboard.SetDataObject(obj, true);

      this.textBox1.Focus();
      this.textBox1.SelectAll();
    }

    /// <summary>
    /// Starts creating or deleting the share; the box stays disabled until the matching completion
    /// re-enables it, which blocks a second request while one is pending.
    /// </summary>
    private void checkBox1_CheckedChanged(object sender, EventArgs e)
    {
      CheckBox checkBox = (CheckBox)sender;
      checkBox.Enabled = false;
      if (checkBox.Checked)
      {
        ThreadPool.QueueUserWorkItem(new WaitCallback(CreateShareProc));
      }
      else
      {
        ThreadPool.QueueUserWorkItem(new WaitCallback(DeleteShareProc));
      }
    }

    /// <summary>
    /// Ticking sends the picked day as the expiration; unticking sends null to remove it.
    /// </summary>
    private void checkBox2_CheckedChanged(object sender, EventArgs e)
    {
      CheckBox checkBox = (CheckBox)sender;
      checkBox.Enabled = false;
      if (checkBox.Checked)
      {
        DateTime det = this.dateTimePicker1.Value;
        // The expiration is the end of the chosen day, 23:59:59, in the machine's current UTC
        // offset.
        DateTimeOffset exp = new DateTimeOffset(det.Year, det.Month, det.Day, 23, 59, 59, DateTimeOffset.Now.Offset);
        ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateExpirationProc), exp);
      }
      else
      {
        ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateExpirationProc), null);
      }
    }

    /// <summary>
    /// Ticking sets a fresh 8-character random password and unticking sends null to remove it;
    /// UpdatePasswordComplete shows the new password in textBox2.
    /// </summary>
    private void checkBox3_CheckedChanged(object sender, EventArgs e)
    {
      CheckBox checkBox = (CheckBox)sender;
      checkBox.Enabled = false;
      if (checkBox.Checked)
      {
        string password = Util.GetRandomPasswordString(8);
        ThreadPool.QueueUserWorkItem(new WaitCallback(UpdatePasswordProc), password);
      }
      else
      {
        ThreadPool.QueueUserWorkItem(new WaitCallback(UpdatePasswordProc), null);
      }
    }

    /// <summary>
    /// Ticking sets a limit of maxDownload if the server has supplied one, otherwise maxValue;
    /// unticking sends null. The unsigned-integer validator is attached only while the limit is on.
    /// </summary>
    private void checkBox4_CheckedChanged(object sender, EventArgs e)
    {
      CheckBox checkBox = (CheckBox)sender;
      checkBox.Enabled = false;
      if (checkBox.Checked)
      {
        Int32? number = maxValue;
        if (this.maxDownload.HasValue)
        {
          number = maxDownload;
        }
        textBox3.Validating += new CancelEventHandler(Validation.uintTextBox_Validating);
        ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateNumberProc), number);
      }
      else
      {
        textBox3.Validating -= new CancelEventHandler(Validation.uintTextBox_Validating);
        ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateNumberProc), null);
      }
    }

    /// <summary>
    /// Changing the date only matters while an expiration is on; each time the calendar closes, the
    /// picked day is sent again.
    /// </summary>
    private void dateTimePicker1_CloseUp(object sender, EventArgs e)
    {
      if (this.checkBox2.Checked)
      {
        DateTime det = this.dateTimePicker1.Value;
        DateTimeOffset exp = new DateTimeOffset(det.Year, det.Month, det.Day, 23, 59, 59, DateTimeOffset.Now.Offset);
        ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateExpirationProc), exp);
      }
    }

    /// <summary>
    /// Enables the per-share options for the shared state; the download-limit box also needs server
    /// version 2.5 or later, so on an older server it stays disabled even when shared.
    /// </summary>
    private void SetShareUI(bool shared)
    {
      this.checkBox2.Enabled = shared;
      this.checkBox3.Enabled = shared;
      Version supportCheckSharedMaxType = new Version(2, 5);
      if (serverVersion < supportCheckSharedMaxType)
      {
        checkBox4.Enabled = false;
      }
      else
      {
        checkBox4.Enabled = shared;
      }
      checkBox5.Enabled = shared;
      this.button1.Enabled = shared;
    }

    /// <summary>
    /// Runs on the UI thread through Invoke from the worker procedures.
    /// </summary>
    private void SetToolStripStatusLabelText(string text)
    {
      this.toolStripStatusLabel1.Text = text;
    }

    /// <summary>
    /// Worker half of creating a share: it calls the API, shows any error, and always invokes
    /// CreateShareComplete, with null when the call failed.
    /// </summary>
    private void CreateShareProc(object state)
    {
      // Thread-pool threads do not inherit the form's culture, so localized messages would
      // otherwise use the default.
      Thread.CurrentThread.CurrentUICulture = UICulture;
      try
      {
        // Invoke throws InvalidOperationException when the form's handle is gone, for example
        // after the dialog closes; each such call swallows it so the worker ends quietly.
        this.Invoke(new Action<string>(SetToolStripStatusLabelText), Lanverio.LibCommon.TextResource.ProcessingMessage);
      }
      catch (InvalidOperationException)
      { }

      HBResponse resp = null;
      try
      {
        HBShareAPI shareAPI = AddinModule.CurrentInstance.GetDrive2Instance();
        resp = shareAPI.CreateShares(this.remoteFilePath, 3, null);
      }
      catch (Exception ex)
      {
        string message = ex.Message;
        // A server refusal is recognized by its message text and replaced with the localized
        // not-allowed message naming the file; other errors are also written to the trace.
        if (message.IndexOf("You are not allowed to share", StringComparison.InvariantCultureIgnoreCase) >= 0)
        {
          message = String.Format(Lanverio.LibCommon.TextResource.NotAllowShare, Path.GetFileName(this.remoteFilePath));
        }
        else
        {
          Trace.WriteLine(message + Environment.NewLine + ex.StackTrace);
        }
        try
        {
          this.Invoke(new Util.ShowMessageDel(Util.ShowMessage), message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        catch (InvalidOperationException)
        { }
      }

      try
      {
        this.Invoke(new Action<HBResponse>(this.CreateShareComplete), resp);
      }
      catch (InvalidOperationException)
      { }
    }

    /// <summary>
    /// Applies a newly created share: it stores it, shows the URL and ticks and locks each option
    /// the server already set, since those come from policy. A null response unticks checkBox1
    /// again without firing its handler.
    /// </summary>
    private void CreateShareComplete(HBResponse resp)
    {
      try
      {
        if (resp != null)
        {
          HBShareDetail share = (HBShareDetail)resp.Data;
          this.shareItem = share;
          this.textBox1.Text = share.Url;
          SetShareUI(checkBox1.Checked);

          // An expiration on a new share can only come from server policy, so the box is locked
          // and requireExpiration is set for later updates.
          if (share.ExpirationDate != null)
          {
            DateTime date = share.ExpirationDate.Value;
            this.requireExpiration = true;
            this.checkBox2.Enabled = false;
            this.checkBox2.CheckedChanged -= new System.EventHandler(this.checkBox2_CheckedChanged);
            this.checkBox2.Checked = true;
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            this.dateTimePicker1.Value = date.Date;
            // The latest pickable date is today plus the server's maximum number of days.
            double maxDays = share.ExpirationMaxDays.Value;
            this.dateTimePicker1.MaxDate = DateTime.Now.Date.AddDays(maxDays);
            this.dateTimePicker1.Enabled = true;
            this.dateTimePicker1.Format = DateTimePickerFormat.Long;
            this.dateTimePicker1.CustomFormat = null;
          }

          if (share.Password != null)
          {
            this.requirePassword = true;
            this.checkBox3.Enabled = false;
            this.checkBox3.CheckedChanged -= new System.EventHandler(this.checkBox3_CheckedChanged);
            this.checkBox3.Checked = true;
            this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            this.textBox2.Enabled = button3.Enabled = true;
            this.textBox2.Text = share.Password;
          }

          if (share.maxDownload != null)
          {
            this.requireNumber = true;
            checkBox4.Enabled = false;
            checkBox4.CheckedChanged -= checkBox4_CheckedChanged;
            checkBox4.Checked = true;
            checkBox4.CheckedChanged += checkBox4_CheckedChanged;
            textBox3.Enabled = button4.Enabled = true;
            downloadNumber = share.downloadNumber;
            textBox3.Text = share.downloadNumber.ToString();
          }
          // checkBox5 only matters when a password exists, so it follows the password box.
          checkBox5.Enabled = checkBox3.Checked;
        }
        else
        {
          checkBox1.CheckedChanged -= new System.EventHandler(this.checkBox1_CheckedChanged);
          checkBox1.Checked = false;
          checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
      }
      // Runs after success, failure or an exception, so the share toggle is never left disabled
      // after a completion.
      checkBox1.Enabled = true;
      this.toolStripStatusLabel1.Text = Lanverio.LibCommon.TextResource.ReadyMessage;
    }

    /// <summary>
    /// Worker half of deleting the share; it returns at once when no share is loaded.
    /// </summary>
    private void DeleteShareProc(object state)
    {
      Thread.CurrentThread.CurrentUICulture = UICulture;
      if (this.shareItem == null)
      { return; }
      try
      {
        this.Invoke(new Action<string>(SetToolStripStatusLabelText), Lanverio.LibCommon.TextResource.ProcessingMessage);
      }
      catch (InvalidOperationException)
      { }

      HBResponse resp = null;
      try
      {
        HBShareAPI shareAPI = AddinModule.CurrentInstance.GetDrive2Instance();
        resp = shareAPI.DeleteShares(this.shareItem);
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
        try
        {
          this.Invoke(new Util.ShowMessageDel(Util.ShowMessage), ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        catch (InvalidOperationException)
        { }
      }

      try
      {
        this.Invoke(new Action<HBResponse>(this.DeleteShareComplete), resp);
      }
      catch (InvalidOperationException)
      { }
    }

    /// <summary>
    /// On success clears the share and resets every option to its unshared, blank state without
    /// firing handlers. On failure checkBox1 is ticked again because the share still exists.
    /// </summary>
    private void DeleteShareComplete(HBResponse resp)
    {
      try
      {
        if (resp != null)
        {
          this.shareItem = null;
          this.textBox1.Text = String.Empty;
          this.textBox2.Text = String.Empty;
          // The value is reset to today before the picker is blanked with the single-space format.
          this.dateTimePicker1.Value = DateTime.Now.Date;
          SetShareUI(checkBox1.Checked);

          this.checkBox2.CheckedChanged -= new System.EventHandler(this.checkBox2_CheckedChanged);
          this.checkBox2.Checked = false;
          this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
          this.dateTimePicker1.Enabled = false;
          this.dateTimePicker1.Format = DateTimePickerFormat.Custom;
          this.dateTimePicker1.CustomFormat = " ";

          this.checkBox3.CheckedChanged -= new System.EventHandler(this.checkBox3_CheckedChanged);
          this.checkBox3.Checked = false;
          this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
          this.textBox2.Enabled = button3.Enabled = false;

          checkBox4.CheckedChanged -= checkBox4_CheckedChanged;
          checkBox4.Checked = false;
          checkBox4.CheckedChanged += checkBox4_CheckedChanged;
          textBox3.Enabled = button4.Enabled = false;
        }
        else
        {
          checkBox1.CheckedChanged -= new System.EventHandler(this.checkBox1_CheckedChanged);
          checkBox1.Checked = true;
          checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
      }
      checkBox1.Enabled = true;
      this.toolStripStatusLabel1.Text = Lanverio.LibCommon.TextResource.ReadyMessage;
    }

    /// <summary>
    /// Worker half of setting the download limit; state is a boxed int to set a limit or null to
    /// remove it.
    /// </summary>
    private void UpdateNumberProc(object state)
    {
      Thread.CurrentThread.CurrentUICulture = UICulture;
      try
      {
        this.Invoke(new Action<string>(SetToolStripStatusLabelText), Lanverio.LibCommon.TextResource.ProcessingMessage);
      }
      catch (InvalidOperationException)
      { }

      HBResponse resp = null;
      Int32? number = null;

      try
      {
        Drive2 drive2 = AddinModule.CurrentInstance.GetDrive2Instance();
        if (state != null)
        {
          number = (int)state;
          resp = drive2.UpdateMaxDownload(shareItem, number.ToString());
          // downloadNumber changes only after the server accepts the update, so after a failure it
          // still holds the earlier limit for the completion to restore.
          downloadNumber = number;
        }
        else
        {
          resp = drive2.UpdateMaxDownload(shareItem, null);
          downloadNumber = null;
        }
      }
      catch (MaxDownloadException ex)
      {
        string message = ex.Message;
        int max;
        // The server's maximum arrives in the exception's Data under "maxDownload", null when the
        // server has none. It is remembered so a later enable starts from it.
        if (int.TryParse(ex.Data["maxDownload"]?.ToString(), out max))
        {
          message = String.Format(TextResource.MaxDownloadErrorMessage, max);
          maxDownload = max;
        }
        try
        {
          this.Invoke(new Util.ShowMessageDel(Util.ShowMessage), message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        catch (InvalidOperationException)
        { }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
        try
        {
          this.Invoke(new Util.ShowMessageDel(Util.ShowMessage), ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        catch (InvalidOperationException)
        { }
      }
      try
      {
        // number is passed instead of read back, so the completion can tell whether the request
        // set or removed a limit.
        this.Invoke(new UpdateNumberCompleteDel(this.UpdateNumberComplete), resp, number);
      }
      catch (InvalidOperationException)
      { }
    }
    private delegate void UpdateNumberCompleteDel(HBResponse resp, Int32? number);
    /// <summary>
    /// Applies a limit update. Example: a tick requests 999, the server rejects it with a maximum
    /// of 100, resp is null and downloadNumber is still null, so the box is unticked, the text
    /// cleared, and the next tick starts from 100.
    /// </summary>
    private void UpdateNumberComplete(HBResponse resp, Int32? number)
    {
      try
      {
        if (resp != null)
        {
          // On success a limit fills and enables the text box and edit button, and a removal
          // clears and disables them.
          if (number != null)
          {
            textBox3.Text = number.ToString();
            textBox3.Enabled = button4.Enabled = true;
          }
          else
          {
            textBox3.Text = null;
            textBox3.Enabled = button4.Enabled = false;
          }
        }
        else
        {
          // On failure the checkbox is put back to match the server. A failed removal (number
          // null) leaves it ticked, and a failed set leaves it ticked only while an earlier limit
          // (downloadNumber) stands. This is skipped when policy requires a limit, since that box
          // is locked.
          if (!requireNumber)
          {
            if (number == null)
            {
              checkBox4.CheckedChanged -= checkBox4_CheckedChanged;
              checkBox4.Checked = true;
              checkBox4.CheckedChanged += checkBox4_CheckedChanged;
              textBox3.Enabled = button4.Enabled = true;
            }
            else
            {
              checkBox4.CheckedChanged -= checkBox4_CheckedChanged;
              checkBox4.Checked = downloadNumber != null;
              checkBox4.CheckedChanged += checkBox4_CheckedChanged;
              textBox3.Enabled = button4.Enabled = false;
            }
          }
        }
        // After any failure the text and validator are rebuilt from downloadNumber, the last limit
        // the server accepted.
        if (resp == null)
        {
          if (downloadNumber != null)
          {
            textBox3.Text = downloadNumber.ToString();
            textBox3.Enabled = button4.Enabled = true;
            textBox3.Validating += Validation.uintTextBox_Validating;
          }
          else
          {
            textBox3.Text = null;
            textBox3.Enabled = button4.Enabled = false;
            textBox3.Validating -= Validation.uintTextBox_Validating;
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
      }
      // A policy-required limit keeps its box disabled even after the update finishes.
      if (!requireNumber)
      {
        checkBox4.Enabled = true;
      }
      this.toolStripStatusLabel1.Text = Lanverio.LibCommon.TextResource.ReadyMessage;
    }
    /// <summary>
    /// Worker half of setting or removing the password; null removes it.
    /// </summary>
    private void UpdatePasswordProc(object state)
    {
      Thread.CurrentThread.CurrentUICulture = UICulture;
      try
      {
        this.Invoke(new Action<string>(SetToolStripStatusLabelText), Lanverio.LibCommon.TextResource.ProcessingMessage);
      }
      catch (InvalidOperationException)
      { }

      HBResponse resp = null;
      string password = state as string;
      try
      {
        Drive2 drive2 = AddinModule.CurrentInstance.GetDrive2Instance();
        resp = drive2.UpdatePassword(this.shareItem, password);
        //起用密碼引起過期日跳動，後面加上可強制修改過期日
        Version supportExpireDateLock = new Version(2, 5);
        // Only servers older than 2.5 need this extra step: the share is fetched again and, while
        // an expiration is on, the picked date is sent again. resp then holds the last of these
        // responses, which the completion reads.
        if (serverVersion < supportExpireDateLock)
        {
          resp = drive2.GetShares(this.remoteFilePath, 3);
          if (checkBox2.Checked)
          {
            HBShare share = (HBShare)resp.Data;
            shareItem = share;
            DateTime det = dateTimePicker1.Value;
            DateTimeOffset exp = new DateTimeOffset(det.Year, det.Month, det.Day, 23, 59, 59, DateTimeOffset.Now.Offset);
            resp = drive2.UpdateExpireDate(share, exp);
          }
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
        try
        {
          this.Invoke(new Util.ShowMessageDel(Util.ShowMessage), ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        catch (InvalidOperationException)
        { }
      }
      try
      {
        // The requested password is passed along so the completion can show it and tell a removal
        // from a change.
        this.Invoke(new UpdatePasswordCompleteDel(this.UpdatePasswordComplete), resp, password);
      }
      catch (InvalidOperationException)
      { }
    }
    private delegate void UpdatePasswordCompleteDel(HBResponse resp, string password);
    /// <summary>
    /// On success stores the returned share and shows the password, and the password box, edit
    /// button and checkBox5 follow whether a password now exists.
    /// </summary>
    private void UpdatePasswordComplete(HBResponse resp, string password)
    {
      try
      {
        if (resp != null)
        {
          HBShare share = (HBShare)resp.Data;
          shareItem = share;
          textBox2.Text = password;
          if (password != null)
          {
            textBox2.Enabled = button3.Enabled = true;
            checkBox5.Enabled = true;
          }
          else
          {
            textBox2.Enabled = button3.Enabled = false;
            checkBox5.Enabled = false;
          }
        }
        else
        {
          // On failure the checkbox is reverted to the server state, unless policy requires a
          // password and the box is locked. The password box is enabled only while the share
          // has a password, so a failed change of that password leaves it ticked.
          if (!requirePassword)
          {
            if (password == null)
            {
              checkBox3.CheckedChanged -= new System.EventHandler(this.checkBox3_CheckedChanged);
              checkBox3.Checked = true;
              checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
              textBox2.Enabled = button3.Enabled = true;
              checkBox5.Enabled = true;
            }
            else
            {
              checkBox3.CheckedChanged -= new System.EventHandler(this.checkBox3_CheckedChanged);
              checkBox3.Checked = textBox2.Enabled;
              checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
              button3.Enabled = textBox2.Enabled;
              checkBox5.Enabled = textBox2.Enabled;
            }
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
      }
      // A policy-required password keeps its box disabled after the update.
      if (!requirePassword)
      {
        checkBox3.Enabled = true;
      }
      this.toolStripStatusLabel1.Text = Lanverio.LibCommon.TextResource.ReadyMessage;
    }

    /// <summary>
    /// Worker half of setting or clearing the expiration; state is a boxed DateTimeOffset or null.
    /// </summary>
    private void UpdateExpirationProc(object state)
    {
      Thread.CurrentThread.CurrentUICulture = UICulture;
      try
      {
        this.Invoke(new Action<string>(SetToolStripStatusLabelText), Lanverio.LibCommon.TextResource.ProcessingMessage);
      }
      catch (InvalidOperationException)
      { }

      HBResponse resp = null;
      DateTimeOffset? expiration = null;

      try
      {
        if (state != null)
        {
          expiration = (DateTimeOffset)state;
        }

        HBShareAPI shareAPI = AddinModule.CurrentInstance.GetDrive2Instance();
        resp = shareAPI.UpdateExpireDate(this.shareItem, expiration);
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
        try
        {
          this.Invoke(new Util.ShowMessageDel(Util.ShowMessage), ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        catch (InvalidOperationException)
        { }
      }
      try
      {
        this.Invoke(new UpdateExpirationCompleteDel(this.UpdateExpirationComplete), resp, expiration);
      }
      catch (InvalidOperationException)
      { }
    }
    private delegate void UpdateExpirationCompleteDel(HBResponse resp, DateTimeOffset? expiration);
    /// <summary>
    /// On success enables the picker with a visible date, or blanks and disables it when the
    /// expiration was removed. On failure the box is flipped back to its state before the click,
    /// unless policy has locked it.
    /// </summary>
    private void UpdateExpirationComplete(HBResponse resp, DateTimeOffset? expiration)
    {
      try
      {
        if (resp != null)
        {
          HBShare share = (HBShare)resp.Data;
          if (expiration == null)
          {
            this.dateTimePicker1.Value = DateTime.Now.Date;
            this.dateTimePicker1.Enabled = false;
            this.dateTimePicker1.Format = DateTimePickerFormat.Custom;
            this.dateTimePicker1.CustomFormat = " ";
          }
          else
          {
            this.dateTimePicker1.Enabled = true;
            this.dateTimePicker1.Format = DateTimePickerFormat.Long;
            this.dateTimePicker1.CustomFormat = null;
          }
        }
        else
        {
          if (!requireExpiration)
          {
            if (expiration == null)
            {
              this.checkBox2.CheckedChanged -= new System.EventHandler(this.checkBox2_CheckedChanged);
              this.checkBox2.Checked = true;
              this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            }
            else
            {
              this.checkBox2.CheckedChanged -= new System.EventHandler(this.checkBox2_CheckedChanged);
              this.checkBox2.Checked = false;
              this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            }
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
      }
      // The expiration box stays disabled when policy requires an expiration.
      if (!requireExpiration)
      {
        checkBox2.Enabled = true;
      }
      this.toolStripStatusLabel1.Text = Lanverio.LibCommon.TextResource.ReadyMessage;
    }

    /// <summary>
    /// Worker half of loading: it reads the server version, then sharing policy, then the share for
    /// the file, and passes whatever it obtained to LoadShareInfoComplete.
    /// </summary>
    private void LoadShareInfoProc(object state)
    {
      Thread.CurrentThread.CurrentUICulture = UICulture;
      try
      {
        this.Invoke(new Action<string>(SetToolStripStatusLabelText), Lanverio.LibCommon.TextResource.LoadingMessage);
      }
      catch (InvalidOperationException)
      { }

      HBResponse resp = null;
      HBShareSetting setting = null;
      try
      {
        // CheckVersion must run first, because serverVersion gates the download-limit box in the
        // completion.
        CheckVersion();
        Drive2 drive2 = AddinModule.CurrentInstance.GetDrive2Instance();
        resp = drive2.SharesSetting();
        // resp is cleared after the policy is read, so if GetShares throws, the completion does
        // not take the policy response for a share.
        setting = (HBShareSetting)resp.Data; resp = null;
        resp = drive2.GetShares(this.remoteFilePath, 3);
      }
      catch (NotSupportedException ex)
      {
        // A NotSupportedException from any of these calls is shown without being traced.
        try
        {
          this.Invoke(new Util.ShowMessageDel(Util.ShowMessage), ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        catch (InvalidOperationException)
        { }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
        try
        {
          this.Invoke(new Util.ShowMessageDel(Util.ShowMessage), ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        catch (InvalidOperationException)
        { }
      }
      try
      {
        this.Invoke(new LoadShareInfoCompleteDel(this.LoadShareInfoComplete), resp, setting);
      }
      catch (InvalidOperationException)
      { }
    }
    private delegate void LoadShareInfoCompleteDel(HBResponse resp, HBShareSetting setting);
    /// <summary>
    /// Fills the dialog from the loaded share, then applies sharing policy: it enables sharing only
    /// when both policy flags allow it and locks each option the policy requires. When no policy
    /// was loaded, checkBox1 stays disabled.
    /// </summary>
    private void LoadShareInfoComplete(HBResponse resp, HBShareSetting setting)
    {
      try
      {

        if (resp != null)
        {
          HBShareDetail share = (HBShareDetail)resp.Data;
          this.shareItem = share;
          // A share with no Id means the file is not shared yet, so only the options are disabled
          // and checkBox1 stays unticked.
          if (share.Id == null)
          {
            SetShareUI(false);
          }
          else
          {
            this.textBox1.Text = share.Url;
            SetShareUI(true);

            if (share.ExpirationDate != null)
            {
              this.dateTimePicker1.Value = share.ExpirationDate.Value;
              this.dateTimePicker1.Enabled = true;
              this.dateTimePicker1.Format = DateTimePickerFormat.Long;
              this.dateTimePicker1.CustomFormat = null;
              this.checkBox2.CheckedChanged -= new System.EventHandler(this.checkBox2_CheckedChanged);
              this.checkBox2.Checked = true;
              this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            }

            // MaxDate is set only when the share reports a maximum number of days; otherwise the
            // picker keeps its default upper limit.
            if (share.ExpirationMaxDays != null)
            {
              double maxDays = share.ExpirationMaxDays.Value;
              this.dateTimePicker1.MaxDate = DateTime.Now.Date.AddDays(maxDays);
            }

            if (share.Password != null)
            {
              this.textBox2.Text = share.Password;
              this.checkBox3.CheckedChanged -= new System.EventHandler(this.checkBox3_CheckedChanged);
              this.checkBox3.Checked = true;
              this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
              this.textBox2.Enabled = button3.Enabled = true;
            }
            else
            {
              checkBox5.Enabled = false;
            }

            // Copied even when null, so a later failed limit update has the loaded value to fall
            // back to.
            downloadNumber = share.downloadNumber;
            if (share.downloadNumber != null)
            {
              textBox3.Text = share.downloadNumber.ToString();
              textBox3.Validating += Validation.uintTextBox_Validating;
              checkBox4.CheckedChanged -= checkBox4_CheckedChanged;
              checkBox4.Checked = true;
              checkBox4.CheckedChanged += checkBox4_CheckedChanged;
              textBox3.Enabled = button4.Enabled = true;
            }
            else
            {
              // With no limit set, the limit box follows the server version, the same rule
              // SetShareUI uses.
              Version supportCheckSharedMaxType = new Version(2, 5);
              if (serverVersion < supportCheckSharedMaxType)
              {
                checkBox4.Enabled = false;
              }
              else
              {
                checkBox4.Enabled = true;
              }
            }

            // The handler is detached so showing the existing share does not send a create
            // request.
            this.checkBox1.CheckedChanged -= new System.EventHandler(this.checkBox1_CheckedChanged);
            this.checkBox1.Checked = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
          }
        }
        if (setting != null)
        {
          this.requireExpiration = setting.ExpirationMaxDays != null;
          this.requirePassword = setting.PasswordRequired;
          this.requireNumber = setting.maxDownload != null;
          maxDownload = setting.maxDownload;
          // Both the global and the per-user flag must allow sharing; otherwise the user is told
          // and the dialog closes once the message is acknowledged.
          if (setting.GlobalSharable && setting.UserSharable)
          {
            checkBox1.Enabled = true;
            if (requireExpiration)
            {
              if (shareItem != null)
              {
                checkBox2.CheckedChanged -= checkBox2_CheckedChanged;
                checkBox2.Checked = true;
                checkBox2.CheckedChanged += checkBox2_CheckedChanged;
                checkBox2.Enabled = false;
              }
            }
            if (requirePassword)
            {
              // A required password locks the box only when the share already has one, so a share
              // without one can still get a password.
              if (shareItem != null && ((HBShareDetail)shareItem).Password != null)
              {
                checkBox3.CheckedChanged -= checkBox3_CheckedChanged;
                checkBox3.Checked = true;
                checkBox3.CheckedChanged += checkBox3_CheckedChanged;
                checkBox3.Enabled = false;
              }
            }
            if (requireNumber)
            {
              if (shareItem != null)
              {
                if (((HBShareDetail)shareItem).downloadNumber != null)
                {
                  checkBox4.CheckedChanged -= checkBox4_CheckedChanged;
                  checkBox4.Checked = true;
                  checkBox4.CheckedChanged += checkBox4_CheckedChanged;
                  checkBox4.Enabled = false;
                }
              }
            }
          }
          else
          {
            if (MessageBox.Show(TextResource.NoSharePermission, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Information) == DialogResult.OK)
            {
              this.Close();
            }
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
      }
      // Reached after success, failure or an exception, replacing the loading message.
      this.toolStripStatusLabel1.Text = Lanverio.LibCommon.TextResource.ReadyMessage;
    }

    /// <summary>
    /// Checks the connection settings, reads the server's system info and records its version
    /// before the add-in's own version check. It runs on the worker thread, so exceptions reach
    /// LoadShareInfoProc.
    /// </summary>
    private void CheckVersion()
    {
      Drive drive = AddinModule.CurrentInstance.GetDriveInstance();
      AddinModule.CurrentInstance.CheckSchemeSettings(drive);
      HBResponse response = drive.SystemInfo();
      HBSystemInfo systemInfo = (HBSystemInfo)response.Data;
      // A version string that does not parse is ignored and serverVersion keeps its earlier value,
      // 0.0 on first load, so features gated on 2.5 stay off.
      try
      {
        serverVersion = Version.Parse(systemInfo.Version);
      }
      catch (Exception)
      { }
      AddinModule.CurrentInstance.CheckServerVersion(systemInfo);
    }

    /// <summary>
    /// Disposes the designer component container, if any, before the base form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private System.ComponentModel.IContainer components = null;
  }
}
