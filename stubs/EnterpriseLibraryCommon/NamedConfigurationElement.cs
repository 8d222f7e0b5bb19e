// Stand-in for Enterprise Library's NamedConfigurationElement: only what the bingPaper
// configuration section uses. EnterpriseLibrary.Common is not served here.
using System.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    /// <summary>
    /// A configuration element identified by its required "name" attribute.
    /// </summary>
    public class NamedConfigurationElement : ConfigurationElement
    {
        /// <summary>
        /// Gets or sets the name, which is the element's key in a <see cref="NamedElementCollection{T}"/>.
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }
    }
}
