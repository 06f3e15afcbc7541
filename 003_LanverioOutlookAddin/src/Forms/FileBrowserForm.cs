/*
 * Shows a modal dialog with a checkbox tree of the add-in's drive, lets the user tick files, and
 * returns them wrapped as MetaAttachment objects. The constructor sets the thread's UI culture
 * before InitializeComponent, so the localized resources are applied in that culture. It then
 * connects the tree to the add-in's drive factory and the status label, and lists the root. OK
 * stays disabled until the tree reports one or more checked files. A failure during setup is only
 * traced, which can leave the dialog partly configured.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Lanverio.LibCommon;

namespace Lanverio.OutlookAddin.Forms
{
	public class FileBrowserForm : Form
	{

		private IContainer components;
		private Panel panel1;
		private DriveTreeView treeView1;
		private Button button2;
		private Button button1;
		private Button button3;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel toolStripStatusLabel1;

		/// <summary>
		/// Builds a new list on every read, with one MetaAttachment per entry in the tree's
		/// CheckedFileNames, so each caller gets its own snapshot.
		/// </summary>
		public List<Object> FileNames
		{
			get
			{
				List<Object> metaAttachments = new List<Object>();

				foreach (Object fi in treeView1.CheckedFileNames)
				{
					MetaAttachment ma = new MetaAttachment(fi);
					metaAttachments.Add(ma);

				}
				return metaAttachments;
			}
		}

		public FileBrowserForm()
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
				treeView1.GetDriveInstance = AddinModule.CurrentInstance.GetDriveInstance;
				// Lets the tree write progress text into the status strip without holding a
				// reference to the form.
				treeView1.StatusLabelTextDel = SetToolStripStatusLabelText;
				treeView1.CheckedFileNamesChanged += treeView1_CheckedFileNamesChanged;

				statusStrip1.SizingGrip = false;
				toolStripStatusLabel1.Text = "";

				//Add OK, Cancel button
				button1.Enabled = false;
				button1.Text = Lanverio.LibCommon.TextResource.OK;
				// OK and Cancel close the dialog through their DialogResult alone, so neither
				// button needs a Click handler.
				button1.DialogResult = DialogResult.OK;
				button2.Text = Lanverio.LibCommon.TextResource.Cancel;
				button2.DialogResult = DialogResult.Cancel;
				button3.Click += refreshButton_Click;

				treeView1.ListRootDir();
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message + Environment.NewLine + e.StackTrace);
			}
		}

		/// <summary>
		/// Rebuilds FileNames only to count it. Unchecking the last ticked file brings the count to
		/// zero and disables OK again.
		/// </summary>
		void treeView1_CheckedFileNamesChanged(object sender, EventArgs e)
		{
			if (FileNames.Count > 0)
				button1.Enabled = true;
			else
				button1.Enabled = false;
		}

		void refreshButton_Click(object sender, EventArgs e)
		{
			treeView1.RefreshRootDir();
		}

		private void SetToolStripStatusLabelText(string text)
		{
			toolStripStatusLabel1.Text = text;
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FileBrowserForm));
			this.panel1 = new Panel();
			this.treeView1 = new DriveTreeView();
			this.button2 = new Button();
			this.button1 = new Button();
			this.button3 = new Button();
			this.statusStrip1 = new StatusStrip();
			this.toolStripStatusLabel1 = new ToolStripStatusLabel();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ImageResource.topbar;
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// treeView1
			// 
			resources.ApplyResources(this.treeView1, "treeView1");
			this.treeView1.Name = "treeView1";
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
			// button3
			// 
			resources.ApplyResources(this.button3, "button3");
			this.button3.Name = "button3";
			this.button3.UseVisualStyleBackColor = true;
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
			// FileBrowserForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.panel1);
			this.Name = "FileBrowserForm";
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
