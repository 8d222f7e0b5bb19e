/*
 * Checks that BingPaperConfigSection.GetInstance reads the bingPaper section of this test
 * project's App.config, comparing each archive, country, wallpaper, auto-refresh and token value
 * with the text written there. The test keeps no state of its own, so its result depends only on
 * that file.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using norvetor.BingPaper.Configuration;

namespace BingPaperUnitTests
{
    /// <summary>
    /// Unit tests for norvetor.BingPaper.Configuration, read from this project's App.config.
    /// </summary>
    [TestClass]
    public class ConfigurationTests
    {
        /// <summary>
        /// Every value of the bingPaper section comes back as written.
        /// </summary>
        [TestMethod]
        public void GetInstanceReadsEveryValue()
        {
            var settings = BingPaperConfigSection.GetInstance().Settings;

            Assert.IsTrue(settings.Archive.ArchiveImage);
            Assert.AreEqual(@"C:\Pics\$year$\$month$\", settings.Archive.FilePath);
            Assert.AreEqual("$bingimagename$.jpg", settings.Archive.FileName);
            Assert.AreEqual("de", settings.DefaultCountry);
            Assert.AreEqual("Fit", settings.WallPaper.WallPaperStyle);
            Assert.IsTrue(settings.AutoRefresh.Enabled);
            // The interval is compared as a TimeSpan of one hour thirty minutes, so the configured
            // text must parse to exactly that value.
            Assert.AreEqual(new TimeSpan(1, 30, 0), settings.AutoRefresh.RefreshInterval);

            Assert.AreEqual(2, settings.Tokens.Count);
            // Single fails unless exactly one token has the name "second".
            var second = settings.Tokens.Single(token => token.Name == "second");
            Assert.AreEqual("$second$", second.Trigger);
            Assert.IsFalse(second.Enabled);
            Assert.AreEqual("two", second.Replacer);
        }
    }
}
