/*
 * Handles Outlook mail item events, acting only on close and send; both refuse to proceed while
 * the mail's inspector still has a pending attachment form. On send of an HTML mail, each small
 * attachment that DriveShare.IsLink recognises as a link page becomes a table row. The rows go
 * into the mail body as one table at the configured location. When a password was withheld from
 * the mail, a second mail carrying the passwords can go to the same recipients. COM objects
 * obtained here are released in finally blocks.
 */
using System;
using AddinExpress.MSO;
using System.Text.RegularExpressions;

using System.Web;
using Microsoft.Office.Interop.Outlook;
using Lanverio.LibCommon;

using Lanverio.OutlookAddin.Dialogs;
using Lanverio.OutlookAddin.Properties;
using Microsoft.Win32;

namespace Lanverio.OutlookAddin
{
  public class OutlookItemEventsClass1 : ADXOutlookItemEvents
  {
    public OutlookItemEventsClass1(ADXAddinModule module)
      : base(module)
    {
    }

    public override void ProcessAttachmentAdd(object attachment)
    {
    }

    public override void ProcessAttachmentRead(object attachment)
    {
    }

    public override void ProcessBeforeAttachmentSave(object attachment, ADXCancelEventArgs e)
    {
    }

    public override void ProcessBeforeCheckNames(ADXCancelEventArgs e)
    {
    }

