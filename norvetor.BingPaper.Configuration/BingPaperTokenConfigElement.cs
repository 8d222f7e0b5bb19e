/*
 * Describes one token entry: a name inherited from the library's named element, plus a token
 * string, an enabled flag and a replacer string.
 */
using System;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace norvetor.BingPaper.Configuration
{
    public class BingPaperTokenConfigElement : NamedConfigurationElement
    {
        /// <summary>
        /// The property is named Trigger but maps to the token attribute, so configuration files
        /// must use token.
        /// </summary>
        [ConfigurationProperty("token")]
        public string Trigger
        {
            get
            {
                return (string)base["token"];
            }
            set
            {
                base["token"] = value;
            }
        }

        /// <summary>
        /// No default is declared, so a missing attribute reads as false, the default for a Boolean
        /// property.
        /// </summary>
        [ConfigurationProperty("enabled")]
        public Boolean Enabled
        {
            get
            {
                return (Boolean)base["enabled"];
            }
            set
            {
                base["enabled"] = value;
            }
        }

        [ConfigurationProperty("replacer")]
        public string Replacer
        {
            get
            {
                return (string)base["replacer"];
            }
            set
            {
                base["replacer"] = value;
            }
        }
    }
}
