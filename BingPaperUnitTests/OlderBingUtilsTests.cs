using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using OlderBingUtils = norvetor.BingPaper.BingUtils;

namespace BingPaperUnitTests
{
    /// <summary>
    /// Unit tests for the older library, norvetor.BingPaper, which reads the home page.
    /// </summary>
    [TestClass]
    public class OlderBingUtilsTests
    {
        const string baseURL = "http://www.bing.com";

        /// <summary>
        /// The image path is read from the home page; a page without it throws.
        /// </summary>
        [TestMethod]
        public void GetBingImageNameReadsTheHomePage()
        {
            var imagePath = OlderBingUtils.GetBingImageName(new Uri(baseURL));
            StringAssert.EndsWith(imagePath, ".jpg");
            StringAssert.EndsWith(imagePath, "/" + OlderBingUtils.GetBingImageName(new Uri(baseURL), true) + ".jpg");

            var feed = new Uri(baseURL + "/HPImageArchive.aspx?format=xml&idx=0&n=1&cc=en-us");
            var ex = Assert.ThrowsException<Exception>(() => OlderBingUtils.GetBingImageName(feed));
            StringAssert.StartsWith(ex.Message, "Unable to determine the URL");

            var page = Path.GetTempFileName();
            File.WriteAllText(page, "<script>g_img={url:'/az/hprichbg/rb/Lake_EN-US.jpg'};</script>");
            Assert.AreEqual("/az/hprichbg/rb/Lake_EN-US.jpg", OlderBingUtils.GetBingImageName(new Uri(page)));
        }

        /// <summary>
        /// Today's image is saved under its date name, and saved again only once the file is gone.
        /// </summary>
        [TestMethod]
        public void GetCurrentBingImageSavesUnderTheDateName()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var saved = OlderBingUtils.GetCurrentBingImage(folder);
            Assert.IsTrue(File.Exists(Path.Combine(folder, DateTime.Now.ToString("MMddyyyy") + ".jpg")));

            File.WriteAllText(saved, "kept");
            Assert.AreEqual(saved, OlderBingUtils.GetCurrentBingImage(folder));
            Assert.AreEqual("kept", File.ReadAllText(saved));

            File.Delete(saved);
            Assert.AreEqual(saved, OlderBingUtils.GetCurrentBingImage(folder));
            Assert.AreNotEqual("kept", File.ReadAllText(saved));
        }

        /// <summary>
        /// ParseTokens expands the date, user, domain and image tokens, and every listed token.
        /// </summary>
        [TestMethod]
        public void ParseTokensExpandsEveryListedToken()
        {
            Assert.AreEqual(DateTime.Now.Year + "-" + DateTime.Now.Month, OlderBingUtils.ParseTokens("$year$-$month$"));
            Assert.AreEqual(Environment.UserName, OlderBingUtils.ParseTokens("$currentuser$"));
            Assert.AreEqual(Environment.UserDomainName, OlderBingUtils.ParseTokens("$currentdomain$"));
            Assert.AreEqual(OlderBingUtils.GetBingImageName(new Uri(baseURL), true), OlderBingUtils.ParseTokens("$bingimagename$"));

            foreach (var token in OlderBingUtils.TokenList.Keys)
            {
                Assert.IsFalse(OlderBingUtils.ParseTokens(token).Contains("$"), token);
            }
        }
    }
}
