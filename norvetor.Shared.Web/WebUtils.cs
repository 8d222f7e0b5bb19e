using System;
using System.IO;
using System.Net;
using System.Text;

namespace norvetor.Shared.Web
{
    /// \ingroup ControlProject
    /// <summary>
    /// Misc Functions for getting Web Content:
    /// </summary>
    public static class WebUtils
    {

        //************************************  getContent  **************************************************
        /// <summary>
        /// Returns a web page or other content by URL.
        /// </summary>
        /// <returns>webResponse</returns>
        /// <example> 
        ///  using System;<br />
        ///  using norvetor.Shared.Web; <br />
        ///  <br />
        ///  public class TFSETHelp<br />
        ///  {<br />
        ///   public static void Main()<br />
        ///   {<br />
        ///     string response;<br />
        ///     System.Uri uri = new System.Uri("http://www.google.com");<br />
        ///     response = WebUtils.GetContent(uri);<br />
        ///     Console.WriteLine("Here is google's page: " + response);<br />
        ///   }<br />
        /// }<br />
        /// </example>
        public static string GetContent(Uri url)
        {
            string webResponse = string.Empty;
            // WebRequest.Create picks the handler by the URI scheme, such as http, https, ftp or
            // file, and throws NotSupportedException for a scheme it does not know.
            WebRequest Request = WebRequest.Create(url.ToString());
            // GetResponse throws WebException for failed requests and HTTP error statuses, so
            // callers get an exception rather than an error page or an empty string.
            WebResponse Response = Request.GetResponse();

            using (Stream _stream = Response.GetResponseStream())
            {
                // The text is always decoded as UTF-8, whatever charset the server declares; a
                // byte order mark at the start of the stream can still switch the reader to the
                // encoding it marks.
                Encoding _enc = Encoding.GetEncoding("utf-8");
                using (StreamReader _Reader = new StreamReader(_stream, _enc))
                {
                    webResponse = _Reader.ReadToEnd();
                }
            }
            return webResponse;
        }

        //************************************  getContent  **************************************************
        /// <summary>
        /// Returns a web page or other content by URL.
        /// </summary>
        /// <returns>webResponse</returns>
        /// <example> 
        ///  using System;<br />
        ///  using norvetor.Shared.Web; <br />
        ///  <br />
        ///  public class TFSETHelp<br />
        ///  {<br />
        ///   public static void Main()<br />
        ///   {<br />
        ///     string response;<br />
        ///     response = WebUtils.GetContent("http://www.google.com");<br />
        ///     Console.WriteLine("Here is google's page: " + response);<br />
        ///   }<br />
        /// }<br />
        /// </example>
        public static string GetContent(string url)
        {
            // A null string throws ArgumentNullException, and a relative or malformed address
            // throws UriFormatException before any request is made.
            return GetContent(new Uri(url));
        }

        //************************************  getFile  **************************************************
        /// <summary>
        /// Downloads a file from a URL, saving it to a file
        /// </summary>
        /// <returns>true if the file exists after the download</returns>
        /// <example>
        ///  using System;<br />
        ///  using norvetor.Shared.Web; <br />
        ///  <br />
        ///  public class TFSETHelp<br />
        ///  {<br />
        ///   public static void Main()<br />
        ///   {<br />
        ///     string destination = @"C:\temp\google.html";<br />
        ///     if (File.Exists(destination))<br />
        ///       File.Delete(destination);<br />
        ///     System.Uri uri = new Uri("http://www.google.com/");<br />
        ///     WebUtils.GetFile(uri, destination );<br />
        ///     Console.WriteLine("page downloaded");<br />
        ///   }<br />
        /// }<br />
        /// </example>
        public static bool GetFile(Uri URL, string saveToFileName)
        {
            using (WebClient Client = new WebClient())
            {
                // DownloadFile overwrites an existing file at this path and throws on a network or
                // file error, so a failure surfaces as an exception rather than a false result.
                Client.DownloadFile(URL, saveToFileName);
            }
            // Reports only whether the path exists now, not that the download succeeded.
            return File.Exists(saveToFileName);
        }
    }
}
