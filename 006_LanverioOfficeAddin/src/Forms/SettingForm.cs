/*
 * Lets the user view and edit the connection, proxy and welcome settings. The constructor sets the
 * UI culture, builds the controls, fills them from ReadFromSharedConfig and then sets which proxy
 * fields are enabled. Ticking either proxy box re-runs SetProxyUI. OK validates the inputs, copies
 * them into Settings.Default and calls SaveToSharedConfig before closing. Cancel closes the form
 * without writing anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lanverio.LibCommon;

namespace Lanverio.OfficeAddin.Forms
{
	/// <summary>
	/// Edits the account, server, proxy and welcome settings; OK saves them for Word, Excel and
	/// PowerPoint through SaveToSharedConfig.
	/// </summary>
	public class SettingForm : Form
	{
		private TableLayoutPanel tableLayoutPanel1;
		private TextBox serverTextBox;
		private ComboBox protocolComboBox;
		private TextBox userTextBox;
		private TextBox passwordTextBox;
		private CheckBox proxyCheckBox;
		private TextBox proxyAddressTextBox;
		private TextBox proxyPortTextBox;
		private CheckBox proxyAuthCheckBox;
		private TextBox proxyUserTextBox;
		private TextBox proxyPasswordTextBox;
		private CheckBox welcomeCheckBox;
		private Button button1;
		private Button button2;

		public SettingForm()
		{
			// This comes first so that resource lookups made later on this thread, such as the
			// button texts below, use the add-in's culture.
			System.Threading.Thread.CurrentThread.CurrentUICulture = AddinModule.CurrentInstance.GetUICulture();

			InitializeComponent();

			Icon = ImageResource.ArkEaseOffice;
			// The designer title stays at the front and the add-in name follows, as in "設定 -
			// Name".
			Text = String.Format("{0} - {1}", Text, AddinModule.CurrentInstance.AddinName);
			button1.Text = Lanverio.LibCommon.TextResource.OK;
			// The OK button has no DialogResult of its own, so the form stays open until
			// okButton_Click sets one after a successful save.
			button1.Click += okButton_Click;
			button2.Text = Lanverio.LibCommon.TextResource.Cancel;
			button2.DialogResult = DialogResult.Cancel;
			proxyPortTextBox.KeyPress += Handler.integerTextBox_KeyPress;
			// ValidateChildren in okButton_Click raises this Validating event, so a port value
			// that this handler cancels stops the save.
			proxyPortTextBox.Validating += Validation.uintTextBox_Validating;
			proxyCheckBox.CheckedChanged += (s, e) => SetProxyUI();
			proxyAuthCheckBox.CheckedChanged += (s, e) => SetProxyUI();

			var settings = (Properties.Settings)AddinModule.CurrentInstance.ReadFromSharedConfig();
			serverTextBox.Text = settings.ServerAddress;
			protocolComboBox.Text = settings.Protocol;
			userTextBox.Text = settings.Username;
			passwordTextBox.Text = settings.Password;
			proxyCheckBox.Checked = settings.IsUseProxy;
			proxyAddressTextBox.Text = settings.ProxyAddress;
			proxyPortTextBox.Text = settings.ProxyPort.ToString();
			proxyAuthCheckBox.Checked = settings.IsAuthProxy;
			proxyUserTextBox.Text = settings.ProxyAuthUsername;
			proxyPasswordTextBox.Text = settings.ProxyAuthPassword;
			welcomeCheckBox.Checked = settings.IsWelcome;
			// Setting Checked above fires CheckedChanged only when the value changes. When both
			// proxy boxes load unchecked, no event fires, so this call sets the initial enabled
			// state.
			SetProxyUI();
		}

		private void SetProxyUI()
		{
			proxyAddressTextBox.Enabled = proxyPortTextBox.Enabled = proxyAuthCheckBox.Enabled = proxyCheckBox.Checked;
			// The credential fields need both boxes ticked. With the proxy on and authentication
			// off, they stay disabled.
			proxyUserTextBox.Enabled = proxyPasswordTextBox.Enabled = proxyCheckBox.Checked && proxyAuthCheckBox.Checked;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// When any Validating handler cancels, the method returns, nothing is saved and the
			// dialog stays open.
			if (!ValidateChildren())
			{
				return;
			}
			var settings = Properties.Settings.Default;
			settings.ServerAddress = serverTextBox.Text.Trim();
			settings.Protocol = protocolComboBox.Text;
			settings.Username = userTextBox.Text.Trim();
			// Passwords are not trimmed, so leading or trailing spaces are kept.
			settings.Password = passwordTextBox.Text;
			settings.IsUseProxy = proxyCheckBox.Checked;
			settings.ProxyAddress = proxyAddressTextBox.Text.Trim();
			int port;
			// A port left empty while the proxy is off keeps the saved one.
			if (int.TryParse(proxyPortTextBox.Text.Trim(), out port))
			{
				settings.ProxyPort = port;
			}
			settings.IsAuthProxy = proxyAuthCheckBox.Checked;
			settings.ProxyAuthUsername = proxyUserTextBox.Text.Trim();
			settings.ProxyAuthPassword = proxyPasswordTextBox.Text;
			settings.IsWelcome = welcomeCheckBox.Checked;
			// DialogResult is set only after the save, so if SaveToSharedConfig throws, the form
			// stays open.
			AddinModule.CurrentInstance.SaveToSharedConfig();
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Builds an eleven-row, two-column table. Labels go in the fixed 110-pixel column. Inputs
		/// and the three check boxes go in the stretching column.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.serverTextBox = new TextBox();
			this.protocolComboBox = new ComboBox();
			this.userTextBox = new TextBox();
			this.passwordTextBox = new TextBox();
			this.proxyCheckBox = new CheckBox();
			this.proxyAddressTextBox = new TextBox();
			this.proxyPortTextBox = new TextBox();
			this.proxyAuthCheckBox = new CheckBox();
			this.proxyUserTextBox = new TextBox();
			this.proxyPasswordTextBox = new TextBox();
			this.welcomeCheckBox = new CheckBox();
			this.button1 = new Button();
			this.button2 = new Button();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(new Label { Text = "伺服器位址", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.serverTextBox, 1, 0);
			this.tableLayoutPanel1.Controls.Add(new Label { Text = "通訊協定", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.protocolComboBox, 1, 1);
			this.tableLayoutPanel1.Controls.Add(new Label { Text = "帳號", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.userTextBox, 1, 2);
			this.tableLayoutPanel1.Controls.Add(new Label { Text = "密碼", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.passwordTextBox, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.proxyCheckBox, 1, 4);
			this.tableLayoutPanel1.Controls.Add(new Label { Text = "Proxy 位址", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this.proxyAddressTextBox, 1, 5);
			this.tableLayoutPanel1.Controls.Add(new Label { Text = "Proxy 連接埠", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 6);
			this.tableLayoutPanel1.Controls.Add(this.proxyPortTextBox, 1, 6);
			this.tableLayoutPanel1.Controls.Add(this.proxyAuthCheckBox, 1, 7);
			this.tableLayoutPanel1.Controls.Add(new Label { Text = "Proxy 帳號", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 8);
			this.tableLayoutPanel1.Controls.Add(this.proxyUserTextBox, 1, 8);
			this.tableLayoutPanel1.Controls.Add(new Label { Text = "Proxy 密碼", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 9);
			this.tableLayoutPanel1.Controls.Add(this.proxyPasswordTextBox, 1, 9);
			this.tableLayoutPanel1.Controls.Add(this.welcomeCheckBox, 1, 10);
			this.tableLayoutPanel1.Location = new Point(12, 12);
			this.tableLayoutPanel1.RowCount = 11;
			this.tableLayoutPanel1.Size = new Size(376, 320);
			// 
			// text boxes and check boxes
			// 
			this.serverTextBox.Name = "serverTextBox";
			this.protocolComboBox.Name = "protocolComboBox";
			this.userTextBox.Name = "userTextBox";
			this.passwordTextBox.Name = "passwordTextBox";
			this.proxyCheckBox.Name = "proxyCheckBox";
			this.proxyAddressTextBox.Name = "proxyAddressTextBox";
			this.proxyPortTextBox.Name = "proxyPortTextBox";
			this.proxyAuthCheckBox.Name = "proxyAuthCheckBox";
			this.proxyUserTextBox.Name = "proxyUserTextBox";
			this.proxyPasswordTextBox.Name = "proxyPasswordTextBox";
			this.welcomeCheckBox.Name = "welcomeCheckBox";
			this.serverTextBox.Dock = DockStyle.Fill;
			this.protocolComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.protocolComboBox.Items.AddRange(new object[] { "https", "http" });
			this.userTextBox.Dock = DockStyle.Fill;
			this.passwordTextBox.Dock = DockStyle.Fill;
			this.passwordTextBox.UseSystemPasswordChar = true;
			this.proxyCheckBox.AutoSize = true;
			this.proxyCheckBox.Text = "使用 Proxy";
			this.proxyAddressTextBox.Dock = DockStyle.Fill;
			this.proxyPortTextBox.Dock = DockStyle.Fill;
			this.proxyAuthCheckBox.AutoSize = true;
			this.proxyAuthCheckBox.Text = "Proxy 需要驗證";
			this.proxyUserTextBox.Dock = DockStyle.Fill;
			this.proxyPasswordTextBox.Dock = DockStyle.Fill;
			this.proxyPasswordTextBox.UseSystemPasswordChar = true;
			this.welcomeCheckBox.AutoSize = true;
			this.welcomeCheckBox.Text = "啟動時顯示歡迎視窗";
			// 
			// button1
			// 
			this.button1.Location = new Point(220, 344);
			this.button1.Size = new Size(80, 26);
			// 
			// button2
			// 
			this.button2.Location = new Point(308, 344);
			this.button2.Size = new Size(80, 26);
			// 
			// SettingForm
			// 
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.ClientSize = new Size(400, 382);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.tableLayoutPanel1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingForm";
			this.Text = "設定";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
