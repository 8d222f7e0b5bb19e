/*
 * Maps the wallpaper options: a required flag saying whether the wallpaper is set and a required
 * style string, each read and written through the element indexer under its attribute name.
 */
using System;
using System.Configuration;

namespace norvetor.BingPaper.Configuration
{
    public class BingPaperWallPaperConfigElement : ConfigurationElement
    {
        [ConfigurationProperty("setWallPaper", IsRequired = true)]
        public bool SetWallPaper
        {
            get
            {
                return (bool)this["setWallPaper"];
            }
            set
            {
                this["setWallPaper"] = value;
            }
        }

        /// <summary>
        /// No validator or default is declared, so any text is accepted here and its meaning is
        /// left to the code that reads it.
        /// </summary>
        [ConfigurationProperty("wallPaperStyle", IsRequired = true)]
        public String WallPaperStyle
        {
            get
            {
                return (String)this["wallPaperStyle"];
            }
            set
            {
                this["wallPaperStyle"] = value;
            }
        }
    }
}
