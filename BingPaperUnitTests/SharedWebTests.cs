using System.Net;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using norvetor.Shared.Web;

namespace BingPaperUnitTests
{
    /// <summary>
    /// Unit tests for norvetor.Shared.Web, through the feed server stand-in.
    /// </summary>
    [TestClass]
    public class SharedWebTests
    {
        /// <summary>
        /// A missing page throws rather than giving an error page or an empty string. (Content
        /// and downloads that succeed are covered by the archive tests of both libraries.)
        /// </summary>
        [TestMethod]
        public void GetContentThrowsOnAMissingPage()
        {
            Assert.ThrowsException<WebException>(() => WebUtils.GetContent("http://www.bing.com/missing"));
        }
    }
}
