using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.ServiceProcess;
using System.Linq;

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
    }
}
