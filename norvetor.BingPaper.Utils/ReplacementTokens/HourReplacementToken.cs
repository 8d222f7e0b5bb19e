using System;
using System.Linq;
using norvetor.Shared.Text.ReplacementTokens;

namespace norvetor.BingPaper.Utils.ReplacementTokens
{
    /// <summary>
    /// HourReplacementToken provides for the current hour $hour$
    /// </summary>
    public class HourReplacementToken : FormatStringReplacmentTokenBase
    {
        /// <summary>
        /// Define the hour token.
        /// </summary>
        private const string token = "$hour$";

        /// <summary>
        /// Define the name of the hour token.
        /// </summary>
        private const string name = "Hour Replacement Token";

        /// <summary>
        /// Define the hour token description.
        /// </summary>
        private const string description = "The Hour Replacement Token provides the current hour.";

        /// <summary>
        /// Initializes a new instance of the <see cref="HourReplacementToken"/> class.
        /// </summary>
        /// <param name="formatString"></param>
        public HourReplacementToken(string formatString)
        {
            this.FormatString = formatString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HourReplacementToken"/> class.
        /// </summary>
        public HourReplacementToken()
            : base()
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
            // Each call reads the clock again, so two parses straddling the hour can produce
            // different paths.
            if (tokenizedString.Contains(token))
            {
                // The hour comes from DateTime.Now.Hour, which runs 0 to 23. For example, "{0:00}"
                // gives "07" at 7 AM.
                string formattedHour = string.Format(this.FormatString, DateTime.Now.Hour);
                tokenizedString = tokenizedString.Replace(token, formattedHour);
                this.Processed = true;
            }
            return tokenizedString;
        }
    }
}
