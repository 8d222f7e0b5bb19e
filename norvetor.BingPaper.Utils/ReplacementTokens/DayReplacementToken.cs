using System;
using System.Linq;
using norvetor.Shared.Text.ReplacementTokens;

namespace norvetor.BingPaper.Utils.ReplacementTokens
{
    /// <summary>
    /// The DayReplacementToken replaces '$day$' with the current day of the month(eg 20).
    /// </summary>
    public class DayReplacementToken : FormatStringReplacmentTokenBase
    {
        /// <summary>
        /// Define the token 'day'.
        /// </summary>
        private const string token = "$day$";

        /// <summary>
        /// Define the name of this token.
        /// </summary>
        private const string name = "DayReplacementToken";

        /// <summary>
        /// Describe this token.
        /// </summary>
        private const string description = "The DayReplacementToken provides for the current day.";

        /// <summary>
        /// Initializes a new instance of the <see cref="DayReplacementToken"/> class.
        /// </summary>
        /// <param name="formatString">The format string.</param>
        public DayReplacementToken(string formatString)

        {
            this.FormatString = formatString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DayReplacementToken"/> class.
        /// </summary>
        public DayReplacementToken()
            : base()
        {
        }

        #region IReplacementToken Members

        /// <summary>
        /// Gets the token.
        /// </summary>
        /// <returns></returns>
        public override string GetToken()
        {
            return token;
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
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return name;
        }

        /// <summary>
        /// Replaces the specified tokenized STRING.
        /// </summary>
        /// <param name="tokenizedString">The tokenized STRING.</param>
        /// <returns></returns>
        public override string Replace(string tokenizedString)
        {
            // The base replacement runs first, and then every "$day$" gets the same day value.
            tokenizedString = base.Replace(tokenizedString);
            if (tokenizedString.Contains(token))
            {
                // FormatString must contain a {0} placeholder. For example, "{0:00}" turns day 5
                // into "05". A null format throws ArgumentNullException.
                string formattedDay = string.Format(this.FormatString, DateTime.Now.Day);
                tokenizedString = tokenizedString.Replace(token, formattedDay);
                this.Processed = true;
            }
            return tokenizedString;
        }

        #endregion

    }
}
