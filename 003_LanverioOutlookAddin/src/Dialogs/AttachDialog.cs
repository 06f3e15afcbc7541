using System;
using System.Drawing;
using System.Windows.Forms;
using Lanverio.LibCommon;

namespace Lanverio.OutlookAddin.Dialogs
{
	/// <summary>
	/// One set of link options for all the files being attached, seeded from the settings as
	/// MetaAttachment is. A cleared check box means no password, no expiry or no download limit.
	/// </summary>
	public class AttachDialog : Form
	{
		private CheckBox passwordCheckBox;
		private TextBox passwordTextBox;
		private CheckBox noticeLaterCheckBox;
		private CheckBox expireCheckBox;
		private TextBox expireTextBox;
		private CheckBox downloadCheckBox;
		private TextBox downloadTextBox;
		private Button button1;
		private Button button2;

		public string Password { get; private set; }
		public bool IsSendPassword { get; private set; }
		public int? MaxExpirationDay { get; private set; }
		public int? MaxDownloadNumber { get; private set; }

		public AttachDialog()
		{
			System.Threading.Thread.CurrentThread.CurrentUICulture = AddinModule.CurrentInstance.GetUICulture();
			InitializeComponent();

			Text = AddinModule.CurrentInstance.AddinName;
			Icon = ImageResource.ArkEaseOutlook;

			Properties.Settings settings = Properties.Settings.Default;
			MetaAttachment seed = new MetaAttachment(null);
			passwordCheckBox.Checked = seed.Password != null;
			passwordTextBox.Text = seed.Password ?? Util.GetRandomPasswordString(8);
			noticeLaterCheckBox.Checked = !seed.IsSendPassword;
			expireCheckBox.Checked = seed.MaxExpirationDay != null;
			expireTextBox.Text = settings.MaxExpirationDay.ToString();
			downloadCheckBox.Checked = seed.MaxDownloadNumber != null;
			downloadTextBox.Text = settings.MaxDownloadNumber.ToString();
		}

		/// <summary>
		/// The first bad value is reported and the dialog stays open.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			int days = 0;
			int downloads = 0;
			string message = null;
			if (passwordCheckBox.Checked && passwordTextBox.Text.Trim().Length == 0)
				message = TextResource.RequirePasswordErrorMessage;
			else if (expireCheckBox.Checked && !int.TryParse(expireTextBox.Text.Trim(), out days))
				message = TextResource.MaxIntegerErrorMessage;
			else if (expireCheckBox.Checked && days <= 0)
				message = TextResource.ExpireDateErrorMessage;
			else if (downloadCheckBox.Checked && !int.TryParse(downloadTextBox.Text.Trim(), out downloads))
				message = TextResource.MaxIntegerErrorMessage;
			else if (downloadCheckBox.Checked && downloads <= 0)
				message = TextResource.MaxDownloadErrorMessage;

			if (message != null)
			{
				MessageBox.Show(message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			Password = passwordCheckBox.Checked ? passwordTextBox.Text.Trim() : null;
			IsSendPassword = !noticeLaterCheckBox.Checked;
			MaxExpirationDay = expireCheckBox.Checked ? days : (int?)null;
			MaxDownloadNumber = downloadCheckBox.Checked ? downloads : (int?)null;
			DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			this.passwordCheckBox = new CheckBox { Name = "passwordCheckBox", Text = LibCommon.TextResource.Password, Location = new Point(12, 14), Size = new Size(130, 20) };
			this.passwordTextBox = new TextBox { Name = "passwordTextBox", Enabled = false, Location = new Point(150, 12), Size = new Size(190, 20) };
			this.noticeLaterCheckBox = new CheckBox { Name = "noticeLaterCheckBox", Enabled = false, Text = TextResource.NoticeLater, Location = new Point(12, 40), Size = new Size(328, 36) };
			this.expireCheckBox = new CheckBox { Name = "expireCheckBox", Text = LibCommon.TextResource.ExpirationDate, Location = new Point(12, 86), Size = new Size(130, 20) };
			this.expireTextBox = new TextBox { Name = "expireTextBox", Enabled = false, Location = new Point(150, 84), Size = new Size(60, 20) };
			this.downloadCheckBox = new CheckBox { Name = "downloadCheckBox", Text = LibCommon.TextResource.DownloadNumber, Location = new Point(12, 116), Size = new Size(130, 20) };
			this.downloadTextBox = new TextBox { Name = "downloadTextBox", Enabled = false, Location = new Point(150, 114), Size = new Size(60, 20) };
			this.button1 = new Button { Name = "button1", Text = LibCommon.TextResource.OK, Location = new Point(174, 152), Size = new Size(80, 25) };
			this.button2 = new Button { Name = "button2", Text = LibCommon.TextResource.Cancel, Location = new Point(260, 152), Size = new Size(80, 25), DialogResult = DialogResult.Cancel };
			this.passwordCheckBox.CheckedChanged += (s, e) => passwordTextBox.Enabled = noticeLaterCheckBox.Enabled = passwordCheckBox.Checked;
			this.expireCheckBox.CheckedChanged += (s, e) => expireTextBox.Enabled = expireCheckBox.Checked;
			this.downloadCheckBox.CheckedChanged += (s, e) => downloadTextBox.Enabled = downloadCheckBox.Checked;
			this.expireTextBox.KeyPress += Handler.integerTextBox_KeyPress;
			this.downloadTextBox.KeyPress += Handler.integerTextBox_KeyPress;
			this.button1.Click += button1_Click;
			// 
			// AttachDialog
			// 
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.ClientSize = new Size(352, 189);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Controls.AddRange(new Control[] { passwordCheckBox, passwordTextBox, noticeLaterCheckBox, expireCheckBox, expireTextBox, downloadCheckBox, downloadTextBox, button1, button2 });
		}
	}
}
