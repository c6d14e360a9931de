using System.Xml;

namespace NorneLin.Integrations.Framework.Settings
{
    /// <summary>
    /// Generic interface for designating custom configuration types.
    /// </summary>
    public interface ICustomXmlSetting : ICustomSetting
    {
        /// <summary>
        /// Load the configuration data for this instance.
        /// </summary>
        /// <param name="node">The node that should be injected.</param>
        void LoadXml(XmlNode node);

        /// <summary>
        /// method to persist the config data to the xml
        /// </summary>
        /// <param name="parentNode">root node of the document that the data should be injected into.</param>
        void SaveXml(XmlNode parentNode);
    }
}
