/*
 * Shows a dialog for choosing a folder on the add-in's drive, returning the chosen path through
 * FolderName. The user can also create and rename folders in place. The tree shows folders only
 * and allows label editing. Renames and creates go straight to the Drive returned by
 * GetDriveInstance, and each node's Name and Tag are then rebuilt from the folder info the server
 * reports back. Permission strings on a node's HBFileInfo control what is allowed: "NV" for
 * renaming, and "CK" for creating a folder and for accepting with OK. OK has no DialogResult of
 * its own; Button1_Click sets one only after the write check passes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Lanverio.LibCloud;
using Lanverio.LibCommon;

namespace Lanverio.OutlookAddin.Forms
{
	public class FolderBrowserForm : Form
	{
		private IContainer components;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel toolStripStatusLabel1;
		private Button button3;
		private Button button2;
		private Button button1;
		private DriveTreeView treeView1;
		private Panel panel1;
		private Button button4;

		public string FolderName
		{
			get { return folderName; }
		}

		// Kept when OK is pressed: under Mono the tree forgets its selection once the dialog has closed.
		private string folderName;

		// Set of characters that are invalid in a RemoteFileName
		private char[] invalidCharacters = new char[] { '\\', '/', '<', '>', ':', '"', '|', '?', '*', '\n' };
		/// <summary>
		/// The limit counts UTF-8 bytes, not characters. For example, 80 three-byte characters make
		/// 240 bytes and are rejected, while 220 ASCII characters pass.
		/// </summary>
		private int MaxFileNameLength = 220;

		public FolderBrowserForm()
		{
			try
			{
				//Set UI culture
				System.Threading.Thread.CurrentThread.CurrentUICulture = AddinModule.CurrentInstance.GetUICulture();

				InitializeComponent();

				FormBorderStyle = FormBorderStyle.FixedDialog;
				MaximizeBox = false;
				Icon = ImageResource.ArkEaseOutlook;
				Text = String.Format("{0} - {1}", Text, AddinModule.CurrentInstance.AddinName);
				panel1.BackgroundImageLayout = ImageLayout.Stretch;

				treeView1.AddinName = AddinModule.CurrentInstance.AddinName;
				treeView1.UICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				treeView1.CheckBoxes = true;
				treeView1.ShowNodeToolTips = true;
				treeView1.ShowFolderOnly = true;
				treeView1.CheckBoxes = false;
				treeView1.LabelEdit = true;	//編輯功能
				treeView1.GetDriveInstance = AddinModule.CurrentInstance.GetDriveInstance;
				treeView1.StatusLabelTextDel = SetToolStripStatusLabelText;
				treeView1.BeforeLabelEdit += TreeView1_BeforeLabelEdit;	//新增編輯檢查
				treeView1.AfterLabelEdit += TreeView1_AfterLabelEdit;	//新增編輯檢查

				statusStrip1.SizingGrip = false;
				toolStripStatusLabel1.Text = "";

				button1.Text = Lanverio.LibCommon.TextResource.OK;
				button1.Click += Button1_Click;	//因為執行同步的suite對根目錄沒有權限，需要在此做權限檢查
				button2.Text = Lanverio.LibCommon.TextResource.Cancel;
				button2.DialogResult = DialogResult.Cancel;
				button4.Text = Lanverio.LibCommon.TextResource.NewFolder;
				button3.Click += refreshButton_Click;
				button4.Click += newFolder_Click;

				treeView1.ListRootDir();
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message + Environment.NewLine + e.StackTrace);
			}
		}

		/// <summary>
		/// The root node named "/" is never editable. For every other node, the permissions come
		/// from the tree's currently selected node. A node without a NodeTag or file info stays
		/// editable.
		/// </summary>
		private void TreeView1_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// 不要編輯根目錄
			if (e.Node.Name == "/")
			{
				e.CancelEdit = true;
			}

			//檢查是否有更新權限
			NodeTag tag = treeView1.SelectedNode.Tag as NodeTag;
			HBFileInfo fileInfo = (tag == null ? null : tag.FileInfo);

			if (fileInfo != null && !fileInfo.OcPermissions.Contains("NV"))
			{
				e.CancelEdit = true;
			}
		}

		/// <summary>
		/// Label is null when the edit ended without a new text, and then nothing happens. Each
		/// rejection sets CancelEdit to restore the old text and calls BeginEdit to reopen the
		/// editor, so the user can try again.
		/// </summary>
		private void TreeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			//文字編輯結束，及執行真正的名稱變更
			if (e.Label != null)
			{
				// Trimming happens before the length check, so surrounding spaces do not count
				// toward the byte limit.
				string newName = e.Label.Trim();
				if (newName.Length > 0)
				{
					if (e.Label.IndexOfAny(this.invalidCharacters) != -1)
					{//檢查invalidCharacters
						e.CancelEdit = true;
						e.Node.BeginEdit();
						return;
					}
					else if (Encoding.UTF8.GetByteCount(newName) > this.MaxFileNameLength)
					{ //檢查長度
						e.CancelEdit = true;
						e.Node.BeginEdit();
						return;
					}
					else
					{
						this.Cursor = Cursors.WaitCursor;
						try
						{
							Drive drive = AddinModule.CurrentInstance.GetDriveInstance();
							// The comparison ignores case, so "Reports" clashes with "reports".
							// The parent's listing includes the node being renamed, so a name that
							// differs from the current one only in case is rejected too.
							foreach (HBFileInfo fileInfo in drive.List(e.Node.Parent.Name).Data as List<HBFileInfo>)
							{ //檢查是否有重複名稱
								if (fileInfo.Name.ToLower() == newName.ToLower())
								{
									e.CancelEdit = true;
									e.Node.BeginEdit();
									return;
								}
							}

							//執行真正的名稱變更
							String fullPath = e.Node.Parent.Name + newName;
							// The parent's Name is joined directly to the new name, then the
							// leading slash is removed. For example, the root "/" plus "Q1" gives
							// "/Q1", which becomes "Q1".
							fullPath = fullPath.TrimStart('/');
							drive.Move(e.Node.Name, fullPath);
							//檢查變更
							HBFileInfo folderInfo = drive.GetFolderInfo(fullPath).Data as HBFileInfo;
							// The node takes the server's FullPath so that later lookups by Name,
							// such as List and Nodes.Find, use the renamed path.
							e.Node.Name = folderInfo.FullPath;
							e.Node.Tag = new NodeTag(folderInfo, false);
							e.Node.EndEdit(false); //認定編輯成功
							// Child nodes still carry names built from the old path, so a node
							// that has children causes a full reload of the tree.
							if (e.Node.Nodes.Count > 0)
							{
								treeView1.RefreshRootDir();

							}
							return;
						}
						catch (Exception ex)
						{
							Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
							MessageBox.Show(ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);

							// When the server call fails, the label goes back to its old text and
							// the editor is not reopened.
							e.CancelEdit = true;
							return;
						}
						finally
						{
							this.Cursor = Cursors.Default;
						}

					}
				}
				// Reached only for a label that is empty or all whitespace.
				e.CancelEdit = true;
				e.Node.BeginEdit();
			}
		}
		/// <summary>
		/// The button is disabled while the server calls run, to block repeated clicks; the finally
		/// block turns it back on. The new name starts as the localized "new folder" text and gains
		/// " (2)", " (3)" and so on until no case-insensitive match remains in the parent. If the
		/// base name and "base (2)" already exist, the loop settles on "base (3)".
		/// </summary>
		private void newFolder_Click(object sender, EventArgs e)
		{
			button4.Enabled = false;
			this.Cursor = Cursors.WaitCursor;

			try
			{
				//檢查用戶是否有新增權限
				if (isSelectedFolderReadOnly())
				{
					MessageBox.Show(TextResource.ReadOnlyFolderMessage, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				else {

					TreeNode selectedNode = treeView1.SelectedNode;
					if (selectedNode == null)
						return;

					String parentFullPath = selectedNode.Name;

					//找出新增的folder name
					String newfolderName = Lanverio.LibCommon.TextResource.NewFolder;
					Drive drive = AddinModule.CurrentInstance.GetDriveInstance();
					List<HBFileInfo> folderList = drive.List(parentFullPath).Data as List<HBFileInfo>;
					int level = 2;
					while (true)
					{
						bool nameOk = true;
						foreach (HBFileInfo folderInfo in folderList)
						{
							if (folderInfo.Name.ToLower() == newfolderName.ToLower())
							{
								nameOk = false;
								break;
							}
						}

						if (nameOk)
							break;
						else
						{
							newfolderName = String.Format("{0} ({1})", Lanverio.LibCommon.TextResource.NewFolder, level);
							level++;
						}
					}

					//執行新增folder
					string fullPath = parentFullPath + newfolderName;
					fullPath = fullPath.TrimStart('/');
					drive.CreateDir(fullPath);

					//檢查新增情況
					HBFileInfo newFolderInfo = drive.GetFolderInfo(fullPath).Data as HBFileInfo;
					TreeNode tempNode = new TreeNode(newfolderName);
					tempNode.Name = newFolderInfo.FullPath;
					tempNode.Tag = new NodeTag(newFolderInfo, false);
					String tooltipText = String.Format("{0}: {1}\n", Lanverio.LibCommon.TextResource.Size, Lanverio.LibCommon.Util.GetFileSizeString(newFolderInfo.Length));
					tooltipText += String.Format("{0}: {1}\n", Lanverio.LibCommon.TextResource.Modified, newFolderInfo.LastModified);
					tempNode.ToolTipText = tooltipText;
					tempNode.ImageIndex = 1;
					tempNode.SelectedImageIndex = 1;

					//新增情況顯示至DriveTreeView
					treeView1.Nodes.Find(selectedNode.Name, true)[0].Nodes.Add(tempNode); 
					treeView1.SelectedNode = tempNode;
					tempNode.EnsureVisible();
					// Opening the editor at once lets the user rename the new folder. That rename
					// passes through the same checks in TreeView1_AfterLabelEdit.
					tempNode.BeginEdit(); //用戶進入文字編輯
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
				MessageBox.Show(ex.Message, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				button4.Enabled = true;
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Setting DialogResult closes the modal dialog, so the path is stored before that happens.
		/// A read-only or missing selection only shows the warning and keeps the dialog open.
		/// </summary>
		private void Button1_Click(object sender, EventArgs e)
		{
			//這是由於未能直接停用Lanverio.LibCloud.HBWebDAVAPI.ROOTDIR的選取，所以必須檢查
			if (isSelectedFolderReadOnly())
			{
				MessageBox.Show(TextResource.ReadOnlyFolderMessage, AddinModule.CurrentInstance.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			else
			{
				folderName = treeView1.SelectedNode.Name;
				this.DialogResult = DialogResult.OK;
			}
		}

		private void refreshButton_Click(object sender, EventArgs e)
		{
			treeView1.RefreshRootDir();
		}

		private void SetToolStripStatusLabelText(string text)
		{
			toolStripStatusLabel1.Text = text;
		}

		//檢查現在選取的資料有否權限
		private bool isSelectedFolderReadOnly()
		{
			// No selection counts as read-only: there is no folder to write to. Nodes without a
			// NodeTag or file info count as writable. Otherwise the permissions must contain "CK".
			NodeTag tag = treeView1.SelectedNode?.Tag as NodeTag;
			HBFileInfo fileInfo = (tag == null ? null : tag.FileInfo);

			return treeView1.SelectedNode == null || (fileInfo != null && !fileInfo.OcPermissions.Contains("CK"));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FolderBrowserForm));
			this.statusStrip1 = new StatusStrip();
			this.toolStripStatusLabel1 = new ToolStripStatusLabel();
			this.button3 = new Button();
			this.button2 = new Button();
			this.button1 = new Button();
			this.treeView1 = new DriveTreeView();
			this.panel1 = new Panel();
			this.button4 = new Button();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel1 });
			resources.ApplyResources(this.statusStrip1, "statusStrip1");
			this.statusStrip1.Name = "statusStrip1";
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
			// 
			// button3
			// 
			resources.ApplyResources(this.button3, "button3");
			this.button3.Name = "button3";
			this.button3.UseVisualStyleBackColor = true;
			// 
			// button2
			// 
			resources.ApplyResources(this.button2, "button2");
			this.button2.Name = "button2";
			this.button2.UseVisualStyleBackColor = true;
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// treeView1
			// 
			resources.ApplyResources(this.treeView1, "treeView1");
			this.treeView1.Name = "treeView1";
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ImageResource.topbar;
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// button4
			// 
			resources.ApplyResources(this.button4, "button4");
			this.button4.Name = "button4";
			this.button4.UseVisualStyleBackColor = true;
			// 
			// FolderBrowserForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.button4);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.panel1);
			this.Name = "FolderBrowserForm";
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
