/*
 * Checks that TokenManager turns the $currentuser$ and $currentdomain$ tokens into the user and
 * domain names of the running process. Each test loads the tokens and then parses one token
 * string.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.ServiceProcess;
using norvetor.BingPaper.Utils;

namespace BingUtilsUnitTests.cs
{
    [TestClass]
    public class TokenTests
    {
        public TokenTests() { }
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

        [TestMethod]
        public void TestCurrentUserToken()
        {
            // Each test loads the tokens itself, so neither depends on which test runs first.
            TokenManager.LoadTokens();
            var user = Environment.UserName;
            // The expected value is read from Environment in the same process, so the check holds
            // for any account running the tests.
            var userTokenValue = TokenManager.Parse("$currentuser$");
            Assert.AreEqual(user, userTokenValue);
        }

        [TestMethod]
        public void TestCurrentDomainToken()
        {
            TokenManager.LoadTokens();
            var domain = Environment.UserDomainName;
            var domainTokenValue = TokenManager.Parse("$currentdomain$");
            Assert.AreEqual(domain, domainTokenValue);
        }
    }
}
