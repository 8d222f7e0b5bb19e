using System;
using System.Configuration;

namespace norvetor.BingPaper.Configuration
{
    /// <summary>
    /// Archive settings: whether the image is saved, and the folder and file name it is saved
    /// under. All three attributes are required; the path and name may hold tokens.
    /// </summary>
    public class BingPaperArchiveConfigElement : ConfigurationElement
    {
        [ConfigurationProperty("archiveImage", IsRequired = true)]
        public bool ArchiveImage
        {
            get
            {
                return (bool)this["archiveImage"];
            }
            set
            {
                this["archiveImage"] = value;
            }
        }

        [ConfigurationProperty("filePath", IsRequired = true)]
        public String FilePath
        {
            get
            {
                return (String)this["filePath"];
            }
            set
            {
                this["filePath"] = value;
            }
        }

        [ConfigurationProperty("fileName", IsRequired = true)]
        public String FileName
        {
            get
            {
                return (String)this["fileName"];
            }
            set
            {
                this["fileName"] = value;
            }
        }
    }
}
