/*
 * Declares the add-in's typed user settings. Each property reads and writes the
 * ApplicationSettingsBase indexer under its own name. Its DefaultSettingValue applies whenever the
 * provider returns no saved value for that name. The SettingsProvider attribute routes loading and
 * saving through UserConfigSettingsProvider.
 */
namespace Lanverio.OfficeAddin.Properties {
    /// <summary>
    /// The add-in's user settings. AddinModule.ReadFromSharedConfig and SaveToSharedConfig share
    /// them between Word, Excel and PowerPoint.
    /// </summary>
    [global::System.Configuration.SettingsProvider(typeof(UserConfigSettingsProvider))]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// The base class loads values on first access. Synchronized wraps the single instance so
        /// that reads and writes from different threads are serialized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// SettingForm writes into this instance before calling SaveToSharedConfig.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// User scope makes the value writable and saved per user. The empty default gives ""
        /// rather than null when nothing is stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Username {
            // The indexer key must equal the property name, because the base class builds its
            // property list from these declarations. A mismatched key throws at run time.
            get { return ((string)(this["Username"])); }
            set { this["Username"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Password {
            get { return ((string)(this["Password"])); }
            set { this["Password"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ServerAddress {
            get { return ((string)(this["ServerAddress"])); }
            set { this["ServerAddress"] = value; }
        }
        
        /// <summary>
        /// "https" matches the first item in SettingForm's protocol list.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https")]
        public string Protocol {
            get { return ((string)(this["Protocol"])); }
            set { this["Protocol"] = value; }
        }
        
        /// <summary>
        /// The string "False" is converted to bool by the settings serializer when no saved value
        /// exists.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsUseProxy {
            get { return ((bool)(this["IsUseProxy"])); }
            set { this["IsUseProxy"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProxyAddress {
            get { return ((string)(this["ProxyAddress"])); }
            set { this["ProxyAddress"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8080")]
        public int ProxyPort {
            // The unboxing cast needs the stored value to deserialize as int. SettingForm writes
            // this property only when the port text parses.
            get { return ((int)(this["ProxyPort"])); }
            set { this["ProxyPort"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsAuthProxy {
            get { return ((bool)(this["IsAuthProxy"])); }
            set { this["IsAuthProxy"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProxyAuthUsername {
            get { return ((string)(this["ProxyAuthUsername"])); }
            set { this["ProxyAuthUsername"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProxyAuthPassword {
            get { return ((string)(this["ProxyAuthPassword"])); }
            set { this["ProxyAuthPassword"] = value; }
        }
        
        /// <summary>
        /// Defaults to on, so the welcome form keeps showing until the user clears the box in
        /// SettingForm.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsWelcome {
            get { return ((bool)(this["IsWelcome"])); }
            set { this["IsWelcome"] = value; }
        }
    }
}
