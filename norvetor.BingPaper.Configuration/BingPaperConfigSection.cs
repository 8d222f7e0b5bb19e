/*
 * Defines the root section registered as bingPaper and the entry point that loads it. GetInstance
 * asks ConfigurationManager for the section by name and throws when it cannot be obtained as this
 * type, so callers get either a non-null section or an exception.
 */
using System;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace norvetor.BingPaper.Configuration
{
    public class BingPaperConfigSection : ConfigurationSection
    {
        public static readonly String SectionName = "bingPaper";

        public static BingPaperConfigSection GetInstance()
        {
            // The as cast turns a section registered under this name with a different handler type
            // into null, which then raises the same missing-section error.
            BingPaperConfigSection section = 
                ConfigurationManager.GetSection(BingPaperConfigSection.SectionName) 
                    as BingPaperConfigSection;

            if (section == null)
                throw new Exception(string.Format("Missing config section: {0}",
                    BingPaperConfigSection.SectionName));

            return section;
        }

        /// <summary>
        /// All settings live inside one nested settings element rather than as attributes of the
        /// section itself.
        /// </summary>
        [ConfigurationProperty("settings")]
        public BingPaperConfigElement Settings
        {
            get
            {
                return (BingPaperConfigElement)base["settings"];
            }
            set
            {
                base["settings"] = value;
            }
        }
    }
}
