using System.Drawing;
using System.Windows.Forms;

namespace Lanverio.OutlookAddin.Dialogs
{
	/// <summary>
	/// A fixed dialog that shows a mail's subject above a message, with its buttons at the bottom
	/// right; each button closes it with the button's DialogResult.
	/// </summary>
	public class MailNoticeDialog : Form
	{
		protected MailNoticeDialog(string subject, string message, params Button[] buttons)
		{
			System.Threading.Thread.CurrentThread.CurrentUICulture = AddinModule.CurrentInstance.GetUICulture();

			Label label1 = new Label { Name = "label1", Text = subject, Font = new Font(Font, FontStyle.Bold), Location = new Point(12, 12), Size = new Size(336, 20), AutoEllipsis = true };
			Label label2 = new Label { Name = "label2", Text = message, Location = new Point(12, 40), Size = new Size(336, 50) };
			Controls.Add(label1);
			Controls.Add(label2);
			int left = 348;
			for (int i = buttons.Length - 1; i >= 0; i--)
			{
				left -= 86;
				buttons[i].Location = new Point(left + 6, 100);
				buttons[i].Size = new Size(80, 25);
				Controls.Add(buttons[i]);
			}
			AcceptButton = buttons[0];
			CancelButton = buttons[buttons.Length - 1];
			ClientSize = new Size(360, 137);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Text = AddinModule.CurrentInstance.AddinName;
			Icon = ImageResource.ArkEaseOutlook;
		}
	}

	/// <summary>
	/// Tells that the mail went out with its links.
	/// </summary>
	public class SendDialog : MailNoticeDialog
	{
		public SendDialog(string subject)
			: base(subject, TextResource.AttachOneMessage,
				new Button { Name = "button1", Text = LibCommon.TextResource.OK, DialogResult = DialogResult.OK })
		{
		}
	}

	/// <summary>
	/// Asks whether the link passwords that the mail does not show go out in a second mail: OK
	/// answers Yes, Cancel answers No.
	/// </summary>
	public class SendPasswordDialog : MailNoticeDialog
	{
		public SendPasswordDialog(string subject)
			: base(subject, TextResource.NoticeLater,
				new Button { Name = "button1", Text = LibCommon.TextResource.OK, DialogResult = DialogResult.Yes },
				new Button { Name = "button2", Text = LibCommon.TextResource.Cancel, DialogResult = DialogResult.No })
		{
		}
	}
}
