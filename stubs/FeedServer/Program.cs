// Stand-in for the image feed's web server (www.bing.com), which is not reachable here. The code
// keeps its addresses and reaches this server through the standard proxy setting
// (http_proxy=http://127.0.0.1:PORT). Every answer is computed from the request.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace FeedServer
{
    /// <summary>
    /// Serves the image archive feed, the home page and the images it names.
    /// </summary>
    public static class Program
    {
        private const string ImageFolder = "/az/hprichbg/rb/";
        private const string HomePageMarket = "en-us";

        /// <summary>
        /// Listens on the port given as the first argument until the process is stopped.
        /// </summary>
        public static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://*:{0}/", int.Parse(args[0])));
            listener.Start();
            Console.WriteLine("Feed stand-in listening on port {0}", args[0]);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        /// <summary>
        /// Answers one request: the feed, the home page, an image, or 404.
        /// </summary>
        private static void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;

            if (path == "/HPImageArchive.aspx")
            {
                int dayIndex = int.Parse(request.QueryString["idx"] ?? "0");
                string market = request.QueryString["cc"] ?? string.Empty;
                Write(response, "text/xml", Encoding.UTF8.GetBytes(GetFeed(DateTime.Today.AddDays(-dayIndex), market)));
            }
            else if (path == "/")
            {
                string page = string.Format("<html><head><script>g_img={{url:'{0}',id:'bgDiv'}};</script></head><body></body></html>",
                    GetImagePath(DateTime.Today, HomePageMarket));
                Write(response, "text/html", Encoding.UTF8.GetBytes(page));
            }
            else if (path.EndsWith(".jpg"))
            {
                Write(response, "image/jpeg", DrawImage(path.TrimStart('/')));
            }
            else
            {
                response.StatusCode = 404;
            }
        }

        /// <summary>
        /// Gets the path of the image for a day and a market, e.g. /az/hprichbg/rb/Daily20261213_EN-US.jpg.
        /// </summary>
        private static string GetImagePath(DateTime day, string market)
        {
            return string.Format("{0}Daily{1:yyyyMMdd}_{2}.jpg", ImageFolder, day, market.ToUpperInvariant());
        }

        /// <summary>
        /// Builds the feed document: one image with its copyright, one hot spot and one message.
        /// </summary>
        private static string GetFeed(DateTime day, string market)
        {
            string query = string.Format("{0:MMMM d yyyy} {1}", day, market);
            XElement image = new XElement("image",
                new XElement("url", GetImagePath(day, market)),
                new XElement("copyright", string.Format("Picture of {0:d MMMM yyyy} for market {1}", day, market)),
                new XElement("hotspots",
                    new XElement("hotspot",
                        new XElement("desc", "About " + query),
                        new XElement("link", "http://www.bing.com/search?q=" + Uri.EscapeDataString(query)),
                        new XElement("query", query),
                        new XElement("LocX", day.Day),
                        new XElement("LocY", day.Month))),
                new XElement("messages",
                    new XElement("message",
                        new XElement("msgtext", "Picture of the day " + day.ToString("yyyy-MM-dd")),
                        new XElement("msgtitle", market),
                        new XElement("msglink", "http://www.bing.com/?d=" + day.ToString("yyyyMMdd")))));
            return new XElement("images", image).ToString();
        }

        /// <summary>
        /// Draws a JPEG whose colours follow from the image's name.
        /// </summary>
        private static byte[] DrawImage(string name)
        {
            int hash = 17;
            foreach (char c in name)
                hash = unchecked(hash * 31 + c);

            using (Bitmap bitmap = new Bitmap(320, 180))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, 320, 180),
                Color.FromArgb(hash & 0xFF, (hash >> 8) & 0xFF, (hash >> 16) & 0xFF),
                Color.FromArgb((hash >> 24) & 0xFF, hash & 0x7F, (hash >> 12) & 0xFF), 30f))
            using (MemoryStream stream = new MemoryStream())
            {
                graphics.FillRectangle(brush, 0, 0, 320, 180);
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Writes a body with its content type.
        /// </summary>
        private static void Write(HttpListenerResponse response, string contentType, byte[] body)
        {
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
