using System;

namespace norvetor.BingPaper.Utils
{
    /// <summary>
    /// Provides a container for data specific to a message link from Bing
    /// </summary>
    public class Message
    {
        private string title;
        private Uri link;
        private string text;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Built from msglink, which must be an absolute URI.
        /// </summary>
        public Uri Link
        {
            get { return link; }
            set { link = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

    }
}
