using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Lanverio.LibCommon;

namespace Lanverio.OfficeAddin.Forms
{
	/// <summary>
	/// Picks one cloud file to open.
	/// </summary>
	public class FileBrowserForm : Form
	{
		private Panel panel1;
		private DriveTreeView treeView1;
		private Button button1;
		private Button button2;
		private Button button3;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel toolStripStatusLabel1;

		/// <summary>
		/// The chosen file's node: Name is its path from the cloud's root, Text its name; kept as it
		/// is selected, since the tree may change its selection as the dialog closes.
		/// </summary>
		public TreeNode SelectedTreeNode { get; private set; }

		public FileBrowserForm()
		{
			try
			{
				// Set before InitializeComponent so the form and the tree use the add-in's UI
				// culture, not the thread's previous one.
				System.Threading.Thread.CurrentThread.CurrentUICulture = AddinModule.CurrentInstance.GetUICulture();

				InitializeComponent();

				Icon = ImageResource.ArkEaseOffice;
				Text = String.Format("{0} - {1}", Text, AddinModule.CurrentInstance.AddinName);

				treeView1.AddinName = AddinModule.CurrentInstance.AddinName;
				treeView1.UICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				treeView1.ShowNodeToolTips = true;
				treeView1.GetDriveInstance = AddinModule.CurrentInstance.GetDriveInstance;
				treeView1.StatusLabelTextDel = SetToolStripStatusLabelText;
				treeView1.AfterSelect += treeView1_AfterSelect;
				treeView1.NodeMouseDoubleClick += treeView1_NodeMouseDoubleClick;

				// Starts disabled; only AfterSelect on a file enables it.
				button1.Enabled = false;
				button1.Text = Lanverio.LibCommon.TextResource.OK;
				button1.DialogResult = DialogResult.OK;
				button2.Text = Lanverio.LibCommon.TextResource.Cancel;
				button2.DialogResult = DialogResult.Cancel;
				button3.Click += refreshButton_Click;

				// Runs after the delegates and handlers above are set, so the first listing
				// already has its drive getter and status label.
				treeView1.ListRootDir();
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message + Environment.NewLine + e.StackTrace);
			}
		}

		private static bool IsFile(TreeNode node)
		{
			// A null node, or one whose Tag is not a NodeTag, counts as not a file.
			NodeTag tag = node == null ? null : node.Tag as NodeTag;
			return tag != null && !tag.FileInfo.IsDirectory;
		}

		/// <summary>
		/// OK is enabled only while a file, not a folder, is selected.
		/// </summary>
		void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			button1.Enabled = IsFile(e.Node);
			// Cleared on a folder, so it is non-null only while OK is enabled.
			SelectedTreeNode = button1.Enabled ? e.Node : null;
		}

		void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (IsFile(e.Node))
			{
				// Selecting a new node raises AfterSelect, which sets SelectedTreeNode before
				// DialogResult closes the dialog.
				treeView1.SelectedNode = e.Node;
				DialogResult = DialogResult.OK;
			}
		}

		void refreshButton_Click(object sender, EventArgs e)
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
			this.treeView1.Size = new Size(376, 270);
			this.treeView1.TabIndex = 0;
			// 
			// button1
			// 
			this.button1.Location = new Point(220, 340);
			this.button1.Size = new Size(80, 26);
			this.button1.TabIndex = 1;
			// 
			// button2
			// 
			this.button2.Location = new Point(308, 340);
			this.button2.Size = new Size(80, 26);
			this.button2.TabIndex = 2;
			// 
			// button3
			// 
			this.button3.Location = new Point(12, 340);
			this.button3.Size = new Size(80, 26);
			this.button3.TabIndex = 3;
			this.button3.Text = "重新整理";
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel1 });
			this.statusStrip1.SizingGrip = false;
			// 
			// FileBrowserForm
			// 
			this.CancelButton = this.button2;
			this.ClientSize = new Size(400, 398);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FileBrowserForm";
			this.Text = "從雲端開啟";
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
