using System.Collections.Specialized;
using System.Configuration;
using System.Xml;

namespace Lanverio.OfficeAddin.Properties
{
    /// <summary>
    /// Keeps the settings in the file that ConfigurationManager.OpenExeConfiguration names for
    /// PerUserRoamingAndLocal, the one that ReadFromSharedConfig and SaveToSharedConfig copy (the
    /// provider that Mono gives ApplicationSettingsBase keeps them in another file).
    /// </summary>
    internal sealed class UserConfigSettingsProvider : SettingsProvider, IApplicationSettingsProvider
    {
        public override string ApplicationName { get; set; }

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name ?? GetType().Name, config);
        }

        private static Configuration Open()
        {
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection properties)
        {
            var section = Open().GetSection("userSettings/" + context["GroupName"]) as ClientSettingsSection;
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in properties)
            {
                var value = new SettingsPropertyValue(property);
                var element = section == null ? null : section.Settings.Get(property.Name);
                if (element != null)
                {
                    value.SerializedValue = element.Value.ValueXml.InnerText;
                }
                values.Add(value);
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection values)
        {
            var config = Open();
            string name = (string)context["GroupName"];
            var section = config.GetSection("userSettings/" + name) as ClientSettingsSection;
            if (section == null)
            {
                var group = config.GetSectionGroup("userSettings");
                if (group == null)
                {
                    group = new UserSettingsGroup();
                    config.SectionGroups.Add("userSettings", group);
                }
                section = new ClientSettingsSection();
                section.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
                group.Sections.Add(name, section);
            }
            foreach (SettingsPropertyValue value in values)
            {
                // Only changed values are written, as on Windows: Mono's Reset saves every value,
                // and one never read would be written as empty instead of keeping its default.
                if (!value.IsDirty)
                {
                    continue;
                }
                var element = section.Settings.Get(value.Name);
                if (element == null)
                {
                    element = new SettingElement(value.Name, SettingsSerializeAs.String);
                    section.Settings.Add(element);
                }
                var xml = new XmlDocument().CreateElement("value");
                xml.InnerText = (string)value.SerializedValue;
                // Written as <value /> when empty, which reads back as "" (not as the indentation).
                xml.IsEmpty = xml.InnerText.Length == 0;
                element.Value.ValueXml = xml;
            }
            section.SectionInformation.ForceSave = true;
            config.Save(ConfigurationSaveMode.Modified);
        }

        /// <summary>
        /// Drops the saved values, so that the defaults apply.
        /// </summary>
        public void Reset(SettingsContext context)
        {
            var config = Open();
            var group = config.GetSectionGroup("userSettings");
            if (group != null && group.Sections.Get((string)context["GroupName"]) != null)
            {
                group.Sections.Remove((string)context["GroupName"]);
                // Mono writes a removed section out only in a full save.
                config.Save(ConfigurationSaveMode.Full);
            }
        }

        public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty property)
        {
            return new SettingsPropertyValue(property);
        }

        public void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
        {
        }
    }
}
