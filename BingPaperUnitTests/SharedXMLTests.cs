using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using norvetor.BingPaper.Utils;
using norvetor.Shared.XML;

namespace BingPaperUnitTests
{
    /// <summary>
    /// Unit tests for norvetor.Shared.XML.
    /// </summary>
    [TestClass]
    public class SharedXMLTests
    {
        /// <summary>
        /// The tracker record reads back from its file as written, and a string round-trips.
        /// </summary>
        [TestMethod]
        public void SerializedObjectsReadBackEqual()
        {
            var file = Path.GetTempFileName();
            var written = new LastImageRetrieved { ImageName = "/az/x.jpg", LastStatus = "saved", Retrieval = new DateTime(2020, 1, 2, 3, 4, 5) };
            XMLUtils.SerializeXMLToFile(file, written);
            var read = (LastImageRetrieved)XMLUtils.DeserializeXmlFromFile(file, typeof(LastImageRetrieved));

            Assert.AreEqual(written.ImageName, read.ImageName);
            Assert.AreEqual(written.LastStatus, read.LastStatus);
            Assert.AreEqual(written.Retrieval, read.Retrieval);
            Assert.AreEqual("a < b", XMLUtils.DeserializeXml(XMLUtils.SerializeXml("a < b"), typeof(string)));
        }

        /// <summary>
        /// A file holding another root element does not read as the type asked for.
        /// </summary>
        [TestMethod]
        public void AnotherRootElementThrows()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<Other />");
            Assert.ThrowsException<InvalidOperationException>(() => XMLUtils.DeserializeXmlFromFile(file, typeof(LastImageRetrieved)));
        }
    }
}
