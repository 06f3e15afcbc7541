using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Lanverio.LibCloud;
using Lanverio.LibCommon;

namespace Lanverio.OfficeAddin.Forms
{
	/// <summary>
	/// Asks where to save a document in the cloud: a folder picked from the cloud's folders and a
	/// file name without its extension.
	/// </summary>
	public class SaveFileForm : Form
	{
		private Panel panel1;
		private DriveTreeView treeView1;
		private Label label1;
		private TextBox textBox1;
		private Button button1;
		private Button button2;
		private Button button3;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel toolStripStatusLabel1;

		public string FileName
		{
			get { return textBox1.Text.Trim(); }
			set { textBox1.Text = value; }
		}

		/// <summary>
		/// The chosen folder's path from the cloud's root, ending in "/", such as "/Docs/"; kept at
		/// OK, since the tree may change its selection as the dialog closes.
		/// </summary>
		public string RemotePath { get; private set; }

		public SaveFileForm()
		{
			try
			{
				// Set before InitializeComponent so the form and the tree use the add-in's UI
				// culture.
				System.Threading.Thread.CurrentThread.CurrentUICulture = AddinModule.CurrentInstance.GetUICulture();

				InitializeComponent();

				Icon = ImageResource.ArkEaseOffice;
				Text = String.Format("{0} - {1}", Text, AddinModule.CurrentInstance.AddinName);

				treeView1.AddinName = AddinModule.CurrentInstance.AddinName;
				treeView1.UICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				treeView1.ShowFolderOnly = true;
				treeView1.GetDriveInstance = AddinModule.CurrentInstance.GetDriveInstance;
				treeView1.StatusLabelTextDel = SetToolStripStatusLabelText;

				button1.Text = Lanverio.LibCommon.TextResource.OK;
				// OK has no DialogResult, so it closes the dialog only after okButton_Click's
				// checks pass. As the AcceptButton, Enter runs the same checks.
				button1.Click += okButton_Click;
				button2.Text = Lanverio.LibCommon.TextResource.Cancel;
				button2.DialogResult = DialogResult.Cancel;
				button3.Click += refreshButton_Click;
				// Runs when okButton_Click calls ValidateChildren.
				textBox1.Validating += Validation.folderNameTextBox_Validating;

				treeView1.ListRootDir();
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message + Environment.NewLine + e.StackTrace);
			}
		}

		/// <summary>
		/// Closes with OK only for a writable folder ("CK" in its permissions) and a valid, non-empty name.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			// With nothing selected or an invalid name, the dialog stays open without a message.
			if (treeView1.SelectedNode == null || !ValidateChildren())
			{
				return;
			}
			NodeTag tag = treeView1.SelectedNode.Tag as NodeTag;
			// A node with no NodeTag skips the permission check.
			if (tag != null && !tag.FileInfo.OcPermissions.Contains("CK"))
			{
				MessageBox.Show(TextResource.ReadOnlyFolderMessage, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// FileName is trimmed, so a name of only spaces is refused here.
			if (FileName.Length == 0)
			{
				textBox1.Focus();
				return;
			}
			// Set only here, so RemotePath stays null after Cancel.
			RemotePath = treeView1.SelectedNode.Name;
			DialogResult = DialogResult.OK;
		}

		private void refreshButton_Click(object sender, EventArgs e)
		{
			treeView1.RefreshRootDir();
		}

		private void SetToolStripStatusLabelText(string text)
		{
			toolStripStatusLabel1.Text = text;
		}

		private void InitializeComponent()
		{
			this.panel1 = new Panel();
			this.treeView1 = new DriveTreeView();
			this.label1 = new Label();
			this.textBox1 = new TextBox();
			this.button1 = new Button();
			this.button2 = new Button();
			this.button3 = new Button();
			this.statusStrip1 = new StatusStrip();
			this.toolStripStatusLabel1 = new ToolStripStatusLabel();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ImageResource.topbar;
			this.panel1.BackgroundImageLayout = ImageLayout.Stretch;
			this.panel1.Dock = DockStyle.Top;
			this.panel1.Size = new Size(400, 48);
			// 
			// treeView1
			// 
			this.treeView1.Location = new Point(12, 58);
			this.treeView1.Size = new Size(376, 240);
			this.treeView1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(12, 313);
			this.label1.Text = "檔案名稱";
			// 
			// textBox1
			// 
			this.textBox1.Location = new Point(90, 310);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new Size(298, 22);
			this.textBox1.TabIndex = 1;
			// 
			// button1
			// 
			this.button1.Location = new Point(220, 344);
			this.button1.Size = new Size(80, 26);
			this.button1.TabIndex = 2;
			// 
			// button2
			// 
			this.button2.Location = new Point(308, 344);
			this.button2.Size = new Size(80, 26);
			this.button2.TabIndex = 3;
			// 
			// button3
			// 
			this.button3.Location = new Point(12, 344);
			this.button3.Size = new Size(80, 26);
			this.button3.TabIndex = 4;
			this.button3.Text = "重新整理";
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel1 });
			this.statusStrip1.SizingGrip = false;
			// 
			// SaveFileForm
			// 
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.ClientSize = new Size(400, 402);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SaveFileForm";
			this.Text = "儲存至雲端";
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
