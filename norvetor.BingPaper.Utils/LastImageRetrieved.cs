using System;
using System.Xml.Serialization;

namespace norvetor.BingPaper.Utils
{
    /// <summary>
    /// Container class that records information about the last image retrieved from Bing
    /// and provides a way to serialize that info to a file.
    /// </summary>
    public class LastImageRetrieved
    {
        private DateTime retrieval;
        private DateTime lastCheck;
        /// <summary>
        /// Holds the raw relative url from the feed. It is scrubbed only when compared.
        /// </summary>
        private string imageName;
        private string status;

        /// <summary>
        /// These are the fields saved to the tracker XML file. The public property names act as the
        /// element names, so renaming them breaks reading existing files.
        /// </summary>
        public DateTime Retrieval
        {
            get { return retrieval; }
            set { retrieval = value; }
        }

        public DateTime LastCheck
        {
            get { return lastCheck; }
            set { lastCheck = value; }
        }

        public string ImageName
        {
            get { return imageName; }
            set { imageName = value; }
        }

        public string LastStatus
        {
            get { return status; }
            set { status = value; }
        }

    }
}
