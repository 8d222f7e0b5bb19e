using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using norvetor.BingPaper.Utils.ReplacementTokens;
using norvetor.Shared.Text;
using norvetor.Shared.Text.ReplacementTokens;

namespace BingPaperUnitTests
{
    /// <summary>
    /// Unit tests for norvetor.Shared.Text: the token processor and the string helpers.
    /// </summary>
    [TestClass]
    public class SharedTextTests
    {
        /// <summary>
        /// Parsing needs tokens; disabled and failed tokens are skipped while the others apply;
        /// only a registered token's state can be set.
        /// </summary>
        [TestMethod]
        public void TokenProcessorAppliesTheTokensInForce()
        {
            Assert.ThrowsException<InvalidOperationException>(() => new TokenProcessor().Parse("$year$"));

            var year = new YearReplacementToken("{0}");
            var day = new DayReplacementToken("{0}");
            var user = new CurrentUserReplacementToken();
            var processor = new TokenProcessor();
            processor.RegisterToken(year);
            processor.RegisterToken(day);
            processor.RegisterToken(user);
            processor.SetTokenState(year, TokenStates.Disabled);
            processor.SetTokenState(user, TokenStates.Error);

            Assert.AreEqual("$year$ " + DateTime.Now.Day + " $currentuser$", processor.Parse("$year$ $day$ $currentuser$"));
            Assert.ThrowsException<KeyNotFoundException>(() => processor.SetTokenState(new MonthReplacementToken(), TokenStates.Disabled));
        }

        /// <summary>
        /// One separator is added where missing; a path ending in one and an empty path stay.
        /// </summary>
        [TestMethod]
        public void AppendPathDelimeterAddsOneSeparator()
        {
            var separator = Path.DirectorySeparatorChar;
            Assert.AreEqual("pics" + separator, StringUtils.AppendPathDelimeter("pics"));
            Assert.AreEqual("pics" + separator, StringUtils.AppendPathDelimeter("pics" + separator));
            Assert.AreEqual(string.Empty, StringUtils.AppendPathDelimeter(string.Empty));
        }

        /// <summary>
        /// GenerateString(n) gives n capital letters.
        /// </summary>
        [TestMethod]
        public void GenerateStringGivesCapitalLetters()
        {
            var generated = StringUtils.GenerateString(40);
            Assert.AreEqual(40, generated.Length);
            Assert.IsTrue(generated.All(c => c >= 'A' && c <= 'Z'));
        }
    }
}
