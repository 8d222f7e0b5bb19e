/*
 * Holds one hotspot from the Bing image feed; BingUtils.GetHotspots fills it from a hotspot node's
 * desc, link, query, LocX and LocY children.
 */
using System;

namespace norvetor.BingPaper.Utils
{
    /// <summary>
    /// Provides a container for a HotSpot returned from a call to Bing.HPImageArchive.aspx
    /// </summary>
    public class HotSpot
    {
        private string description;
        private Uri link;
        private string query;
        private int locationX;
        private int locationY;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public Uri Link
        {
            get { return link; }
            set { link = value; }
        }

        public string Query
        {
            get { return query; }
            set { query = value; }
        }

        /// <summary>
        /// GetHotspots sets this from the LocX text and stores 0 when that text is not an integer,
        /// so "12a" gives 0, as does a real 0.
        /// </summary>
        public int LocationX
        {
            get { return locationX; }
            set { locationX = value; }
        }

        public int LocationY
        {
            get { return locationY; }
            set { locationY = value; }
        }

    }
}
