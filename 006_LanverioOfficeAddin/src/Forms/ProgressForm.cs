using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Lanverio.LibCloud;
using Lanverio.LibCommon;

namespace Lanverio.OfficeAddin.Forms
{
	/// <summary>
	/// Copies one file to or from the cloud while showing its progress. The result is OK when the
	/// copy is done, Cancel when the person stops it, Ignore when the remote place is gone and Abort
	/// on any other error.
	/// </summary>
	public class ProgressForm : Form
	{
		private Label label1;
		private ProgressBar progressBar1;
		private Button button1;
		private Action<Action<long, long>> transfer;
		private volatile bool stopping;
		private bool running;

		public DialogResult Upload(string localFilePath, string remoteFilePath)
		{
			label1.Text = Path.GetFileName(localFilePath);
			Drive drive = AddinModule.CurrentInstance.GetDriveInstance();
			return Run(progress => drive.Upload(localFilePath, remoteFilePath, progress));
		}

		/// <summary>
		/// A copy that does not finish leaves no local file behind.
		/// </summary>
		public DialogResult Download(string remoteFilePath, string localFilePath)
		{
			label1.Text = Path.GetFileName(localFilePath);
			Drive drive = AddinModule.CurrentInstance.GetDriveInstance();
			DialogResult result = Run(progress => drive.Download(remoteFilePath, localFilePath, progress));
			if (result != DialogResult.OK && File.Exists(localFilePath))
			{
				File.Delete(localFilePath);
			}
			return result;
		}

		public ProgressForm()
		{
			InitializeComponent();
			Icon = ImageResource.ArkEaseOffice;
			button1.Text = Lanverio.LibCommon.TextResource.Cancel;
			button1.Click += stopButton_Click;
		}

		private DialogResult Run(Action<Action<long, long>> work)
		{
			transfer = work;
			return ShowDialog();
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			running = true;
			ThreadPool.QueueUserWorkItem(TransferProc);
		}

		/// <summary>
		/// The window stays until the copy has ended; closing it asks the copy to stop.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (running)
			{
				e.Cancel = true;
				stopping = true;
			}
			base.OnFormClosing(e);
		}

		private void stopButton_Click(object sender, EventArgs e)
		{
			stopping = true;
			button1.Enabled = false;
		}

		private void TransferProc(object state)
		{
			DialogResult result = DialogResult.OK;
			string message = null;
			try
			{
				transfer(Progress);
			}
			catch (OperationCanceledException)
			{
				result = DialogResult.Cancel;
			}
			catch (PathException ex)
			{
				result = DialogResult.Ignore;
				message = ex.Message;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
				result = DialogResult.Abort;
				message = ex.Message;
			}
			Invoke(new Action<DialogResult, string>(TransferComplete), result, message);
		}

		/// <summary>
		/// Runs on the copying thread for each block; throwing stops the copy.
		/// </summary>
		private void Progress(long done, long total)
		{
			if (stopping)
			{
				throw new OperationCanceledException();
			}
			int percent = total > 0 ? (int)(done * 100 / total) : 100;
			BeginInvoke(new Action(() => progressBar1.Value = Math.Min(percent, 100)));
		}

		private void TransferComplete(DialogResult result, string message)
		{
			running = false;
			if (message != null)
			{
				MessageBox.Show(this, message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			DialogResult = result;
		}

		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.progressBar1 = new ProgressBar();
			this.button1 = new Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			this.label1.Location = new Point(12, 12);
			this.label1.Size = new Size(356, 20);
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new Point(12, 38);
			this.progressBar1.Size = new Size(356, 22);
			// 
			// button1
			// 
			this.button1.Location = new Point(288, 72);
			this.button1.Size = new Size(80, 26);
			this.button1.TabIndex = 0;
			// 
			// ProgressForm
			// 
			this.ClientSize = new Size(380, 110);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
	}
}
