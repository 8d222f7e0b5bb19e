using System;

namespace norvetor.BingPaper.Utils
{
    /// <summary>
    /// Container class that holds parameter info for the GetBingImageCall.
    /// </summary>
    public class BingImageParams
    {
        private Uri uri;
        private string countryCode;
        private string path;
        private string fileName;
        private int dayIndex;


        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // Only the Uri is required. CountryCode, Path and File may stay null; GetCurrentImage
            // substitutes temp locations for an empty Path or File.
            bool retValue = true;
            if (null == uri)
                throw new ApplicationException("The Uri parameter is required to perform the GetBingImage call.");
            return retValue;
        }

        public Uri Uri
        {
            get { return uri; }
            set { uri = value; }
        }

        public string CountryCode
        {
            get { return countryCode; }
            set { countryCode = value; }
        }

        /// <summary>
        /// The number of days before today whose image is fetched (0 is today).
        /// </summary>
        public int DayIndex
        {
            get { return dayIndex; }
            set { dayIndex = value; }
        }

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        /// <summary>
        /// Holds a file name that may contain replacement tokens. It is resolved through
        /// TokenManager.Parse before use.
        /// </summary>
        public string File
        {
            get { return fileName; }
            set { fileName = value; }
        }
    }
}
