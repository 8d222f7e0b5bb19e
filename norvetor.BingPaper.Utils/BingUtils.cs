using norvetor.BingPaper.Utils.ReplacementTokens;
using norvetor.Shared.Text.ReplacementTokens;
using norvetor.Shared.Web;
using norvetor.Shared.XML;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Xml;
using System.Security.Principal;

namespace norvetor.BingPaper.Utils
{
    /// <summary>
    /// Provides utility methods for downloading and setting the Bing image.
    /// </summary>
    public static class BingUtils
    {
        private const string TrackerFileName = "BingDLStatus.xml";
        private const string baseURL = "http://www.bing.com";
        /// <summary>
        /// Both feed URLs request a single entry (n=1); the default one is today's (idx=0), the
        /// other takes the country code ({0}) and the number of days back (idx={1}).
        /// </summary>
        private const string defaultRssURL = "http://www.bing.com/HPImageArchive.aspx?format=xml&idx=0&n=1&cc=en-us";
        private const string RssURLWithCountryCodeParm = "http://www.bing.com/HPImageArchive.aspx?format=xml&idx={1}&n=1&cc={0}";

        private static string bingImageName;
        private static string currentCountryCode;
        private static CountryCodes countryCodes;

        /// <summary>
        /// Initializes the <see cref="BingUtils"/> class.
        /// </summary>
        static BingUtils()
        {
            bingImageName = string.Empty;
            currentCountryCode = string.Empty;
            countryCodes = new CountryCodes();
         
            // LoadTokens already calls AddCustomTokens, so the second call finds both keys present
            // and adds nothing. The calls are harmless but repeat work.
            LoadTokens();
            AddCustomTokens();
        }

        /// <summary>
        /// Adds the custom tokens.
        /// </summary>
        private static void AddCustomTokens()
        {
            // Building the image-name token makes a live request to the feed. Because of that, the
            // first touch of BingUtils needs network access, and a failure there surfaces as a
            // TypeInitializationException.
            BingImageNameReplacementToken bingToken = new BingImageNameReplacementToken(ScrubBingString(GetBingImageName()));
            CountryCodeReplacementToken countryToken = new CountryCodeReplacementToken();
            
            // The ContainsKey guards let AddCustomTokens run repeatedly without duplicate-key
            // errors. An existing entry keeps its old image name and is not refreshed.
            if (!TokenManager.Tokens.ContainsKey(bingToken.Token))
                TokenManager.Tokens.Add(bingToken.Token, bingToken);
            if (!TokenManager.Tokens.ContainsKey(countryToken.Token))
                TokenManager.Tokens.Add(countryToken.Token, countryToken);

        }

        /// <summary>
        /// Loads the tokens.
        /// </summary>
        public static void LoadTokens()
        {
            TokenManager.LoadTokens();
            AddCustomTokens();
        }

        /// <summary>
        /// Gets the current country code used for the Bing URL (e.g. us, au, de etc...)
        /// </summary>
        /// <value>The country code of the Bing image.</value>
        public static string CurrentCountryCode
        {
            get
            {
                // An empty or null code falls back to the value stored under the default key,
                // "us". The fallback is written back into the field, so later reads return it
                // directly.
                if (string.IsNullOrEmpty(currentCountryCode))
                    currentCountryCode = countryCodes[CountryCodes.DefaultCountryCodeKey];
                return currentCountryCode;    
            }
            set
            {
                currentCountryCode = value;
            }
        }

