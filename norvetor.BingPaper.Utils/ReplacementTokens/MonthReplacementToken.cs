using System;
using System.Linq;
using norvetor.Shared.Text.ReplacementTokens;

namespace norvetor.BingPaper.Utils.ReplacementTokens
{
    /// <summary>
    /// Provides for the current Month $month$.
    /// </summary>
    public class MonthReplacementToken : FormatStringReplacmentTokenBase
    {
        /// <summary>
        /// Define the token that will be replaced with month e.g 9
        /// </summary>
        private const string token = "$month$";

        /// <summary>
        /// Define the name of the month token.
        /// </summary>
        private const string name = "MonthReplacementToken";

        /// <summary>
        /// Describe the month token.
        /// </summary>
        private const string description = "The MontReplacementToken provides for the current month.";

        /// <summary>
        /// Initializes a new instance of the <see cref="MonthReplacementToken"/> class.
        /// </summary>
        /// <param name="formatString">The format string.</param>
        public MonthReplacementToken(string formatString)
        {
            this.FormatString = formatString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MonthReplacementToken"/> class.
        /// </summary>
        public MonthReplacementToken()
            : base()
        {
        }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return name;
        }

        /// <summary>
        /// Gets the description of the Month replacement token.
        /// </summary>
        /// <returns></returns>
        public override string GetDescription()
        {
            return description;
        }

        /// <summary>
        /// Gets the month token.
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
            // Uses base.Token and base.FormatString. These resolve to the base's values, so
            // GetToken has to supply "$month$" to them.
            if (tokenizedString.Contains(base.Token))
            {
                // The month value runs 1 to 12. With "{0}", September gives "9", so unpadded date
                // names such as "9" plus "5" can be ambiguous.
                string formattedMonth = string.Format(base.FormatString, DateTime.Now.Month);
                tokenizedString = tokenizedString.Replace(base.Token, formattedMonth);
                base.Processed = true;
            }
            return tokenizedString;
        }
    }
}
