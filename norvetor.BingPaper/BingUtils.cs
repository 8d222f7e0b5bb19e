/*
 * Downloads the image named by a web page's g_img={url:'...'} tag into a local folder, expanding
 * $...$ tokens (date and time parts, the Windows user, the image name) in the folder and file
 * name. GetCurrentBingImage checks its inputs, builds the target path, and gets the image path
 * from GetBingImageName, which fetches and parses the page. It then creates the folder and asks
 * IsDownloadNeeded, which reads and rewrites an XML tracker file, whether to fetch the file.
 * ScrubBingString leaves the reduced image name in the static bingImageName, which ParseTokens
 * uses for $bingimagename$. When that field is empty, ParseTokens fetches the name from baseURL
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using norvetor.Shared.Web;
using System.IO;

namespace norvetor.BingPaper
{
    using System.Security;
    using System.Security.Principal;
    using norvetor.Shared.XML;
    public static class BingUtils
    {
        /// <summary>
        /// Stored directly under the user's ApplicationData folder, so every run by the same user
        /// shares one record.
        /// </summary>
        private const string TrackerFileName = "BingDLStatus.xml";
        private const string baseURL = @"http://www.bing.com";
        /// <summary>
        /// Shared cache written by ScrubBingString and read by ParseTokens; once set it is not
        /// refetched by ParseTokens.
        /// </summary>
        private static string bingImageName = string.Empty;
        /// <summary>
        /// Filled on the first read of TokenList, so its values are a snapshot of the time, user
        /// and image name at that moment.
        /// </summary>
        private static Dictionary<string, string> tokenList = new Dictionary<string, string>();
#region "Public properties"
         public static Dictionary<string, string> TokenList
        {
            get
            {
                // Populates only while empty; later reads return the same snapshot and never
                // recompute the time values.
                if (tokenList.Count == 0)
                {
                    PopulateTokenList();
                }
                return tokenList;
            }
        }
#endregion
#region "Static initializers"
        /// <summary>
        /// Each key is a token and its value is that token passed through ParseTokens, so the
        /// $bingimagename$ entry may trigger a web request.
        /// </summary>
        private static void PopulateTokenList()
        {
            tokenList.Add(@"$month$", ParseTokens(@"$month$"));
            tokenList.Add(@"$day$", ParseTokens(@"$day$"));
            tokenList.Add(@"$year$", ParseTokens(@"$year$"));
            tokenList.Add(@"$hour$", ParseTokens(@"$hour$"));
            tokenList.Add(@"$minute$", ParseTokens(@"$minute$"));
            tokenList.Add(@"$second$", ParseTokens(@"$second$")); 
            tokenList.Add(@"$milisecond$", ParseTokens(@"$milisecond$"));
            tokenList.Add(@"$currentuser$", ParseTokens(@"$currentuser$"));
            tokenList.Add(@"$currentuserwithdomain$", ParseTokens(@"$currentuserwithdomain$"));
            tokenList.Add(@"$bingimagename$",ParseTokens(@"$bingimagename$"));
        }
#endregion
#region "Public methods"
        /// <summary>
        /// Returns the raw path found between the quotes of the g_img tag, for example "/az/a.jpg",
        /// without scrubbing.
        /// </summary>
        public static string GetBingImageName(Uri url)
        {
            string tempString = string.Empty;
            tempString = WebUtils.GetContent(url);
            tempString = ParseContentForImageName(tempString);
            return tempString;
        }
        /// <summary>
        /// Reduces the raw path to its last segment without ".jpg", so "/az/a.jpg" becomes "a"; the
        /// scrubbed value is also cached in bingImageName.
        /// </summary>
        public static string GetBingImageName(Uri url, bool scrubName)
        {
            string tempString = GetBingImageName(url);
            return ScrubBingString(tempString);
        }
        /// <returns>Full path + file name of the downloaded image</returns>
        public static string GetCurrentBingImage(Uri url, string pathToSaveFileTo, string fileNameToSaveAs)
        {
            string saveFileName = string.Empty;


            // Throws before any path work when the Uri is null or the path is null or empty.
            ValidateParams(url, pathToSaveFileTo);


            // Ensures the folder and file name are joined with exactly one backslash.
            if (!(pathToSaveFileTo.EndsWith(@"\")))
            {
                pathToSaveFileTo = pathToSaveFileTo + "\\";
            }
            saveFileName = string.Format("{0}", pathToSaveFileTo);

            // An empty or null file name falls back to the date-based name from GetFileName.
            if (string.IsNullOrEmpty(fileNameToSaveAs))
            {
                saveFileName = saveFileName + GetFileName();
            }
            else
            {
                saveFileName = saveFileName + fileNameToSaveAs;
            }

            string imageName = GetBingImageName(url);
            // Called for its side effect of caching the scrubbed name in bingImageName; imageName
            // itself keeps the raw path used in the download URL and tracker.
            ScrubBingString(imageName);
            // The folder is created after token expansion, so a path such as C:\pics\$year$\
            // creates the folder for the current year.
            CreateFilePath(ParseTokens(pathToSaveFileTo));
            saveFileName = ParseTokens(saveFileName);

            ///If there isn't an extension add .jpg --the default
            if (!(saveFileName.Contains(@".jpg")))
            {
                // The check looks for ".jpg" anywhere in the name, not only at the end.
                saveFileName += @".jpg";
            }


            bool needDownload = IsDownloadNeeded(imageName, saveFileName);


            // Joins the page URL text and the raw image path with a slash.
            string fullBingImageName = string.Format("{0}/{1}", url.ToString(), imageName);
            if (needDownload)
            {
                try
                {
                    WebUtils.GetFile(new Uri(fullBingImageName), saveFileName);
                }
                catch (Exception)
                {
                    throw;
                }
            }//End of if needDownload

            // Returns the saved path only if a file is present afterwards; otherwise returns an
            // empty string.
            if (File.Exists(saveFileName))
            {
                return saveFileName;
            }
            return string.Empty;

        }

        /// <summary>
        /// Holds the previous image name in a file s.t. where beginning multiple instances
        /// of this application are run serially, the later instances do not
        /// re-download the same image over.
        /// </summary>
        private static bool IsDownloadNeeded(string imageName, string fileName)
        {
            bool isDownloadNeeded = false;
            LastImageRetrieved lastRetrieved = null;
            string trackerFileName = string.Format(@"{0}\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                TrackerFileName);
            if (File.Exists(trackerFileName))
            {
                // The as cast yields null when the file holds another type, which is then treated
                // as having no record.
                lastRetrieved = XMLUtils.DeserializeXmlFromFile(trackerFileName, typeof(LastImageRetrieved)) as LastImageRetrieved;
            }
            if (lastRetrieved != null && lastRetrieved.ImageName.CompareTo(imageName) == 0
                && File.Exists(fileName))
            {
                // Only the status changes here; the original retrieval time and name are kept.
                lastRetrieved.LastStatus = string.Format("Image: {0} has already been downloaded.", imageName);
                isDownloadNeeded = false;
            }
            else
            {
                isDownloadNeeded = true;
                lastRetrieved = new LastImageRetrieved
                {
                    ImageName = imageName,
                    LastStatus = string.Format("Image: {0} newly downloaded.", imageName),
                    Retrieval = DateTime.Now
                };
            }
            XMLUtils.SerializeXMLToFile(trackerFileName, lastRetrieved);

            return isDownloadNeeded;
        }
        private static string ScrubBingString(string sourceString)
        {
            int pos = sourceString.LastIndexOf("/");
            bingImageName = sourceString.Substring(pos + 1);
            bingImageName = bingImageName.Replace(".jpg", "");
            return bingImageName;
        }
       
 #region "Overloads"
       public static string GetCurrentBingImage(string url, string pathToSaveFileTo, string fileNameToSaveAs)
       {
           return GetCurrentBingImage(new Uri(url), pathToSaveFileTo, fileNameToSaveAs);
       }

        public static string  GetCurrentBingImage(Uri url, string pathToSaveFileTo)
        {
            return GetCurrentBingImage(url, pathToSaveFileTo, string.Empty);
        }
        public static string GetCurrentBingImage(string url, string pathToSaveFileTo)
        {
            return GetCurrentBingImage(new Uri(url), pathToSaveFileTo);
        }

        public static string GetCurrentBingImage(string pathToSaveFileTo)
        {
            return GetCurrentBingImage(new Uri(baseURL), pathToSaveFileTo);
        }
#endregion
#region "Utilities"
        /// <summary>
        /// Replaces each known token with current values. Each time part is read from DateTime.Now
        /// separately and without padding, so month 3 becomes "3". It may fetch the page at baseURL
        /// whenever bingImageName is empty, even if the string has no $bingimagename$ token.
        /// </summary>
        public static string ParseTokens(string tokenizedString)
        {
            //Replace the year -- brute force
            tokenizedString = tokenizedString.Replace(@"$year$", DateTime.Now.Year.ToString());
            //Replace the month --yes brute force
            tokenizedString = tokenizedString.Replace("$month$", DateTime.Now.Month.ToString());
            //Replace the day
            tokenizedString = tokenizedString.Replace("$day$", DateTime.Now.Day.ToString());
            //Replace the hours
            tokenizedString = tokenizedString.Replace("$hour$", DateTime.Now.Hour.ToString());
            //Replace the minutes
            tokenizedString = tokenizedString.Replace("$minute$", DateTime.Now.Minute.ToString());
            tokenizedString = tokenizedString.Replace("$second$", DateTime.Now.Second.ToString());
            tokenizedString = tokenizedString.Replace("$milisecond$", DateTime.Now.Millisecond.ToString());

            // ScrubBingString overwrites bingImageName with the reduced name, so "/az/a.jpg" ends
            // up as "a".
            if (string.IsNullOrEmpty(bingImageName))
            {
                bingImageName = GetBingImageName(new Uri(baseURL));
                ScrubBingString(bingImageName);
            }
            tokenizedString = tokenizedString.Replace(@"$bingimagename$", bingImageName);
            if (tokenizedString.Contains(@"$currentuser$"))
            {
                WindowsIdentity principal = WindowsIdentity.GetCurrent();
                // Keeps the text after the first backslash: "DOMAIN\name" gives "name"; with no
                // backslash IndexOf returns -1 and the whole name is kept.
                int pos = principal.Name.IndexOf(@"\");
                string userName = principal.Name.Substring(pos + 1);
                tokenizedString = tokenizedString.Replace(@"$currentuser$", userName);
            }

            if (tokenizedString.Contains(@"$currentuserwithdomain$"))
            {
                WindowsIdentity principal = WindowsIdentity.GetCurrent();
                tokenizedString = tokenizedString.Replace(@"$currentuserwithdomain$", principal.Name);
            }

            // Takes the part before the backslash as the domain, or the machine's domain when the
            // name has no backslash.
            if (tokenizedString.Contains(@"$currentdomain$"))
            {
                WindowsIdentity principal = WindowsIdentity.GetCurrent();
                int pos = principal.Name.IndexOf(@"\");
                string userName = pos < 0 ? Environment.UserDomainName : principal.Name.Substring(0, pos);
                tokenizedString = tokenizedString.Replace(@"$currentdomain$", userName);
            }

            return tokenizedString;
        }

        /// <summary>
        /// Parses the content for the image names by applying crude search functions for several known cases.
        /// </summary>
        private static string ParseContentForImageName(string bingContent)
        {
            //Search the content for the g_img={url:' tag
            int pos = bingContent.IndexOf(@"g_img={url:'");
            int endPos = 0 ;
            // A match at index 0 leaves endPos at 0 and the extraction below finds no quoted
            // url.
            if (pos > 0)
            {
                // Searches for the closing quote and brace only after the tag, so an earlier "'}"
                // in the page is ignored.
                endPos = bingContent.IndexOf(@"'}", pos);
            }
            if (pos <0 || endPos < 0)
            {
                // Raised when the tag or its closing "'}" is missing from the page.
                throw new Exception("Unable to determine the URL that is necessary to download the current image.");
            }
            //Extract from bingContent a new string that is target={url:'dev/1234567/..../blah.jpg'
            string testString = bingContent.Substring(pos, endPos - pos + 1);
            
            //Parse the string so that between the first pair of single-quotes appears the image name.
            pos = testString.IndexOf(@"'");
            endPos = testString.IndexOf(@"'", pos + 1);
            if(pos ==0 || endPos == 0)
            {
                throw new Exception("Unable to determine the URL that is necessary to download the current image.");
            }

            // The length endPos - pos - 1 excludes both quotes.
            testString = testString.Substring(pos + 1, (endPos - pos - 1)); 
            return testString;
        }
        /// <summary>
        /// Check to ensure the path exists before saving a file.
        /// </summary>
        private static void CreateFilePath(string pathToSaveFileTo)
        {
            // CreateDirectory also creates any missing parent folders.
            if (!(Directory.Exists(pathToSaveFileTo)))
            {
                Directory.CreateDirectory(pathToSaveFileTo);
            }
        }

        /// <summary>
        /// Use the date as the filename if a filename wasn't provided.
        /// </summary>
        private static string GetFileName()
        {
            // Month and day are padded to two digits, so month 3, day 7 gives "0307" followed by
            // the four-digit year and ".jpg".
            string filename = string.Format(@"{0:00}{1:00}{2}.jpg",
                DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Year);
            return filename;
        }

        private static void ValidateParams(Uri url, string pathToSaveFileTo)
        {
            if (url == null)
            {
                throw new Exception("A valid Uri object must be provided.");
            }

            // An empty string is rejected the same as null.
            if (string.IsNullOrEmpty(pathToSaveFileTo))
            {
                throw new Exception("A valid path must be provided to save the file to.");
            }
        }
#endregion
#endregion
    }
}