        /// <summary>
        /// Gets the key in <see cref="CountryCodes"/> whose value is the current country code, or
        /// null when no key has that value.
        /// </summary>
        /// <value>The name of the current country.</value>
        public static string CurrentCountryCodeKey
        {
            get
            {
                foreach (KeyValuePair<string, string> country in countryCodes)
                {
                    if (country.Value == CurrentCountryCode)
                        return country.Key;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the country codes supported by Bing.com
        /// </summary>
        /// <value>The country codes.</value>
        public static CountryCodes CountryCodes
        {
            get { return countryCodes; }
            set { countryCodes = value; }
        }

        /// <summary>
        /// Gets the Bing image.
        /// </summary>
        /// <param name="bingImageParams">The parameters of the call.</param>
        public static BingImage GetBingImage(BingImageParams bingImageParams)
        {
            BingImage retValue =  new BingImage();
            // A null argument returns an empty BingImage with a null CurrentImage rather than
            // throwing.
            if (null != bingImageParams)
            {
                // Without a Uri the feed is asked for the day and country in the parameters.
                Uri uri = bingImageParams.Uri ?? new Uri(string.Format(RssURLWithCountryCodeParm, bingImageParams.CountryCode, bingImageParams.DayIndex));
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri.ToString());
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                Stream respStream = resp.GetResponseStream();

                XmlDocument doc = new XmlDocument();
                // Clearing the resolver stops the feed document from pulling in external DTDs or
                // entities.
                doc.XmlResolver = null;
                // Closing the response, even when the answer is no XML, frees its connection for
                // the next request.
                try
                {
                    doc.Load(respStream);
                }
                finally
                {
                    resp.Close();
                }

                XmlNode result = doc.SelectSingleNode("images/image");
                if (null == result)
                    throw new Exception("Unable to find Image node");

                XmlNode urlNode = result.SelectSingleNode("url");
                if (null == urlNode)
                    throw new Exception("Unable to find URL node");

                string scrubbedImageName = ScrubBingString(urlNode.InnerText);
                retValue.ImageName = scrubbedImageName;
                retValue.Copyright = result.SelectSingleNode("copyright").InnerText;
                retValue.ImageURL = new Uri(string.Format("{0}{1}", baseURL, urlNode.InnerText));
                
                string imageFileName;
                retValue.CurrentImage = GetCurrentImage(retValue.ImageURL, bingImageParams.Path, bingImageParams.File, out imageFileName);
                retValue.ImageFileName = imageFileName;
                
                retValue.HotSpots = GetHotspots(doc);
                retValue.Messsages = GetMessages(doc);
            }
            return retValue;
        }

        /// <summary>
        /// Gets the Bing image for the specified country code.
        /// </summary>
        /// <param name="countryCode">The country code.</param>
        public static BingImage GetBingImage(string countryCode)
        {
            // The code is inserted as given, so an empty code produces "cc=" with no country.
            Uri uri = new Uri(string.Format(RssURLWithCountryCodeParm, countryCode, 0));
            BingImageParams bingImageParams = new BingImageParams();
            bingImageParams.Uri = uri;
            bingImageParams.CountryCode = countryCode;
            return GetBingImage(bingImageParams);
        }

        /// <summary>
        /// Gets the Bing image of a day for the specified country code.
        /// </summary>
        /// <param name="countryCode">The country code.</param>
        /// <param name="dayIndex">The number of days before today (0 is today).</param>
        public static BingImage GetBingImage(string countryCode, int dayIndex)
        {
            BingImageParams bingImageParams = new BingImageParams();
            bingImageParams.CountryCode = countryCode;
            bingImageParams.DayIndex = dayIndex;
            return GetBingImage(bingImageParams);
        }
        
        /// <summary>
        /// Gets the current image.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="path">The path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="imageFileName">The full path of the saved image, empty when it went to a temporary file.</param>
        /// <returns></returns>
        private static Image GetCurrentImage(Uri uri, string path, string fileName, out string imageFileName)
        {
            bool useTemp = false;
 
            // A missing path or file name means the download goes to a temporary file. That file
            // is deleted once the image has been loaded into memory.
            if (string.IsNullOrEmpty(path))
            {
                path = Path.GetTempPath();
                useTemp = true;
            }
            if (string.IsNullOrEmpty(fileName))
            {
                // GetTempFileName returns a full path, and Path.Combine keeps the second argument
                // when it is rooted, so the temp directory taken from path is effectively ignored.
                fileName = Path.GetTempFileName();
                useTemp = true;
            }

            CreateFilePath(TokenManager.Parse(path));
            string destinationFilePath = System.IO.Path.Combine(TokenManager.Parse(path), TokenManager.Parse(fileName));

            Image currentImage = null;

            WebUtils.GetFile(uri, destinationFilePath);
            // WebClient opens the saved local file path as a file URI, reading the downloaded copy
            // back from disk.
            using (WebClient webClient = new WebClient())
            using (Stream imageStream = webClient.OpenRead(destinationFilePath))
            {
                // The image is read from a copy in memory, which it needs for as long as it lives.
                MemoryStream imageCopy = new MemoryStream();
                imageStream.CopyTo(imageCopy);
                currentImage = Image.FromStream(imageCopy);
                imageStream.Flush();
                imageStream.Close();
            }
            // The file is deleted only after the stream is closed; the returned Image keeps its
            // own copy.
            if (useTemp)
                File.Delete(destinationFilePath);
            imageFileName = useTemp ? string.Empty : destinationFilePath;

            return currentImage;
        }

        /// <summary>
        /// Gets the messages.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <returns></returns>
        private static List<Message> GetMessages(XmlDocument doc)
        {
            XmlNodeList list = doc.SelectNodes("images/image/messages/message");
            List<Message> messages = new List<Message>();
            
            if (null != list)
            {
                // Each message must have msgtext, msgtitle and an absolute msglink. A missing
                // child throws NullReferenceException, and a relative link throws
                // UriFormatException.
                for (int i = 0; i < list.Count; i++)
                {
                    Message message = new Message();
                    message.Text = list[i].SelectSingleNode("msgtext").InnerText;
                    message.Title = list[i].SelectSingleNode("msgtitle").InnerText;
                    message.Link = new Uri(list[i].SelectSingleNode("msglink").InnerText);
                    messages.Add(message);
                }
            }
            return messages;
        }

        /// <summary>
        /// Gets the hotspots.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <returns></returns>
        private static List<HotSpot> GetHotspots(XmlDocument doc)
        {
            XmlNodeList list = doc.SelectNodes("images/image/hotspots/hotspot");
            List<HotSpot> hotspots = new List<HotSpot>();
            if (null != list)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    HotSpot hotspot = new HotSpot();
                    // desc, link and query are required in every hotspot, and the link must be
                    // absolute.
                    hotspot.Description = list[i].SelectSingleNode("desc").InnerText;
                    hotspot.Link = new Uri(list[i].SelectSingleNode("link").InnerText);
                    hotspot.Query = list[i].SelectSingleNode("query").InnerText;

                    int result;
                    // A non-numeric LocX or LocY becomes 0 instead of failing. A missing node
                    // still throws.
                    if (!Int32.TryParse(list[i].SelectSingleNode("LocX").InnerText, out result))
                        hotspot.LocationX = 0;
                    else
                        hotspot.LocationX = result;

                    if (!Int32.TryParse(list[i].SelectSingleNode("LocY").InnerText, out result))
                        hotspot.LocationY = 0;
                    else
                        hotspot.LocationY = result;
                    
                    hotspots.Add(hotspot);
                }
            }
            return hotspots;
        }

