using System;
using System.IO;
using System.Xml;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.ServiceProcess;
using System.Linq;
using System.Net;
using norvetor.BingPaper.Utils;

namespace BingPaperUnitTests
{
    /// <summary>
    /// Unit tests for norvetor.BingPaper.Utils
    /// </summary>
    [TestClass]
    public class BingUtilsTests
    {
        const string baseURL = "http://www.bing.com";
        /// <summary>
        /// Query asks for one image (n=1) at offset zero (idx=0) in XML, with the en-us market, so
        /// these tests depend on network access to the live service.
        /// </summary>
        const string defaultRssURL = baseURL + "/HPImageArchive.aspx?format=xml&idx=0&n=1&cc=en-us";
        
        public BingUtilsTests()
        {
        }

        /// <summary>
        /// Set by MSTest before each test runs; the tests here never read it.
        /// </summary>
        private TestContext testContextInstance;

        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext
        {
            get
            {
                return testContextInstance;
            }
            set
            {
                testContextInstance = value;
            }
        }

        /// <summary>
        /// Get image name from current web service (Bing)
        /// </summary>
        [TestMethod]
        public void GetBingImageName()
        {
            var bp = new norvetor.BingPaper.Utils.BingImageParams();
            bp.Uri = new Uri(defaultRssURL);
            // Performs a real web request; a network failure or a service change fails this test
            // rather than exposing a fault in the parsing code.
            var bi = norvetor.BingPaper.Utils.BingUtils.GetBingImage(bp);
            Assert.IsFalse(String.IsNullOrEmpty(bi.ImageName));
            // ImageURL.ToString() throws rather than failing the assertion if ImageURL is null.
            Assert.IsFalse(String.IsNullOrEmpty(bi.ImageURL.ToString()));
        }

        /// <summary>
        /// Get image from current web service (Bing).
        /// </summary>
        [TestMethod]
        public void GetBingImage()
        {
            var bp = new norvetor.BingPaper.Utils.BingImageParams();
            bp.Uri = new Uri(defaultRssURL);
            var bi = norvetor.BingPaper.Utils.BingUtils.GetBingImage(bp);
            Assert.IsFalse(bi.CurrentImage == null);
        }

        /// <summary>
        /// Get current country code (defaults to US English).
        /// </summary>
        [TestMethod]
        public void GetCountryCode()
        {
            // Lower-case "us" is expected, which differs from the upper-case "US" in the cc query
            // above.
            var expected = "us";
            var countryCode = norvetor.BingPaper.Utils.BingUtils.CurrentCountryCode;
            Assert.AreEqual(expected, countryCode);
        }

        /// <summary>
        /// A day's image for a country is saved under the expanded, newly created folder, with
        /// its hot spots and messages read.
        /// </summary>
        [TestMethod]
        public void GetBingImageSavesTheDayAndCountryAsked()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var bp = new BingImageParams { CountryCode = "de", DayIndex = 2, Path = Path.Combine(root, "$year$"), File = "saved.jpg" };
            var bi = BingUtils.GetBingImage(bp);

            Assert.AreEqual(Path.Combine(root, DateTime.Now.Year.ToString(), "saved.jpg"), bi.ImageFileName);
            Assert.IsTrue(File.Exists(bi.ImageFileName));
            Assert.AreNotEqual(bi.ImageName, BingUtils.GetBingImage("de", 1).ImageName);
            Assert.AreNotEqual(bi.ImageName, BingUtils.GetBingImage("jp", 2).ImageName);
            Assert.IsFalse(string.IsNullOrEmpty(bi.HotSpots.Single().Query));
            Assert.IsTrue(bi.HotSpots.Single().LocationX > 0);
            Assert.IsTrue(bi.Messsages.Single().Link.IsAbsoluteUri);
        }

        /// <summary>
        /// Without a path or a file name the image goes only to a temporary file, which is deleted,
        /// and disposing an unfilled image does nothing.
        /// </summary>
        [TestMethod]
        public void GetBingImageWithoutPathOrFileLeavesNoFile()
        {
            var before = Directory.GetFiles(Path.GetTempPath(), "*.tmp");
            var bi = BingUtils.GetBingImage(new BingImageParams { CountryCode = "us" });

            Assert.IsNotNull(bi.CurrentImage);
            Assert.AreEqual(string.Empty, bi.ImageFileName);
            Assert.AreEqual(0, Directory.GetFiles(Path.GetTempPath(), "*.tmp").Except(before).Count());
            new BingImage().Dispose();
        }

        /// <summary>
        /// A feed answer that is no XML throws, and frees its connection for the requests after it.
        /// </summary>
        [TestMethod]
        public void GetBingImageFreesTheConnectionOfAnUnreadableFeed()
        {
            var image = BingUtils.GetBingImage("us").ImageURL;
            for (var i = 0; i < 3; i++)
            {
                Assert.ThrowsException<XmlException>(() => BingUtils.GetBingImage(new BingImageParams { Uri = image }));
            }
            Assert.IsNotNull(BingUtils.GetBingImage("us").CurrentImage);
        }

        /// <summary>
        /// The current image is archived once: the tracker skips it until ForceDownload.
        /// </summary>
        [TestMethod]
        public void GetCurrentBingImageSkipsWhatTheTrackerHolds()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            BingUtils.ForceDownload();
            var saved = BingUtils.GetCurrentBingImage(folder);
            Assert.IsTrue(File.Exists(saved));

            File.Delete(saved);
            Assert.AreEqual(string.Empty, BingUtils.GetCurrentBingImage(folder));

            BingUtils.ForceDownload();
            Assert.AreEqual(saved, BingUtils.GetCurrentBingImage(folder));
            Assert.IsTrue(File.Exists(saved));

            // A download that fails leaves the image to the next run.
            BingUtils.ForceDownload();
            File.Delete(saved);
            Assert.ThrowsException<WebException>(() => BingUtils.GetCurrentBingImage(new Uri(Path.Combine(folder, "missing")), folder));
            Assert.AreEqual(saved, BingUtils.GetCurrentBingImage(folder));
        }

        /// <summary>
        /// Tokens follow the current country and date; the country's key follows its code.
        /// </summary>
        [TestMethod]
        public void TokensFollowTheCurrentCountry()
        {
            try
            {
                BingUtils.CurrentCountryCode = "ca";
                BingUtils.LoadTokens();

                Assert.AreEqual("Canada", BingUtils.CurrentCountryCodeKey);
                Assert.AreEqual("ca", BingUtils.ParseTokens("$countrycode$"));
                Assert.AreEqual(BingUtils.GetBingImage("ca").ImageName, BingUtils.ParseTokens("$bingimagename$"));
                Assert.AreEqual(DateTime.Now.ToString("MM-dd"), BingUtils.ParseTokens("$month$-$day$"));
            }
            finally
            {
                BingUtils.CurrentCountryCode = null;
                BingUtils.LoadTokens();
            }
        }
    }
}
