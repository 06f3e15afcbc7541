/*
 * Shows a fixed dialog with a banner, a message naming the add-in, and one button that closes it
 * with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lanverio.OfficeAddin.Forms
{
	/// <summary>
	/// Greets the person at start-up, while the IsWelcome setting is on.
	/// </summary>
	public class WelcomeForm : Form
	{
		private Panel panel1;
		private Label label1;
		private Button button1;

		public WelcomeForm()
		{
			System.Threading.Thread.CurrentThread.CurrentUICulture = AddinModule.CurrentInstance.GetUICulture();

			InitializeComponent();

			Icon = ImageResource.ArkEaseOffice;
			Text = AddinModule.CurrentInstance.AddinName;
			// A {1} or a lone brace added to the designer text would make String.Format throw a
			// FormatException.
			label1.Text = String.Format(label1.Text, AddinModule.CurrentInstance.AddinName);
			button1.Text = Lanverio.LibCommon.TextResource.Close;
		}

		private void InitializeComponent()
		{
			this.panel1 = new Panel();
			this.label1 = new Label();
			this.button1 = new Button();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ImageResource.topbar;
			this.panel1.BackgroundImageLayout = ImageLayout.Stretch;
			this.panel1.Dock = DockStyle.Top;
			this.panel1.Size = new Size(400, 48);
			// 
			// label1
			// 
			this.label1.Location = new Point(12, 60);
			this.label1.Size = new Size(376, 100);
			this.label1.Text = "歡迎使用 {0}！\n\n在「ArkEase Pro」群組中，可將文件儲存至雲端、從雲端開啟文件並建立共享連結。"
				+ "第一次使用請先按「設定」，輸入伺服器位址與帳號密碼。";
			// 
			// button1
			// 
			this.button1.DialogResult = DialogResult.OK;
			this.button1.Location = new Point(308, 170);
			this.button1.Size = new Size(80, 26);
			// 
			// WelcomeForm
			// 
			this.AcceptButton = this.button1;
			this.ClientSize = new Size(400, 208);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WelcomeForm";
			this.ResumeLayout(false);
		}
	}
}