        /// <summary>
        /// Gets the name of the bing image.
        /// </summary>
        /// <returns></returns>
        private static string GetBingImageName()
        {
            // Always queries the feed for CurrentCountryCode, regardless of the URL passed to the
            // public methods.
            string url = string.Format(RssURLWithCountryCodeParm, CurrentCountryCode, 0);
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            HttpWebResponse resp = null;
            try
            {
                // Any request failure is replaced by a generic exception, and the original cause
                // is lost.
                resp = (HttpWebResponse)req.GetResponse();            
            }
            catch{
                throw new Exception("Unable to contact the web server.");
            }

            Stream respStream = resp.GetResponseStream();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(respStream);
            }
            finally
            {
                resp.Close();
            }

            XmlNode result = doc.SelectSingleNode("images/image");
            if (null == result)
                throw new Exception("Unable to find Image node");
            XmlNode urlNode = result.SelectSingleNode("url");

            if (null == urlNode)
                throw new Exception("Unable to find URL node");

            // Returns the raw relative url text, not the scrubbed name.
            return urlNode.InnerText;
        }

        /// <summary>
        /// Gets the current Bing daily image (jpeg)
        /// </summary>
        /// <returns>Full path to the image and file name that was downloaded otherwise string.empty</returns>
        public static string GetCurrentBingImage(Uri url, string pathToSaveFileTo, string fileNameToSaveAs)
        {
            string destinationFilePath = string.Empty;

            //check params
            ValidateParams(url, pathToSaveFileTo);

            //build path to file including file name
            //case where only the path part was passed
            if (!pathToSaveFileTo.EndsWith("\\"))
                pathToSaveFileTo += "\\";
            destinationFilePath = string.Format("{0}", pathToSaveFileTo);
            //if filenametosaveas is empty use default file name that is the current date
            if (string.IsNullOrEmpty(fileNameToSaveAs))
                destinationFilePath += GetDefaultFileName();
            else //else use specified filename
                destinationFilePath += fileNameToSaveAs;

            //get name of the current bing image
            string imageName = GetBingImageName();

            // Tokens are reloaded so that the image-name token carries the freshly fetched name.
            // The ContainsKey guard keeps any image-name token already registered, however.
            TokenManager.LoadTokens();
            AddCustomTokens();
            
            //parse the path and file name to resolve any tokens contained in those strings
            CreateFilePath(ParseTokens(pathToSaveFileTo));
            destinationFilePath = ParseTokens(destinationFilePath);
            //add ext if on isn't tehre eg jpg
            if (!destinationFilePath.Contains(".jpg"))
                destinationFilePath += ".jpg";

            //check current date and time vs last download to see if a download is needed
            bool needDownload = IsDownloadNeeded(imageName, destinationFilePath);

            //build the download url
            string downloadUrl = string.Format("{0}/{1}", url.ToString(), imageName);
            //do the download if needed
            if (needDownload)
            {
                try
                {
                    WebUtils.GetFile(new Uri(downloadUrl), destinationFilePath);
                }
                catch (Exception)
                {
                    // The tracker already names the image, so it is dropped to fetch it next time.
                    ForceDownload();
                    throw;
                }
            }
            
            //if file downloaded return its name
            //return file path if file downloaded otherwise return string.empty;
            if (File.Exists(destinationFilePath))
                return destinationFilePath;
            else
                return string.Empty;

        }

