using System.Drawing;
using System.Windows.Forms;

namespace Lanverio.OutlookAddin.Forms
{
	/// <summary>
	/// The welcome image with a close button.
	/// </summary>
	public class WelcomeForm : Form
	{
		public WelcomeForm()
		{
			System.Threading.Thread.CurrentThread.CurrentUICulture = AddinModule.CurrentInstance.GetUICulture();

			PictureBox pictureBox1 = new PictureBox { Name = "pictureBox1", Image = ImageResource.welcome, SizeMode = PictureBoxSizeMode.Zoom, Location = new Point(0, 0), Size = new Size(480, 300) };
			Button button1 = new Button { Name = "button1", Text = LibCommon.TextResource.Close, DialogResult = DialogResult.OK, Location = new Point(388, 310), Size = new Size(80, 25) };
			Controls.Add(pictureBox1);
			Controls.Add(button1);
			AcceptButton = button1;
			CancelButton = button1;
			ClientSize = new Size(480, 347);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Text = AddinModule.CurrentInstance.AddinName;
			Icon = ImageResource.ArkEaseOutlook;
		}
	}
}
