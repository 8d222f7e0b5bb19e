using System;
using System.Linq;
using norvetor.Shared.Text.ReplacementTokens;

namespace norvetor.BingPaper.Utils.ReplacementTokens
{
    /// <summary>
    /// YearReplacementToken provides for the Year '$year$'.
    /// </summary>
    public class YearReplacementToken : FormatStringReplacmentTokenBase
    {
        /// <summary>
        /// Define the token name.
        /// </summary>
        private const string tokenName = "YearReplacementToken";

        /// <summary>
        /// Define the token description.
        /// </summary>
        private const string tokenDescription = "YearReplacementToken adds support for providing for the current year.";

        /// <summary>
        /// Define the token. '$year$'
        /// </summary>
        private const string token = "$year$";

        /// <summary>
        /// Initializes a new instance of the <see cref="YearReplacementToken"/> class.
        /// </summary>
        /// <param name="formatString">The format string.</param>
        public YearReplacementToken(string formatString)
        {
            this.FormatString = formatString;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="YearReplacementToken"/> class.
        /// </summary>
        public YearReplacementToken()
            : base()
        {
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return tokenName;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns></returns>
        public override string GetDescription()
        {
            return tokenDescription;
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
            // The base replacement runs first, then every "$year$" is replaced with the same year
            // value.
            if (tokenizedString.Contains(token))
            {
                // The year is four digits in the invariant sense. For example, "{0}" gives "2011".
                // Format strings such as "{0:0000}" change nothing, while other custom formats are
                // applied to the whole integer.
                string formattedYear = string.Format(this.FormatString, DateTime.Now.Year);
                tokenizedString = tokenizedString.Replace(token, formattedYear);
                this.Processed = true;
            }
            return tokenizedString;
        }
    }
}