        /// <summary>
        /// Forces the download.
        /// </summary>
        public static void ForceDownload()
        {
            // Deleting the tracker leaves no stored name to compare against, so the next check
            // always downloads.
            string tempFile = string.Format("{0}\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), TrackerFileName);
            if (File.Exists(tempFile))
                File.Delete(tempFile);
        }

        /// <summary>
        /// Determines whether a download is needed. Uses a temp xml file to hold these settings. 
        /// if file already exists compare the stored image name with the current one and if they differ
        /// download the image
        /// else 
        /// download the image
        /// </summary>
        /// <param name="imageName">Name of the image.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// 	<c>true</c> if [is download needed] [the specified image name]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsDownloadNeeded(string imageName, string fileName)
        {
            bool retValue = false;
            LastImageRetrieved image = new LastImageRetrieved();
            //create temp file to save results
            string tempFile = string.Format("{0}\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), TrackerFileName);
            
            if (File.Exists(tempFile))
                image = XMLUtils.DeserializeXmlFromFile(tempFile, typeof(LastImageRetrieved)) as LastImageRetrieved;
            string current = ScrubBingString(imageName);
            string lastImg = string.Empty;
            image.LastCheck = DateTime.Now;
            
            if (!string.IsNullOrEmpty(image.ImageName))
                lastImg = ScrubBingString(image.ImageName);

            // The comparison is ordinal-sensitive on scrubbed names. An empty stored name never
            // matches a real image name, so a first run always downloads.
            if (current.CompareTo(lastImg) == 0)
            {
                image.LastStatus = string.Format("Image: {0} has already been downloaded.", imageName);
                retValue = false;
            }
            else
            {
                retValue = true;
                // On a new image a fresh record replaces the loaded one. It stores the unscrubbed
                // name together with both the retrieval time and the new status.
                LastImageRetrieved retrieved = new LastImageRetrieved();
                retrieved.ImageName = imageName;
                retrieved.LastStatus = string.Format("Image: {0} newly downloaded.", imageName);
                retrieved.Retrieval = DateTime.Now;
                image = retrieved;
            }
            
            XMLUtils.SerializeXMLToFile(tempFile, image);
            return retValue;
        }

        /// <summary>
        /// Scrubs the bing string.
        /// </summary>
        /// <param name="sourceString">The source string.</param>
        /// <returns></returns>
        private static string ScrubBingString(string sourceString)
        {
            // Keeps the text after the last '/' and removes every ".jpg". For example,
            // "/az/x/Lake_EN.jpg" becomes "Lake_EN". A null input throws.
            int pos = sourceString.LastIndexOf("/");
            // Writes to the static bingImageName field as a side effect on every call.
            bingImageName = sourceString.Substring(pos+1);
            bingImageName = bingImageName.Replace(".jpg", "");
            return bingImageName;
        }

        /// <summary>
        /// Gets the current Bing daily image (jpeg)
        /// </summary>
        /// <returns>Full path to the image and file name that was downloaded otherwise string.empty</returns>
        public static string GetCurrentBingImage(string url, string pathToSaveFileTo, string fileNameToSaveAs)
        {
            return GetCurrentBingImage(new Uri(url), pathToSaveFileTo, fileNameToSaveAs);
        }

        /// <summary>
        /// Gets the current Bing daily image (jpeg) using a default name for the file created from the day, month and year.
        /// </summary>
        /// <returns>Full path to the image and file name that was downloaded otherwise string.empty</returns>
        public static string GetCurrentBingImage(Uri url, string pathToSaveFileTo)
        {
           return GetCurrentBingImage(url, pathToSaveFileTo, string.Empty);
        }
        
        /// <summary>
        /// Gets the current Bing daily image
        /// </summary>
        /// <returns>Full path to the image and file name that was downloaded otherwise string.empty</returns>
        public static string GetCurrentBingImage(string url, string pathToSaveFileTo)
        {
            return GetCurrentBingImage(new Uri(url), pathToSaveFileTo);
        }

        /// <summary>
        /// Gets the current Bing daily image
        /// </summary>
        /// <returns>Full path to the image and file name that was downloaded otherwise string.empty</returns>
        public static string GetCurrentBingImage(string pathToSaveFileTo)
        {
            // Passes only the site root as the download base, so the image path is appended to
            // baseURL.
            return GetCurrentBingImage(new Uri(baseURL), pathToSaveFileTo);
        }

        /// <summary>
        /// Parses the tokens.
        /// </summary>
        /// <param name="tokenizedString">The tokenized string.</param>
        /// <returns></returns>
        public static string ParseTokens(string tokenizedString)
        {
            return TokenManager.Parse(tokenizedString);
        }

        /// <summary>
        /// Creates the file path.
        /// </summary>
        /// <param name="pathToSaveFileTo">The path to save file to.</param>
        private static void CreateFilePath(string pathToSaveFileTo)
        {
            if (!Directory.Exists(pathToSaveFileTo))
                Directory.CreateDirectory(pathToSaveFileTo);
        }

        /// <summary>
        /// Gets the name of the default file.
        /// </summary>
        /// <returns></returns>
        private static string GetDefaultFileName()
        {
            // Produces a date-based name such as "1152011.jpg" when no month or day padding is
            // set. Which format the date tokens use depends on how TokenManager registers them.
            return TokenManager.Parse("$month$$day$$year$.jpg");
        }

        /// <summary>
        /// Validates the method params.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="pathToSaveFileTo">The path to save file to.</param>
        private static void ValidateParams(Uri url, string pathToSaveFileTo)
        {
            if (url == null)
                throw new Exception("A valid Uri object must be provided.");

            if (string.IsNullOrEmpty(pathToSaveFileTo))
                throw new Exception("A valid path must be provided to save the file to.");
        }

    }
}
