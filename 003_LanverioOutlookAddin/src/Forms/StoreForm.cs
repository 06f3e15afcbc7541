using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Lanverio.LibCloud;
using Lanverio.LibCommon;

namespace Lanverio.OutlookAddin.Forms
{
	/// <summary>
	/// Copies attachments into a cloud folder on a worker thread while it shows the progress. A name
	/// that exists is overwritten only when the person agrees; stopping before the end asks first and
	/// closes the dialog. The end is reported and the button turns into Close.
	/// </summary>
	public class StoreForm : Form
	{
		private Label label1;
		private ProgressBar progressBar1;
		private Button button1;
		private volatile bool isStopped;
		private bool isDone;

		public StoreForm()
		{
			System.Threading.Thread.CurrentThread.CurrentUICulture = AddinModule.CurrentInstance.GetUICulture();
			InitializeComponent();

			Text = AddinModule.CurrentInstance.AddinName;
			Icon = ImageResource.ArkEaseOutlook;
			button1.Text = LibCommon.TextResource.Cancel;
		}

		/// <summary>
		/// Starts the copy; each AttachmentInfo's file goes to folderName under its FileName.
		/// </summary>
		public void Store(string folderName, List<AttachmentInfo> attachments)
		{
			if (!IsHandleCreated)
			{
				CreateHandle();
			}
			Drive drive = AddinModule.CurrentInstance.GetDriveInstance();
			progressBar1.Maximum = attachments.Count;

			Thread thread = new Thread(() =>
			{
				string message = TextResource.CopyingCompleteMessage;
				try
				{
					foreach (AttachmentInfo info in attachments)
					{
						if (isStopped)
							break;
						BeginInvoke((MethodInvoker)(() => label1.Text = info.FileName));
						string remotePath = folderName.TrimEnd('/') + "/" + info.FileName;
						if (!drive.Exists(remotePath) || Ask(TextResource.FileExistsOverwriteMessage, info.FileName, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							drive.Upload(info.FullPath, remotePath, (done, total) =>
							{
								if (isStopped)
									throw new OperationCanceledException();
							});
						}
						BeginInvoke((MethodInvoker)(() => progressBar1.PerformStep()));
					}
				}
				catch (OperationCanceledException)
				{
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
					message = ex.Message;
				}
				BeginInvoke((MethodInvoker)(() => Finish(message)));
			});
			thread.IsBackground = true;
			thread.Start();
		}

		private DialogResult Ask(string message, string fileName, MessageBoxIcon icon)
		{
			return (DialogResult)Invoke((Func<DialogResult>)(() => MessageBox.Show(this,
				fileName == null ? message : fileName + Environment.NewLine + message,
				AddinModule.CurrentInstance.AddinName, MessageBoxButtons.YesNo, icon)));
		}

		private void Finish(string message)
		{
			isDone = true;
			if (isStopped)
			{
				DialogResult = DialogResult.Cancel;
				return;
			}
			label1.Text = message;
			progressBar1.Value = progressBar1.Maximum;
			button1.Text = LibCommon.TextResource.Close;
			button1.Enabled = true;
		}

		/// <summary>
		/// Closing before the end asks whether to stop; the dialog closes once the worker has stopped.
		/// </summary>
		private void StoreForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (isDone)
				return;
			e.Cancel = true;
			if (!isStopped && Ask(TextResource.StopCopyingMessage, null, MessageBoxIcon.Warning) == DialogResult.Yes && !isDone)
			{
				isStopped = true;
				button1.Enabled = false;
			}
		}

		private void InitializeComponent()
		{
			this.label1 = new Label { Name = "label1", Text = LibCommon.TextResource.ProcessingMessage, Location = new Point(12, 12), Size = new Size(356, 36), AutoEllipsis = true };
			this.progressBar1 = new ProgressBar { Name = "progressBar1", Step = 1, Location = new Point(12, 52), Size = new Size(356, 20) };
			this.button1 = new Button { Name = "button1", Location = new Point(288, 84), Size = new Size(80, 25) };
			this.button1.Click += (s, e) => Close();
			// 
			// StoreForm
			// 
			this.ClientSize = new Size(380, 121);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.button1);
			this.FormClosing += StoreForm_FormClosing;
		}
	}
}
