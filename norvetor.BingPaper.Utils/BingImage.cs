using System;
using System.Collections.Generic;
using System.Drawing;

namespace norvetor.BingPaper.Utils
{
    /// <summary>
    /// Container class that holds the results of a GetBingImage call.
    /// </summary>
    public class BingImage : LastImageRetrieved, IDisposable
    {
        /// <summary>
        /// HotSpots and Messsages start as empty lists, so a BingImage that was never filled from a
        /// feed still enumerates as empty rather than null.
        /// </summary>
        private List<HotSpot> hotSpots = new List<HotSpot>();
        private List<Message> messages = new List<Message>();
        private string copyright;
        private string imageFileLocation;
        private Image currentImage;
        private Uri imageURL;

        /// <summary>
        /// Gets or sets the copyright.
        /// </summary>
        /// <value>The copyright.</value>
        public string Copyright
        {
            get { return copyright; }
            set { copyright = value; }
        }

        /// <summary>
        /// Gets or sets the hot spots.
        /// </summary>
        /// <value>The hot spots.</value>
        public List<HotSpot> HotSpots
        {
            get { return hotSpots; }
            set { hotSpots = value; }
        }

        /// <summary>
        /// Gets or sets the messsages.
        /// </summary>
        /// <value>The messsages.</value>
        public List<Message> Messsages
        {
            get { return messages; }
            set { messages = value; }
        }

        /// <summary>
        /// Gets or sets the full path of the saved image; empty when the image went only to a
        /// temporary file.
        /// </summary>
        /// <value>The image file location.</value>
        public string ImageFileName
        {
            get { return imageFileLocation; }
            set { imageFileLocation = value; }
        }

        /// <summary>
        /// Gets or sets the current image.
        /// </summary>
        /// <value>The current image.</value>
        public Image CurrentImage
        {
            get { return currentImage; }
            set { currentImage = value; }
        }

        /// <summary>
        /// Gets or sets the image URL.
        /// </summary>
        /// <value>The image URL.</value>
        public Uri ImageURL
        {
            get { return imageURL; }
            set { imageURL = value; }
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes only the held image. The image stays null until GetBingImage fills it, and
        /// disposing an unfilled BingImage does nothing.
        /// </summary>
        public void Dispose()
        {
            if (CurrentImage != null)
                CurrentImage.Dispose();
        }

        #endregion
    }
}