    /// <summary>
    /// Cancels closing a mail whose inspector still has a pending attachment form; errors are only
    /// traced, and then the close goes ahead.
    /// </summary>
    public override void ProcessClose(ADXCancelEventArgs e)
    {
       
        object o = this.ItemObj;
        Microsoft.Office.Interop.Outlook.Inspector inspector = null;

        try
        {
            if (o is MailItem) // send
            {
                MailItem item = (MailItem)o;
                inspector = item.GetInspector;
                if (inspector != null && AddinModule.CurrentInstance.HasAttachOlForm(inspector))
                {
                    // The resource text holds literal "\n" pairs, which become real line breaks
                    // for the message box.
                    System.Windows.Forms.MessageBox.Show(TextResource.CloseMailItemMessage.Replace("\\n",System.Environment.NewLine), AddinModule.CurrentInstance.AddinName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    e.Cancel = true;
                }
            }
       }
       catch (System.Exception err)
       {
          System.Diagnostics.Trace.WriteLine(err.Message + System.Environment.NewLine + err.StackTrace);
       }
       finally {
    
        if (inspector != null) {
            // Runs on every path, including after a traced exception.
            Marshal.ReleaseComObject(inspector);
        }

       }
       
    }

    public override void ProcessCustomAction(object action, object response, ADXCancelEventArgs e)
    {
    }

    public override void ProcessCustomPropertyChange(string name)
    {
    }

    public override void ProcessForward(object forward, ADXCancelEventArgs e)
    {
    }

    public override void ProcessOpen(ADXCancelEventArgs e)
    {
    }

    public override void ProcessPropertyChange(string name)
    {
    }

    public override void ProcessRead()
    {
    }

    public override void ProcessReply(object response, ADXCancelEventArgs e)
    {
    }

    public override void ProcessReplyAll(object response, ADXCancelEventArgs e)
    {
    }

    /// <summary>
    /// After the attachment pass the send is never cancelled: the body is rewritten in place and
    /// the mail goes out, also when an exception is traced. Each early return still runs the
    /// finally that releases the inspector and the attachments collection.
    /// </summary>
    public override void ProcessSend(ADXCancelEventArgs e)
    {
        bool isNeedCancel = true;

        object o = this.ItemObj;
        Microsoft.Office.Interop.Outlook.Inspector inspector =null;
        Microsoft.Office.Interop.Outlook.Attachments attachments = null;

        string subject = string.Empty;

        try
        {
            if (o is MailItem) // send
            {
                MailItem item = (MailItem)o;
                attachments = item.Attachments;
                subject = item.Subject;
                inspector = item.GetInspector;

                // 判斷是否有上次未處理完的附件
                if (AddinModule.CurrentInstance.HasAttachOlForm(inspector))
                {
                    System.Windows.Forms.MessageBox.Show(TextResource.NotifyUploadMessage, AddinModule.CurrentInstance.AddinName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    e.Cancel = true;
                    return;
                }

                object BodyFormat = item.GetType().InvokeMember("BodyFormat",
                               System.Reflection.BindingFlags.GetProperty, null,
                               item, null);
                // Plain-text and rich-text mails are sent unchanged.
                if ((OlBodyFormat)BodyFormat == OlBodyFormat.olFormatHTML)
                {
                    // do nothing
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            Settings setting = Settings.Default;

            int linkCount = 0;

            bool isNeedNotify = false;
            string linkInfo = string.Empty;
            string linkInfoReceiver = string.Empty;

            Microsoft.Office.Interop.Outlook.Attachment attachment = null;
            int attachmentsCount = attachments.Count;
            // Outlook collections are 1-based, so the loop runs from 1 to Count inclusive.
            for (int i = 1; i <= attachmentsCount; i++)
            {
                attachment = attachments[i];

                try
                {
                    // Only attachments under 8 KiB by MAPI size are opened and checked, so larger
                    // attachments are never read.
                    if (Util.GetAttachSizeMAPI(attachment.MAPIOBJECT) < 8 * 1024)
                    {
                        string row = "";
                        if (DriveShare.IsLink(attachment, ref row))
                        {
                            // Group 1 is the real password, group 2 the send flag ("True" or
                            // "False" as written by GetTableRow), group 3 the visible cell text;
                            // regex2 captures the link URL and the file name.
                            Regex regex = new Regex("<td data-password='(.*)' data-send='(.*)'>([^<]*)");
                            Regex regex2 = new Regex("<a href='(.*)'>([^<]*)</a>");

                            Match match = regex.Match(row);
                            if (match.Success)
                            {
                                // Swapping the rebuilt opening tag for a bare "<td>" gives the
                                // sender's row with the same visible text and no hidden
                                // attributes, e.g. "<td data-password='pw'
                                // data-send='False'>notice" becomes "<td>notice".
                                string delete = String.Format("<td data-password='{0}' data-send='{1}'>", match.Groups[1].Value, match.Groups[2].Value);
                                linkInfo += row.Replace(delete, "<td>");

                                String row2 =  row.Replace(delete, "<td>");
                                if (match.Groups[1].Value != String.Empty)
                                {
                                    // For the recipients' row, when a password exists the cell
                                    // start and its visible text are replaced together, so the
                                    // example above becomes "<td>pw".
                                    row2 = row.Replace(match.Groups[0].Value, "<td>" + match.Groups[1].Value);
                                }

                                Match match2 = regex2.Match(row2);
                                if (match2.Success)
                                {
                                    // The anchor is replaced by its file name, so the recipients'
                                    // table lists files without links.
                                    row2 = regex2.Replace(row2, match2.Groups[2].Value);
                                }

                                linkInfoReceiver += row2;
                                // A second mail is offered only when some row has a password that
                                // was not shown in the mail body.
                                if (match.Groups[1].Value != String.Empty)
                                {
                                    if (match.Groups[2].Value == false.ToString()) // isSendPassword = false
                                    {
                                        isNeedNotify |= isNeedCancel;
                                    }
                                }
                            
                            }
                            else
                            {
                                // Rows without the password cell go into the sender's table
                                // unchanged and are left out of the recipients' table.
                                linkInfo += row;
                            }
                            // Counts every recognised link page, whether or not its row parsed.
                            linkCount++;
                        }
                    }
                }
                finally
                {
                    if (attachment != null)
                    {
                        // Each attachment is released inside the loop, whether or not it was a
                        // link page.
                        Marshal.ReleaseComObject(attachment);
                    }
                }
            }

            if (linkCount > 0)
            {
                string msg = string.Empty;
                // The default message is the AttachMessage resource filled with the link count, in
                // the add-in's UI culture or in English; a custom message is HTML-encoded inside
                // pre so its line breaks stay visible.
                if (setting.IsDefaultDownloadMessage)
                {
                    System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(TextResource));
                    System.Globalization.CultureInfo ci = AddinModule.CurrentInstance.GetUICulture();
                    if (setting.IsUseEnglish)
                    {
                        ci = new System.Globalization.CultureInfo("en");
                    }

                    msg = String.Format(rm.GetString("AttachMessage", ci), linkCount);
                }
                else
                {
                    msg = String.Format("<pre>{0}</pre>", HttpUtility.HtmlEncode(setting.DownloadMessage));
                }

                if (o is MailItem) // send
                {
                    MailItem item = (MailItem)o;
                    string context = String.Format("<div>{0}</div>{1}", msg,
                                                    DriveShare.GetTable(DriveShare.GetTableHead(), linkInfo) );

                    int index = -1;
                    Match match;
                    // Positions are searched in a lower-cased copy and applied to the original
                    // body; an index of -1 or 0 means nothing is inserted.
                    string lowerHtmlBody = item.HTMLBody.ToLower();
                    // Location 0 inserts before the first separator-pattern match, else before the
                    // signature mark, else before the closing body tag. Location 1 inserts after
                    // "<body" and everything up to the next '<'. Location 2 inserts before the
                    // closing body tag.
                    if (setting.LinkLocationIndex == 0)
                    {
                        Regex ssBeforeRegex = new Regex("<div>\\s*<div\\s*style=\\w*'border:none;");
                        match = ssBeforeRegex.Match(lowerHtmlBody);
                        if (match.Success)
                        {
                            index = match.Index;
                        }
                        else
                        {
                            // The signature mark is searched in the original body with its case as
                            // written.
                            index = item.HTMLBody.IndexOf(AddinModule.BEFORE_SIGNATURE_MARK);
                        }

                        if (index < 0)
                        {
                            index = lowerHtmlBody.IndexOf("</body");
                        }
                    }
                    else if (setting.LinkLocationIndex == 1)
                    {
                        Regex bodyRegex = new Regex("<body[^<]+");
                        match = bodyRegex.Match(lowerHtmlBody);
                        if (match.Success)
                        {
                            index = match.Index + match.Length;
                        }
                    }
                    else if (setting.LinkLocationIndex == 2)
                    {
                        index = lowerHtmlBody.IndexOf("</body");
                    }

                    if (index > 0)
                    {
                        item.HTMLBody = item.HTMLBody.Insert(index, context);
                    }
                }

                // The dialog result is not checked; the send continues either way.
                if (setting.IsNotifyConfirm)
                {
                    SendDialog sendDialog = new SendDialog(subject);
                    AddinModule.CurrentInstance.SetWindowStartPosition(sendDialog);
                    sendDialog.ShowDialog();
                }

                // Only after Yes in the password dialog: a new HTML mail goes to the same To, CC
                // and BCC lines, with the subject followed by "(2)", and is sent at once.
                if (isNeedNotify)
                {
                    MailItem item = o as MailItem;

                    SendPasswordDialog sendDialog = new SendPasswordDialog(subject);
                    AddinModule.CurrentInstance.SetWindowStartPosition(sendDialog);
                    if (sendDialog.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                    {
                        Microsoft.Office.Interop.Outlook._MailItem newItem = (Microsoft.Office.Interop.Outlook._MailItem)AddinModule.CurrentInstance.OutlookApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
                        newItem.BodyFormat = Microsoft.Office.Interop.Outlook.OlBodyFormat.olFormatHTML;
                        // The password goes to every recipient of the mail; single quotes are
                        // removed from display names in the recipient lines.
                        newItem.To = item.To?.Replace("'", "");
                        newItem.CC = item.CC?.Replace("'", "");
                        newItem.BCC = item.BCC?.Replace("'", "");
                        newItem.Subject = String.Format("{0}({1})", item.Subject, 2);

                        // index2 is the end of the first "<body" match in the new mail's default
                        // body, so the table lands right after its opening tag.
                        Regex bodyRegex2 = new Regex("<body[^<]+");
                        Match match2 = bodyRegex2.Match(newItem.HTMLBody.ToLower());
                        int index2 = match2.Index + match2.Length;
                        String context = String.Format("<div>{0}</div>{1}", msg,
                                            DriveShare.GetTable(DriveShare.GetTableHead(), linkInfoReceiver));
                        newItem.HTMLBody = newItem.HTMLBody.Insert(index2, context);
                        newItem.Send();
                    }
                }
            } 

        }
        catch (System.Exception err)
        {
            // The error is traced with its stack trace and swallowed; e.Cancel keeps whatever
            // value it already had.
            System.Diagnostics.Trace.WriteLine(err.Message + System.Environment.NewLine + err.StackTrace);
        }
        finally
        {
            if (inspector != null)
            {
                Marshal.ReleaseComObject(inspector);
            }
            if (attachments != null)
            {
                Marshal.ReleaseComObject(attachments);
            }
        }
        
    }

    public override void ProcessWrite(ADXCancelEventArgs e)
    {
    }

    public override void ProcessBeforeDelete(object item, ADXCancelEventArgs e)
    {
    }

    public override void ProcessAttachmentRemove(object attachment)
    {
    }

    public override void ProcessBeforeAttachmentAdd(object attachment, ADXCancelEventArgs e)
    {
    }

    public override void ProcessBeforeAttachmentPreview(object attachment, ADXCancelEventArgs e)
    {
    }

    public override void ProcessBeforeAttachmentRead(object attachment, ADXCancelEventArgs e)
    {
    }

    public override void ProcessBeforeAttachmentWriteToTempFile(object attachment, ADXCancelEventArgs e)
    {
    }

    public override void ProcessUnload()
    {
    }

    public override void ProcessBeforeAutoSave(ADXCancelEventArgs e)
    {
    }

    public override void ProcessBeforeRead()
    {
    }

    public override void ProcessAfterWrite()
    {
    }
  }
}
