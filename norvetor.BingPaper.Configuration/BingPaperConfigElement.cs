/*
 * Groups the main settings into one element: three nested child elements for wallpaper,
 * auto-refresh and archive options, two string attributes for the base address and default
 * country, and a named collection of token entries. Each property reads and writes the base
 * indexer under the name given in its ConfigurationProperty attribute, so the two names must stay
 * identical or the lookup fails. The configuration system builds the nested elements from the
 * declared property types, so their own required attributes are checked when those children are
 * loaded.
 */
using System;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace norvetor.BingPaper.Configuration
{
    public class BingPaperConfigElement : ConfigurationElement
    {
        [ConfigurationProperty("wallPaper")]
        public BingPaperWallPaperConfigElement WallPaper
        {
            get
            {
                return (BingPaperWallPaperConfigElement)base["wallPaper"];
            }
            set
            {
                base["wallPaper"] = value;
            }
        }

        [ConfigurationProperty("autoRefresh")]
        public BingPaperAutoRefreshConfigElement AutoRefresh
        {
            get
            {
                return (BingPaperAutoRefreshConfigElement)base["autoRefresh"];
            }
            set
            {
                base["autoRefresh"] = value;
            }
        }

        [ConfigurationProperty("archive")]
        public BingPaperArchiveConfigElement Archive
        {
            get
            {
                return (BingPaperArchiveConfigElement)base["archive"];
            }
            set
            {
                base["archive"] = value;
            }
        }

        /// <summary>
        /// When the attribute is absent, the declared default address is returned; callers get a
        /// value even if the file omits it.
        /// </summary>
        [ConfigurationProperty("baseURL", DefaultValue = "http://www.bing.com", IsRequired = false)]
        public String BaseURL
        {
            get
            {
                return (String)base["baseURL"];
            }
            set
            {
                base["baseURL"] = value;
            }
        }

        /// <summary>
        /// The code of the country whose image is shown first, such as "us".
        /// </summary>
        [ConfigurationProperty("defaultCountry", IsRequired = false)]
        public String DefaultCountry
        {
            get
            {
                return (String)base["defaultCountry"];
            }
            set
            {
                base["defaultCountry"] = value;
            }
        }

        /// <summary>
        /// BasicMap means entries are listed directly as child elements, without remove or clear
        /// directives, and the library's NamedElementCollection keys each entry by its inherited
        /// name.
        /// </summary>
        [ConfigurationProperty("tokens")]
        [ConfigurationCollection(typeof(BingPaperTokenConfigElement), CollectionType = ConfigurationElementCollectionType.BasicMap)]
        public NamedElementCollection<BingPaperTokenConfigElement> Tokens
        {
            get
            {
                return (NamedElementCollection<BingPaperTokenConfigElement>)base["tokens"];
            }
            set
            {
                base["tokens"] = value;
            }
        }
    }
}
