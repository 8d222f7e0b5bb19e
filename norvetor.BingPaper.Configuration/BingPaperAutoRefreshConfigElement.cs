/*
 * Maps the auto-refresh settings: a required on/off flag and a required refresh interval, each
 * read and written through the ConfigurationElement indexer under its attribute name.
 */
using System;
using System.Configuration;

namespace norvetor.BingPaper.Configuration
{
    public class BingPaperAutoRefreshConfigElement : ConfigurationElement
    {
        [ConfigurationProperty("enabled", DefaultValue = true, IsRequired = true)]
        public bool Enabled
        {
            get
            {
                return (bool)this["enabled"];
            }
            set
            {
                this["enabled"] = value;
            }
        }

        /// <summary>
        /// No default is declared, so the attribute text is converted to a TimeSpan when loaded,
        /// for example "00:30:00" for thirty minutes.
        /// </summary>
        [ConfigurationProperty("refreshInterval", IsRequired = true)]
        public TimeSpan RefreshInterval
        {
            get
            {
                return (TimeSpan)this["refreshInterval"];
            }
            set
            {
                this["refreshInterval"] = value;
            }
        }
    }
}
