/*
 * Holds one attachment with the link options chosen for it, seeded from the saved settings at
 * construction. It gets a new 8-character password when link passwords are on, plus the
 * send-password flag, expiry days and download limit; each is null when set to unlimited.
 * DriveShare's per-attachment CreateShareLink reads these fields.
 */
using Lanverio.LibCommon;
using Lanverio.OutlookAddin.Properties;
using System;

namespace Lanverio.OutlookAddin
{
    public class MetaAttachment
    {
        public String Password;
        public bool IsSendPassword;
        public int? MaxExpirationDay;
        public int? MaxDownloadNumber;
        public object Attachment;


        public MetaAttachment(object attachment)
        {
            Attachment = attachment;

            Settings setting = Settings.Default;
            if (setting.IsDownloadPassword)
            {
                this.Password = Util.GetRandomPasswordString(8);
            }
            else
            {
                this.Password = null;
            }

            this.IsSendPassword = setting.IsSendPassword;

            if (!setting.IsUnlimitExpiration)
            {
                this.MaxExpirationDay = setting.MaxExpirationDay;
            }
            else
            {
                this.MaxExpirationDay = null;
            }

            if (!setting.IsUnlimitDownload)
            {
                this.MaxDownloadNumber = setting.MaxDownloadNumber;
            }
            else
            {
                this.MaxDownloadNumber = null;
            }
        }

    }
}
