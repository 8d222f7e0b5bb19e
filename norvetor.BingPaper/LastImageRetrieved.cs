/*
 * Holds the record kept in the XML tracker file: the last image name, a status message and when it
 * was retrieved.
 */
using System;

namespace norvetor.BingPaper
{
    public class LastImageRetrieved
    {
        public DateTime Retrieval
        {
            get ;
            set;
        }

        public string ImageName
        {
            get;
            set;
        }

        public string LastStatus
        {
            get;
            set;
        }
    }
}
