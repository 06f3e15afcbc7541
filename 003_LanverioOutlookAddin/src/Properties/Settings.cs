/*
 * Holds the add-in's per-user options as typed properties over ApplicationSettingsBase, with one
 * shared instance reached through Default. Each property reads and writes the base indexer under
 * its own name, and each default text is converted to the property's type when no stored value
 * exists. The account, server and proxy values line up with the arguments that Drive, Drive2 and
 * HBHttpAPI.SetProxy and SetProxyAuth take. The remaining values set how attachments become share
 * links and how those links and their message appear.
 */
using System.Configuration;

namespace Lanverio.OutlookAddin.Properties
{
    /// <summary>
    /// The add-in's user settings, kept per user by ApplicationSettingsBase. Sizes are in megabytes,
    /// expiry in days; LinkLocationIndex 0 puts the link table before the quoted text or signature,
    /// 1 at the top of the body, 2 at its end.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Created once when the type is first used; Synchronized marks the instance so that reads
        /// and writes through it are locked, letting UI and background threads share it.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Every caller gets this same instance, so a value set in one place is seen everywhere at
        /// once. It reaches the user's config file only when Save is called.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Every indexer key must match its property's name exactly, because
        /// ApplicationSettingsBase finds the setting by that name. A mismatch throws at the first
        /// read.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Username { get { return (string)this["Username"]; } set { this["Username"] = value; } }

        /// <summary>
        /// An empty default means no account until the user enters one; the value is kept as given.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Password { get { return (string)this["Password"]; } set { this["Password"] = value; } }

        /// <summary>
        /// Drive.GetServerUrl reads this "host[:port]" text together with Protocol, for example
        /// "cloud:8080" and "https".
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string ServerAddress { get { return (string)this["ServerAddress"]; } set { this["ServerAddress"] = value; } }

        /// <summary>
        /// Must be a scheme name that UriBuilder accepts, because it is passed to UriBuilder as the
        /// scheme.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("https")]
        public string Protocol { get { return (string)this["Protocol"]; } set { this["Protocol"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsUseProxy { get { return (bool)this["IsUseProxy"]; } set { this["IsUseProxy"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ProxyAddress { get { return (string)this["ProxyAddress"]; } set { this["ProxyAddress"] = value; } }

        /// <summary>
        /// The default text "8080" is converted to an int. The cast is an unboxing cast, so a
        /// stored value of another type would throw InvalidCastException.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("8080")]
        public int ProxyPort { get { return (int)this["ProxyPort"]; } set { this["ProxyPort"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsAuthProxy { get { return (bool)this["IsAuthProxy"]; } set { this["IsAuthProxy"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ProxyAuthUsername { get { return (string)this["ProxyAuthUsername"]; } set { this["ProxyAuthUsername"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ProxyAuthPassword { get { return (string)this["ProxyAuthPassword"]; } set { this["ProxyAuthPassword"] = value; } }

        /// <summary>
        /// With the default of 10, this compares against sizes in megabytes.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("10")]
        public int AttachmentThreshold { get { return (int)this["AttachmentThreshold"]; } set { this["AttachmentThreshold"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsAlwaysAttach { get { return (bool)this["IsAlwaysAttach"]; } set { this["IsAlwaysAttach"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool IsAskBeforeAttach { get { return (bool)this["IsAskBeforeAttach"]; } set { this["IsAskBeforeAttach"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsDownloadPassword { get { return (bool)this["IsDownloadPassword"]; } set { this["IsDownloadPassword"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool IsSendPassword { get { return (bool)this["IsSendPassword"]; } set { this["IsSendPassword"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DefaultLinkPassword { get { return (string)this["DefaultLinkPassword"]; } set { this["DefaultLinkPassword"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool IsUnlimitExpiration { get { return (bool)this["IsUnlimitExpiration"]; } set { this["IsUnlimitExpiration"] = value; } }

        /// <summary>
        /// A stored count of days, 7 by default, paired with IsUnlimitExpiration.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("7")]
        public int MaxExpirationDay { get { return (int)this["MaxExpirationDay"]; } set { this["MaxExpirationDay"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool IsUnlimitDownload { get { return (bool)this["IsUnlimitDownload"]; } set { this["IsUnlimitDownload"] = value; } }

        /// <summary>
        /// A stored count, 10 by default, paired with IsUnlimitDownload.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("10")]
        public int MaxDownloadNumber { get { return (int)this["MaxDownloadNumber"]; } set { this["MaxDownloadNumber"] = value; } }

        /// <summary>
        /// Only 0, 1 and 2 have a meaning. The property itself does not check the range.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int LinkLocationIndex { get { return (int)this["LinkLocationIndex"]; } set { this["LinkLocationIndex"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool IsDefaultDownloadMessage { get { return (bool)this["IsDefaultDownloadMessage"]; } set { this["IsDefaultDownloadMessage"] = value; } }

        /// <summary>
        /// Empty by default and paired with IsDefaultDownloadMessage.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string DownloadMessage { get { return (string)this["DownloadMessage"]; } set { this["DownloadMessage"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsUseEnglish { get { return (bool)this["IsUseEnglish"]; } set { this["IsUseEnglish"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool IsNotifyConfirm { get { return (bool)this["IsNotifyConfirm"]; } set { this["IsNotifyConfirm"] = value; } }

        /// <summary>
        /// Starts as True for a new user profile because no stored value exists yet.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool IsWelcome { get { return (bool)this["IsWelcome"]; } set { this["IsWelcome"] = value; } }
    }
}
