using System;
using System.Linq;
using norvetor.Shared.Text.ReplacementTokens;

namespace norvetor.BingPaper.Utils.ReplacementTokens
{
    /// <summary>
    /// The Second Token replaces $second$ with the current second.
    /// </summary>
    public class SecondReplacementToken : FormatStringReplacmentTokenBase
    {
        /// <summary>
        /// Define the token.
        /// </summary>
        private string token = "$second$";

        /// <summary>
        /// Define the replacement token name.
        /// </summary>
        private string name = "Second Replacement Token";

        /// <summary>
        /// Define the replacement token description.
        /// </summary>
        private string description = "The Second Replacement Token provides for seconds.";

        /// <summary>
        /// Initializes a new instance of the <see cref="SecondReplacementToken"/> class.
        /// </summary>
        /// <param name="formatString">The format string.</param>
        public SecondReplacementToken(string formatString)
        {
            this.FormatString = formatString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SecondReplacementToken"/> class.
        /// </summary>
        public SecondReplacementToken() : base()
        {
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return name;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns></returns>
        public override string GetDescription()
        {
            return description;
        }

        /// <summary>
        /// Gets the token.
        /// </summary>
        /// <returns></returns>
        public override string GetToken()
        {
            return token;
        }

        /// <summary>
        /// Replaces the specified tokenized string.
        /// </summary>
        /// <param name="tokenizedString">The tokenized string.</param>
        /// <returns></returns>
        public override string Replace(string tokenizedString)
        {
            tokenizedString = base.Replace(tokenizedString);
            // Uses the inherited Token, which must correspond to "$second$".
            if (tokenizedString.Contains(Token))
            {
                // The second value runs 0 to 59. For example, "{0:00}" turns 3 into "03". The
                // clock is read for each replacement.
                string formattedSecond = string.Format(FormatString, DateTime.Now.Second);
                tokenizedString = tokenizedString.Replace(Token, formattedSecond);
                Processed = true;
            }
            return tokenizedString;
        }
    }
}
